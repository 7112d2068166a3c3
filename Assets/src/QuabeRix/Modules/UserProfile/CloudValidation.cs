/*
 * Checks a password and its confirmation and returns either an empty string, meaning the password
 * is accepted, or a localized message to display. ValidatePasswordMessage trims both inputs and
 * passes them to ValidatePasswordMessageRobust. That method first rejects empty or mismatched
 * input, then runs six rule checks. Each check returns an empty string when its rule holds, or one
 * localized message when it fails. The failures are gathered and joined into a single bulleted
 * block, while ValidatePasswordMessageSimple applies only the empty and mismatch checks.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace QuabeRix.Modules.UserProfile
{
   /// <summary>
   /// Centralized place for any legacy validation code.
   /// </summary>
   public static class CloudValidation
   {
      private const string BULLET = "\u2022";

      /// <summary>
      /// Robust password validation using Regular expression to make sure inputted password is valid character.
      /// This also allows returning multiple errors.
      /// </summary>
      public static string ValidatePasswordMessage(string password, string confirmPassword)
      {
         // Both are trimmed, as the password is when it is registered, so "Abc1!xyz " typed twice
         // is the same password.
         var trimmedPassword = password.Trim();
         return ValidatePasswordMessageRobust(trimmedPassword, confirmPassword.Trim());
      }
      
      /// <summary>
      /// Simple password validation.
      /// </summary>
      public static string ValidatePasswordMessageSimple(string password, string confirmPassword)
      {
          if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(confirmPassword))
          {
              return I2.Loc.ScriptLocalization.profile.password_cannot_be_empty;
          }
          if (!password.Equals(confirmPassword))
          {
              return I2.Loc.ScriptLocalization.profile.passwords_different;
          }

          return string.Empty;
      }

      /// <summary>
      /// Robust password validation using Regular expression to make sure inputted password is valid character.
      /// This also allows returning multiple errors.
      /// </summary>
      public static string ValidatePasswordMessageRobust(string password, string confirmPassword)
      {
         if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(confirmPassword))
         {
            return I2.Loc.ScriptLocalization.profile.password_cannot_be_empty;
         }

         // String Equals compares ordinally, so a difference in case counts as a mismatch, and
         // mismatched input returns here without ever getting the rule list.
         if (!password.Equals(confirmPassword))
         {
            return I2.Loc.ScriptLocalization.profile.passwords_different;
         }

         // Every rule runs, so the user sees all failures at once, and the order of this list
         // fixes the order of the bullets.
         var messages = new List<string>()
         {
            RequireMinLength(password),
            RequireUppercase(password),
            RequireLowercase(password),
            RequireNumber(password),
            RequireSpecialChar(password),
            RequireOnlyValidEnglishChars(password)
         };
            
         // Satisfied rules leave empty strings, so after removing them a count of zero means the
         // password passed every rule.
         messages.RemoveAll(string.IsNullOrEmpty);
         if (messages.Count > 0)
         {
            // Join puts the separator only between items, so the first failure has no bullet
            // before it: missing uppercase and number gives "uppercase text\n• number text".
            var clientFixableMsg = string.Join("\n" + BULLET + " ", messages);
            return I2.Loc.ScriptLocalization.validation.enhanced_password + "\n\n" +
                  I2.Loc.ScriptLocalization.profile.passwords_req_not_met + "\n" + clientFixableMsg + 
                  "\n\n" + I2.Loc.ScriptLocalization.validation.click_forgot_password;
         }
         return string.Empty;
      }
        
      private static readonly string AllNumExpression = "0-9";
      private static readonly string AllUpperCaseExpression = "A-Z";
      private static readonly string AllLowerCaseExpression = "a-z";
      /// <summary>
      /// Inside a character class these escapes stand for the literal symbols shown in
      /// RequireSpecialChar's hint, plus a trailing space, so a space counts as a special
      /// character.
      /// </summary>
      private static readonly string AllSpecialExpression = @"\^\$\*\.\[\]\{\}\(\)\?\-\""!@#%&/\\,><':;\|_~`\+= ";
        
      /// <summary>
      /// Length counts UTF-16 code units; with the default of 8, "Abc1!xy" (7) fails and "Abc1!xyz"
      /// (8) passes.
      /// </summary>
      private static string RequireMinLength(string password, int minLength = 8)
      {
         if (string.IsNullOrEmpty(password) || password.Length < minLength)
         {
            return string.Format(I2.Loc.ScriptLocalization.validation.f_minimum_number_of_chars, minLength);
         }
         return string.Empty;
      }

      private static string RequireNumber(string password)
      {
            
         // The pattern is unanchored, so one ASCII digit anywhere in the password is enough.
         if (!Regex.IsMatch(password, $"[{AllNumExpression}]"))
         {
            return I2.Loc.ScriptLocalization.profile.password_req_number;
         }
         return string.Empty;
      }

      private static string RequireUppercase(string password)
      {
         if (!Regex.IsMatch(password, $"[{AllUpperCaseExpression}]"))
         {
            return I2.Loc.ScriptLocalization.profile.password_req_uppercase;
         }
         return string.Empty;
      }
      private static string RequireLowercase(string password)
      {
         if (!Regex.IsMatch(password, $"[{AllLowerCaseExpression}]"))
         {
            return I2.Loc.ScriptLocalization.profile.password_req_lowercase;
         }
         return string.Empty;
      }
        
      /// <summary>
      /// Only valid English characters are allowed. Improve Security.
      /// </summary>
      private static string RequireOnlyValidEnglishChars(string password)
      {
         // Anchored with ^ and +$, so every character must be an ASCII letter, a digit or one of
         // the listed symbols; a single "é" fails the whole password.
         if (!Regex.IsMatch(password, $"^[{AllNumExpression}{AllUpperCaseExpression}{AllLowerCaseExpression}{AllSpecialExpression}]+$"))
         {
            return I2.Loc.ScriptLocalization.validation.contains_invalid_characters;
         }
         return string.Empty;
      }
        
      private static string RequireSpecialChar(string password)
      {
         if (!Regex.IsMatch(password, $"[{AllSpecialExpression}]"))
         {
            // The leading newline puts the accepted symbols on their own line after the localized
            // text.
            string validSpecialChars = "\n(^$*.[]{}()?-\"!@#%&/\\,><':;|_~`+=)";
            return I2.Loc.ScriptLocalization.profile.password_req_specialChar + validSpecialChars;
         }
         return string.Empty;
      }
   }
}

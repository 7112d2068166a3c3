/*
 * At start-up, opens a fresh copy of the serialized first-time prompt frame when no user is
 * active, then subscribes to active-user changes with a handler that does nothing.
 */
using QuabeRix.TELBETEC.Frames;
using UnityEngine;

namespace QuabeRix.Modules.UserProfile
{
/// <summary>
/// Shows up at the start if user was never logged in
/// </summary>
public class ProfileFirstTimePromptTest : MonoBehaviour  {
   
   [SerializeField]
   private Frame _firstTimePrompt;

   void Start()
   {
      ActiveUserFirstTimePrompt();

      RalbeVia.UserAccountsPersistence.OnActiveUserChanged += OnActiveUserChanged;
   }

   void OnActiveUserChanged(string accountName)
   {
   }

   public void ActiveUserFirstTimePrompt()
   {
      if (!string.IsNullOrEmpty(RalbeVia.UserAccountsPersistence.ActiveUser))
      {
         return;
      }

      ShowFirstTimePrompt();
   }

   void ShowFirstTimePrompt()
   {
      // Instantiate clones the assigned frame, so the serialized reference is left untouched and
      // each call opens a new copy.
      var firstPrompt = GameObject.Instantiate(_firstTimePrompt);
      firstPrompt.Open();
   }
}
}

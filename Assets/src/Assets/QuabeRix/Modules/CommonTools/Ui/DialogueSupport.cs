/*
 * Turns marked phrases in an alert's body text into clickable actions.
 * ProcessURLMailFormattedString first formats url, mail and moreinfo tag markup in the text with a
 * colour. SupportHandler then attaches a TextClickController to the alert body and sends each
 * clicked phrase to TextOnClickProcess. That method looks the phrase up in a dictionary of (action
 * kind, argument) pairs and either opens a URL or starts a support email.
 */
using System.Collections.Generic;
using Assets.ThirdParty.Snippets.TextLinkClick;
using MaterialUI;
using CalraTo;
using UnityEngine;

namespace Assets.QuabeRix.Modules.CommonTools.Ui {
    public class DialogueSupport {
        public static TextClickController SupportHandler(DialogAlert alert, Dictionary<string, (string, string)> actionDictionary, string supportQuestions) {
            TextClickController textClickController = alert.bodyText.gameObject.AddComponent<TextClickController>();
            // The callback captures the same dictionary and support text for every click, and the
            // '>' and '</' strings are handed to the controller with it.
            textClickController.SetOnClickActions(phrase => {
                TextOnClickProcess(phrase, actionDictionary, supportQuestions);
            }, ">", "</");
            return textClickController;
        }

        public static void TextOnClickProcess(string phraseClicked, Dictionary<string, (string, string)> textActionDict, string supportQuestions) {
            // A phrase with no dictionary entry is ignored before anything is logged.
            if(!textActionDict.TryGetValue(phraseClicked, out var phraseAction))
                return;

            Debug.Log("PhraseAction " + phraseAction.ToJson());

            // Item1 picks the action and Item2 is its argument. Any kind other than "url" or
            // "mail", such as "moreinfo", matches no case, so nothing happens beyond the log line.
            switch(phraseAction.Item1) {
                case "url":
                    Application.OpenURL(phraseAction.Item2);
                    break;
                case "mail":
                    OpenEmailSupport(phraseAction.Item2, supportQuestions);
                    break;
            }
        }

        private static void OpenEmailSupport(string email, string supportQuestions) {
            Scripts.Utility.EmailUtil.OpenEmailSupport(supportQuestions);
        }

        //Some aliases for text html codes.
        //url: Will open a specified url in the web.   (HTML: <a href="https://google.com" style="Color: #0000EE">some text</a>)
        //   mail: Will email the specified user to send questions about the dive system    (HTML: <a onclick="javascript:mail" style="Color: #0000EE">here</a>)
        public static string ProcessURLMailFormattedString(string dialogueText, Dictionary<string, (string, string)> actionDict, string color = "0000EE")
        {
            // The calls nest from the inside out: url is formatted first, then mail on that
            // result, then moreinfo. All three use the same dictionary and colour, so the default
            // gives "#0000EE".
            return UITextUtilities.FindAndFormatTagMarkup(UITextUtilities.FindAndFormatTagMarkup(UITextUtilities.FindAndFormatTagMarkup(dialogueText, "url", actionDict, "#" + color), "mail", actionDict, "#" + color), "moreinfo", actionDict, "#" + color);
        }
    }
}

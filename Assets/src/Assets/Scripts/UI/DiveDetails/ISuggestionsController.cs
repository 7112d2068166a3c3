/*
 * Contract for a suggestion list: it takes a select callback, shows, hides and replaces its
 * entries.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.UI.DiveDetails
{
  public interface ISuggestionsController
  {
    void Initialize(Action<string> onSelectCallback);
    void Show();
    void Hide();
    void UpdateSuggestionList(List<string> suggestions);
  }
}

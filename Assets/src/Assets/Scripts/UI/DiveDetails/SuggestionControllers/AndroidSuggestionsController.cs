/*
 * Empty implementation of ISuggestionsController. Initializing, showing, hiding and updating have
 * no effect, and the selection callback is never stored or called.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Autocomplete.View.Common;
using UnityEngine;

namespace Assets.Scripts.UI.DiveDetails.SuggestionControllers
{
  public class AndroidSuggestionsController : ISuggestionsController
  {
    public void Initialize(Action<string> onSelectCallback)
    {
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }

    public void UpdateSuggestionList(List<string> suggestions)
    {
    }
  }
}

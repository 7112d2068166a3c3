/*
 * Shows autocomplete suggestions as UI entries under a target object. Initialize stores the
 * callback that receives a chosen value. Each UpdateSuggestionList destroys every child of the
 * target, then instantiates one copy of the pool's template per suggestion and configures it. A
 * click on an entry goes to OnSelectSuggestion, which forwards the value to the stored callback.
 * Show and Hide only toggle the target object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Autocomplete.View.Common;
using EZObjectPools;
using UnityEngine;
using QuabeRix.Modules.AutoComplete;

namespace Assets.Scripts.UI.DiveDetails.SuggestionControllers
{
  public class CanvasSuggestionsController : MonoBehaviour, ISuggestionsController
  {
    [SerializeField] 
    private GameObject _suggestionTarget;

    [SerializeField] 
    private AutoCompleteSuggestionComponent _prefabSuggestionComponent;

    [SerializeField] 
    private EZObjectPool _pool;

    /// <summary>
    /// Null until Initialize runs. A selection made before that is ignored, because of the ?. call.
    /// </summary>
    private Action<string> _onSelectedCallback;

    public void Initialize(Action<string> onSelectedCallback)
    {
      _onSelectedCallback = onSelectedCallback;
    }

    public void Show()
    {
      _suggestionTarget.SetActive(true);
    }

    public void Hide()
    {
      _suggestionTarget.SetActive(false);
    }

    /// <summary>
    /// The old entries are cleared first so that only the new suggestions are listed. An empty list
    /// leaves the target with no entries.
    /// </summary>
    public void UpdateSuggestionList(List<string> suggestions)
    {
      RecycleCurrentList();
      BuildSuggestionListDirty(suggestions);
    }

    private void BuildSuggestionListDirty(List<string> suggestions)
    {
      foreach (string sugg in suggestions)
      {
        // A fresh copy of the pool's template is made for each entry, and nothing is taken from
        // the pool.
        GameObject suggestionObject = Instantiate(_pool.Template, _suggestionTarget.transform);
        BuildSuggestion(suggestionObject.GetComponent<AutoCompleteSuggestionComponent>(), sugg);
      }
    }

    private void BuildSuggestionListPool(List<string> suggestions)
    {
      foreach (string sugg in suggestions)
      {
        _pool.TryGetNextObject(Vector3.zero, Quaternion.identity, out GameObject suggestionObject);
        BuildSuggestion(suggestionObject.GetComponent<AutoCompleteSuggestionComponent>(), sugg);
      }
    }

    private void BuildSuggestion(AutoCompleteSuggestionComponent component, string suggestion)
    {
      // OnSelectSuggestion is the selection handler, so a click goes back through the stored
      // callback.
      component.SetSuggestion(null, null, OnSelectSuggestion, suggestion);
      component.transform.SetParent(_suggestionTarget.transform);
      // The local scale is forced to one, and the entry is activated explicitly, so it appears at
      // its normal size even if the template is inactive.
      component.transform.localScale = Vector3.one;
      component.gameObject.SetActive(true);
    }

    private void OnSelectSuggestion(string selectedValue)
    {
      _onSelectedCallback?.Invoke(selectedValue);
    }

    private void RecycleCurrentList()
    {
      // The children are snapshotted before destroying. Unity's Destroy takes effect at the end of
      // the frame, so old entries stay in the hierarchy briefly alongside the newly built ones.
      foreach (Transform child in _suggestionTarget.transform.Cast<Transform>().ToArray())
      {
        Destroy(child.gameObject);
      }
    }

    private static void RecycleSuggestion(AutoCompleteSuggestionComponent component)
    {
      component.SetSuggestion(null, null, null, string.Empty);
      component.SetActive(false);
    }
  }
}

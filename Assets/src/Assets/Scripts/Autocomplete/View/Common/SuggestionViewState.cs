/*
 * Visual states of one autocomplete suggestion entry: deselected, selected, mouse-over.
 */
namespace Assets.Scripts.Autocomplete.View.Common
{
  public enum SuggestionViewState
  {
    deselected,
    selected,
    mouseOver
  }
}

/*
 * Groups a header label and a serialized array of toggle buttons into a column. InitToggleButtons
 * must run first: it wires every toggle to the shared callback, with its array position as its
 * index. The other methods then set state, interactability, labels, localization terms and colours
 * by position. Setters that take arrays stop at whichever ends first: the toggles or the given
 * array.
 */
using Assets.QuabeRix.TELBETEC.Buttons;
using TMPro;
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Columns
{
    public class TELBETEC_ToggleColumn : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _headerLabel = null;
        [SerializeField] private TELBETEC_ToggleButton[] _columnToggleButtons = null;

        public void InitToggleButtons( System.Action<int, bool> buttonAction, int desiredToggleCount)
        {
            // Every toggle is initialized, including ones hidden by desiredToggleCount, so a later
            // ForceToggleIndexToState can show any of them ready to use. For example, 4 toggles
            // with a count of 2 shows indexes 0 and 1.
            for (int i = 0; i < _columnToggleButtons.Length; i++)
            {
                _columnToggleButtons[i].Init(buttonAction, i);
                _columnToggleButtons[i].gameObject.SetActive(i < desiredToggleCount);
            }
        }

        public void ForceAllTogglesToState(bool toOn)
        {
            for (int i = 0; i < _columnToggleButtons.Length; i++)
            {
                // Forcing a state changes only the looks; the shared callback is not invoked.
                _columnToggleButtons[i].ForceButtonState(toOn);
            }
        }

        public void ForceToggleIndexToState(int index, bool toOn)
        {
            if(index >= _columnToggleButtons.Length)
            {
                return;
            }
            // Forcing a state also shows a toggle that the initial count hid.
            _columnToggleButtons[index].gameObject.SetActive(true);
            _columnToggleButtons[index].ForceButtonState(toOn);
        }

        public void ForceToggleIndexInteractability(int index, bool isInteractable)
        {
            if(index >= _columnToggleButtons.Length)
            {
                return;
            }
            _columnToggleButtons[index].SetInteractability(isInteractable);
        }

        public void UpdateToggleButtonLabels(string headerLabel, string[] labels)
        {
            _headerLabel.text = headerLabel;

            // Hidden toggles still receive their label text.
            for(int i = 0; i < labels.Length; i++)
            {
                if(i >= _columnToggleButtons.Length)
                {
                    return;
                }

                _columnToggleButtons[i].SetButtonText(labels[i]);
            }
        }

        public void SetHeaderLabelTerm(string term)
        {
            // Without a Localize component on the header, neither the text nor the term changes.
            I2.Loc.Localize localize = _headerLabel.GetComponent<I2.Loc.Localize>();
            if (localize == null)
            {
                return;
            }

            string localizedText = Assets.Scripts.UI.GUI.LanguageSource.LocalizeHelper.Get(term);
            _headerLabel.text = localizedText;
            localize.Term = term;
        }

        public void SetToggleButtonTerms(string[] labels)
        {
            for(int i = 0; i < labels.Length; i++)
            {
                if(i >= _columnToggleButtons.Length)
                {
                    return;
                }

                _columnToggleButtons[i].SetButtonLocalizationTerm(labels[i]);
            }
        }

        public void SetToggleColours(Color[] targetColors)
        {
            // New colours show only when each toggle next repaints, for example on a forced state
            // or a pointer exit.
            for (int i = 0; i < targetColors.Length; i++)
            {
                if (i < _columnToggleButtons.Length)
                {
                    _columnToggleButtons[i].SetColour(targetColors[i]);
                }
            }
        }
    }
}

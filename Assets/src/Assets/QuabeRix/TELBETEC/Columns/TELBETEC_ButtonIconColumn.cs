/*
 * Manages a serialized array of icon buttons as one column. Each button gets its array position as
 * its index, plus a shared click callback. Sprites, colours, visibility and disabled looks are
 * then applied by position. Setters that take arrays stop at whichever ends first: the buttons or
 * the given arrays.
 */
using Assets.QuabeRix.TELBETEC.Buttons;
using System;
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Columns
{
    public class TELBETEC_ButtonIconColumn : MonoBehaviour
    {
        [SerializeField] private TELBETEC_ColumnButton[] _columnButtons = null;

        public void Init(Action<int> buttonCallbackAction)
        {
            for(int i = 0; i < _columnButtons.Length; i++)
            {
                _columnButtons[i].Init(i, buttonCallbackAction);
            }
        }

        public void SetSingleTextureAndColor(Sprite sprite, Color colour)
        {
            for(int i = 0; i < _columnButtons.Length; i++)
            {
                _columnButtons[i].SetImage(sprite, colour);
            }
        }

        public void SetDesiredButtonCount(int buttonsDesired)
        {
            for(int i = 0; i < _columnButtons.Length; i++)
            {
                // The first buttonsDesired buttons stay active. For example, 5 buttons with 3
                // desired shows indexes 0 to 2 and hides 3 and 4. A count of zero or less hides
                // them all.
                _columnButtons[i].gameObject.SetActive(i < buttonsDesired);
            }
        }
        

        public void SetSingleTextureWithColours(Sprite sprite, Color[] targetColors)
        {
            for(int i = 0; i < _columnButtons.Length; i++)
            {
                // Buttons past the end of the colour array keep their current sprite and colour.
                if(i >= targetColors.Length)
                {
                    return;
                }

                _columnButtons[i].SetImage(sprite, targetColors[i]);
            }
        }

        public void SetMultipleTextures(Sprite[] sprites, Color[] targetColors)
        {
            for(int i = 0; i < _columnButtons.Length; i++)
            {
                if(i >= sprites.Length || i >= targetColors.Length)
                {
                    return;
                }

                _columnButtons[i].SetImage(sprites[i], targetColors[i]);
            }
        }

        public void SetButtonIndexAsDisabled(int index, bool isDisabled)
        {
            // Indexes at or beyond the button count are ignored; the index must not be negative.
            if(index >= _columnButtons.Length)
            {
                return;
            }

            _columnButtons[index].SetDisabled(isDisabled);
        }
    }
}

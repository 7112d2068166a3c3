/*
 * Reads which modifier keys Unity reports as held this frame and packs them into a single OxyPlot
 * modifier value. Left and right variants count the same, and each flag is OR'd in independently.
 */
using OxyPlot;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphUserInput
{
    internal static class GraphOxyModifierKeys
    {
        public static OxyModifierKeys GetModifierKeys()
        {
            // Starting from None and OR-ing keeps combinations. For example, Control plus Shift
            // held gives Control | Shift, and nothing held returns None.
            OxyModifierKeys oxyModifierKeys = OxyModifierKeys.None;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                oxyModifierKeys |= OxyModifierKeys.Control;
            }

            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
            {
                oxyModifierKeys |= OxyModifierKeys.Alt;
            }

            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                oxyModifierKeys |= OxyModifierKeys.Shift;
            }

            // The Apple (Command) keys and the Windows keys both set the Windows flag.
            if (Input.GetKey(KeyCode.LeftApple) || Input.GetKey(KeyCode.RightApple) || Input.GetKey(KeyCode.LeftWindows) || Input.GetKey(KeyCode.RightWindows))
            {
                oxyModifierKeys |= OxyModifierKeys.Windows;
            }

            return oxyModifierKeys;
        }
    }
}

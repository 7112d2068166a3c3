// Stand-in for the Unity engine: UnityEngine.UI.ToggleGroup, which a scene puts on the toggles of one choice (its toggles name it as their group).
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Keeps one of its active toggles on: one turned on turns the others off, and the one on is not turned off alone.</summary>
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        Toggle[] Others(Toggle toggle) => FindObjectsOfType<Toggle>().Where(t => t.group == this && t != toggle).ToArray();

        internal bool KeepsOn(Toggle toggle) => isActiveAndEnabled && !m_AllowSwitchOff && !Others(toggle).Any(t => t.isOn);

        internal void NotifyToggleOn(Toggle toggle, bool notify)
        {
            if (!isActiveAndEnabled) return;
            foreach (var other in Others(toggle)) other.TurnOff(notify);
        }
    }
}

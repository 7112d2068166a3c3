// Stand-in helper for MaterialUI: builds the GameObjects (texts, buttons, toggles, inputs) that its prefabs would hold.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    internal static class UiBuild
    {
        public static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        public static Text AddText(Transform parent, string name, string text)
        {
            var t = Child(parent, name).AddComponent<Text>();
            t.text = text ?? "";
            return t;
        }

        public static MaterialButton AddButton(Transform parent, string name, string label)
        {
            var go = Child(parent, name);
            var button = go.AddComponent<MaterialButton>();
            button.buttonObject = go.AddComponent<Button>();
            button.text = AddText(go.transform, "Text", label);
            return button;
        }

        public static Toggle AddToggle(Transform parent, string name, string label, bool isOn)
        {
            var go = Child(parent, name);
            var toggle = go.AddComponent<Toggle>();
            toggle.isOn = isOn;
            AddText(go.transform, "Label", label);
            return toggle;
        }

        public static InputField AddInput(Transform parent, string name, string text)
        {
            var go = Child(parent, name);
            var input = go.AddComponent<InputField>();
            input.text = text ?? "";
            return input;
        }
    }
}

/*
 * Merges button components into a target list and skips any that are already there, so collecting
 * from the same hierarchy again adds nothing twice.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuabeRix.TELBETEC.Buttons
{
    public static class ButtonTools
    {
        public static void CollectAndAddComponents(GameObject go, List<ButtonComponentBase> components)
        {
            // GetComponentsInChildren includes components on the GameObject itself and, by
            // default, skips inactive children.
            AddComponentsToTarget(go.GetComponentsInChildren<ButtonComponentBase>(), components);
        }

        public static void AddComponentsToTarget(List<ButtonComponentBase> _sourceComponents,
            List<ButtonComponentBase> _targetComponents)
        {
            AddComponentsToTarget(_sourceComponents.ToArray(), _targetComponents);
        }

        public static void AddComponentsToTarget(ButtonComponentBase[] _sourceComponents,
            List<ButtonComponentBase> _targetComponents)
        {
            foreach (ButtonComponentBase component in _sourceComponents)
            {
                // Contains is a linear scan, so merging n items into m items costs up to n×m
                // comparisons. Duplicates inside the source are dropped too, because each item is
                // checked against the list after earlier items have been added.
                if (!_targetComponents.Contains(component))
                {
                    _targetComponents.Add(component);
                }
            }
        }
    }
}

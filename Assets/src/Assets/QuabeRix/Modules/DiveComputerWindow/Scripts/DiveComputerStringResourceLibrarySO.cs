/*
 * Maps dive computer ids to strings configured in a Unity asset. GetData matches ids loosely and
 * falls back to MissingDataReturnValue when no entry matches.
 */
using Assets.Scripts.UI.Helpers;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Assets.QuabeRix.Modules.DiveComputerWindow.Scripts
{
    [CreateAssetMenu(menuName = "DiveLog/Data/DiveComputer/StringLibrary")]
    public class DiveComputerStringResourceLibrarySO : ScriptableObject
    {
        public string MissingDataReturnValue;
        public List<DiveComputerItem> Data;
        public string GetData(string id)
        {
            // Both sides are lowercased with spaces removed, so "Petrel 2" matches "petrel2". If
            // ids repeat, List.Find returns the first match.
            id = id.ToLower().Replace(" ", "");
            var result = Data.Find(x => x.DiveComputer.ToLower().Replace(" ", "").Equals(id));

            if (result != null)
                return result.Value;

            return MissingDataReturnValue;
        }


        [Serializable]
        public class DiveComputerItem
        {
            [DrawMemberNamesAssignValue(typeof(DiveComputersConstId))]
            public string DiveComputer;
            public string Value;
        }
    }
}

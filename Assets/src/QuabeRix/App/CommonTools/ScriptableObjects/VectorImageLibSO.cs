/*
 * Asset that maps string ids to Material icons and returns FailedImage's icon for any id not
 * listed.
 */
using System;
using System.Collections.Generic;
using MaterialUI;
using UnityEngine;

namespace QuabeRix.App.CommonTools.ScriptableObjects
{
    [CreateAssetMenu(fileName = "SO_VectorLib_", menuName = "Tordefen/UI/Libs/Material Vector Image")]
    public class VectorImageLibSO : ScriptableObject
    {
        public MaterialIconEnum FailedImage;
        public List<VectorItem> ImageList;

        [Serializable]
        public class VectorItem
        {
            public string Id;
            public MaterialIconEnum Enum;
        }

        public ImageData Get(string id)
        {
            // Matching is ordinal: with duplicate ids the first entry wins, and an entry with a
            // null Id throws once it is reached.
            VectorItem material = ImageList.Find(x => x.Id.Equals(id));

            if(material == null)
            {
                return MaterialIconHelper.GetIcon(FailedImage);
            }
            return MaterialIconHelper.GetIcon(material.Enum);
        }
    }
}

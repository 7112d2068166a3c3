/*
 * Holds a designer-edited list of id and sprite pairs as a ScriptableObject asset. It resolves a
 * sprite by id, normalising both sides with ToMinComparable, and returns FailedSprite when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using Assets.QuabeRix.Modules.DiveComputerWindow.Scripts;
using UnityEngine;

namespace Assets.QuabeRix.Modules.CommonTools.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Tordefen/UI/Libs/Sprite Lib", fileName = "SO_ImageLib_")]
    public class ImageLibrarySo : ScriptableObject
    {
        [SerializeField]
        public Sprite FailedSprite;
        
        [SerializeField]
        public List<ImageLibItem> SpriteList;

        [Serializable]
        public class ImageLibItem
        {
            [SerializeField]
            public string Id;
            [SerializeField]
            public Sprite Texture;
        }

        public Sprite Get(string id)
        {
            id = id.ToMinComparable();
            // Find returns the first match in list order, so when two ids normalise to the same
            // text the earlier entry wins.
            var sprite = SpriteList.Find(x => x.Id.ToMinComparable().Equals(id));
            if (sprite == null)
            {
                return FailedSprite;
            }

            return sprite.Texture;
        }
    }
}

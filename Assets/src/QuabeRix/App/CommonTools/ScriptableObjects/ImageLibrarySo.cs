/*
 * Serves sprites by string id from a list edited on the asset, with FailedSprite as the fallback
 * when an id is unknown. OnEnable copies the serialized list into RuntimeSpriteList, and all
 * lookups and Upsert additions go through that copy, so new entries never lengthen the serialized
 * list. The copy shares the item objects, so replacing the Texture of an existing entry changes
 * the same item the serialized list holds. Ids are compared only after both sides pass through
 * ToMinComparable.
 */
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using UnityEngine;

namespace QuabeRix.App.CommonTools.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Tordefen/UI/Libs/Sprite Lib", fileName = "SO_ImageLib_")]
    public class ImageLibrarySo : ScriptableObject
    {
        [SerializeField] public Sprite FailedSprite;

        [SerializeField] private List<ImageLibItem> SpriteList;

        [System.NonSerialized]
        public List<ImageLibItem> RuntimeSpriteList;

        private void OnEnable()
        {
            RuntimeSpriteList = new List<ImageLibItem>(this.SpriteList);
        }

        public Sprite Get(string id)
        {
            var item = FindLibItem(id);
            // A found entry whose Texture is null still returns null here, not FailedSprite; Has
            // is the check that treats such an entry as missing.
            return item != null ? item.Texture : FailedSprite;
        }

        private ImageLibItem FindLibItem(string id)
        {
            id = id.ToMinComparable();
            // Both the stored id and the requested id are normalized, so ids that differ only in
            // ways ToMinComparable removes match. When several entries normalize to the same key,
            // the first one in the list wins. Returns null when nothing matches.
            return RuntimeSpriteList.Find(x => x.Id.ToMinComparable().Equals(id));
        }

        public bool Has(string id)
        {
            var item = FindLibItem(id);
            return item != null && item.Texture != null;
        }

        public void Upsert(string id, Sprite sprite)
        {
            var item = FindLibItem(id);
            if (item != null)
            {
                item.Texture = sprite;
            }
            else
            {
                // New entries store the normalized id, so later lookups find them whichever form
                // the caller used.
                item = new ImageLibItem
                {
                    Id = id.ToMinComparable(),
                    Texture = sprite
                };
                RuntimeSpriteList.Add(item);
            }
        }

        [System.Serializable]
        public class ImageLibItem
        {
            [SerializeField] public string Id;
            [SerializeField] public Sprite Texture;
        }
    }
}

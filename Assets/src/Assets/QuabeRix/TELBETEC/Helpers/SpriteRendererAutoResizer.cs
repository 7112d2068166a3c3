/*
 * At Start, and only then, sets the attached SpriteRenderer's size to the target rect's size;
 * later changes to the rect are not followed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.TELBETEC.Helpers
{
    internal class SpriteRendererAutoResizer : MonoBehaviour
    {
        [SerializeField] private RectTransform targetRect;
        
        private void Start()
        {
            if (targetRect == null) return;

            var spriteRenderer = GetComponent<SpriteRenderer>();

            spriteRenderer.size = targetRect.rect.size;
        }
    }
}

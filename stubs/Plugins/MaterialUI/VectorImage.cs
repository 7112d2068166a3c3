// Stand-in for MaterialUI's VectorImage/VectorImageSize: an icon shown as a text holding its glyph name.
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public class VectorImage : Text
    {
        private VectorImageData _vectorImageData;

        public VectorImageData vectorImageData
        {
            get => _vectorImageData;
            set
            {
                _vectorImageData = value;
                text = value?.glyphName ?? "";
            }
        }

        /// <summary>A vector icon shows its glyph; a sprite icon shows the sprite's name.</summary>
        public void SetImage(ImageData imageData)
        {
            if (imageData == null)
                vectorImageData = null;
            else if (imageData.imageDataType == ImageDataType.VectorImage)
                vectorImageData = imageData.vectorImageData;
            else
                text = imageData.sprite != null ? imageData.sprite.name : "";
        }

    }

    /// <summary>An icon chosen by glyph name.</summary>
    public class VectorImageSize : Text
    {
        public void ChangeIcon(string iconName)
        {
            text = iconName ?? "";
        }
    }
}

// Stand-in for MaterialUI's icon data (ImageData, VectorImageData, MaterialIconEnum, MaterialIconHelper): an icon is its glyph name.
using UnityEngine;

namespace MaterialUI
{
    public enum ImageDataType
    {
        Sprite,
        VectorImage
    }

    public enum MaterialIconEnum
    {
        ACCESS_TIME, ACCOUNT_CIRCLE, BLUETOOTH_CONNECTED, BLUETOOTH_SEARCHING, BRIGHTNESS_1, CHEVRON_RIGHT,
        CLOUD, CLOUD_DONE, CLOUD_DOWNLOAD, CLOUD_OFF, CLOUD_QUEUE, CLOUD_UPLOAD, Cloud, CloudOff, CloudQueue,
        DELETE, DONE, EMAIL, ERROR, FILE_DOWNLOAD, FILE_UPLOAD, HELP, HOURGLASS_EMPTY, HOURGLASS_FULL,
        IMPORT_EXPORT, INFO, PIN_DROP, PLAYLIST_ADD, SHARE, SORT, SYNC, UPDATE, WARNING
    }

    public class VectorImageData
    {
        /// <summary>Name of the glyph, for example "info" or "cloud_off".</summary>
        public string glyphName;

        public VectorImageData() { }
        public VectorImageData(string glyphName) { this.glyphName = glyphName; }
    }

    public class ImageData
    {
        public ImageDataType imageDataType;
        public VectorImageData vectorImageData;
        public Sprite sprite;

        public ImageData(VectorImageData vectorImageData)
        {
            imageDataType = ImageDataType.VectorImage;
            this.vectorImageData = vectorImageData;
        }

        public ImageData(Sprite sprite)
        {
            imageDataType = ImageDataType.Sprite;
            this.sprite = sprite;
        }
    }

    public static class MaterialIconHelper
    {
        public static ImageData GetIcon(MaterialIconEnum icon)
        {
            // This stub keeps only the lower-cased enum name, whereas MaterialUI's helper also
            // looks up the glyph's code in its icon font.
            return new ImageData(new VectorImageData(icon.ToString().ToLowerInvariant()));
        }
    }
}

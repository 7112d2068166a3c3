/*
 * Tile record linking a key, its scene object, build parameters and raw downloaded bytes.
 */
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Models
{
    public class SWMapTile
    {
        public string Key;
        public GameObject Holder;
        public SWTileBuildParams BuildParams;
        public byte[] ByteDataToParse;
    }
}

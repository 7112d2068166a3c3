using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Models
{
    // where one tile is fetched from (column/row at an integer zoom) and how its quad is placed in the scene
    public class SWTileBuildParams
    {
        public Vector2Int Coord;
        public int IntZoom;
        public Vector3 TargetPosition;
        public Quaternion TargetRotation;
        public Vector3 TargetScale;
    }
}

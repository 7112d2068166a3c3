/*
 * Defines option enums for vector and elevation layers: feature processing stage, extrusion type
 * and geometry, collider type, elevation layer type and elevation source. Most members carry a
 * System.ComponentModel Description with readable text.
 */
using System.ComponentModel;

namespace Mapbox.Unity.Map
{
	/// <summary>
	/// Explicit values 0, 1 and 2 follow the named order: pre-process, process, post-process.
	/// </summary>
	public enum FeatureProcessingStage
	{
		PreProcess = 0,
		Process = 1,
		PostProcess = 2
	}



	/// <summary>
	/// Extrusion data will be extruded using this setting.
	/// </summary>
	public enum ExtrusionType
	{
		[Description("No extrusion.")]
		None = 0,
		[Description("Extrude features using the property value.")]
		PropertyHeight = 1,
		/// <summary>
		/// MinHeight and MaxHeight flatten the top of a feature whose heights vary, using the
		/// lowest or the highest value; heights of 3 and 8 give 3 or 8.
		/// </summary>
		[Description("Extrude features using the property value. Sets height based on property's minimum height, if height isn't uniform. Results in flat tops.")]
		MinHeight = 2,
		[Description("Extrude features using the property value. Sets height based on property's maximum height, if height isn't uniform. Results in flat tops.")]
		MaxHeight = 3,
		/// <summary>
		/// RangeHeight clamps each value into a min-max range; with min 5 and max 20, a value of 30
		/// extrudes to 20 and a value of 2 to 5.
		/// </summary>
		[Description("Extrude features using the property value. Values are clamped in to min and max values if they are lower or greater than min,max values respectively.")]
		RangeHeight = 4,
		[Description("Extrude all features using the fixed value.")]
		AbsoluteHeight = 5
	}

	/// <summary>
	/// Chooses which parts of the extruded mesh are built: roof and walls, roof only, or walls
	/// only.
	/// </summary>
	public enum ExtrusionGeometryType
	{
		[Description("Extrudes both roof and side wall geometry of the vector feature.")]
		RoofAndSide = 0,
		[Description("Extrudes only roof geometry of the vector feature.")]
		RoofOnly = 1,
		[Description("Extrudes only side wall geometry of the vector feature.")]
		SideOnly = 2
	}

	/// <summary>
	/// None is 0, so an unset ColliderType adds no collider.
	/// </summary>
	public enum ColliderType
	{
		[Description("No collider.")]
		None = 0,
		[Description("Box collider addded to the GameObject.")]
		BoxCollider = 1,
		[Description("Mesh collider added to the GameObject.")]
		MeshCollider = 2,
		[Description("Sphere collider added to the GameObject.")]
		SphereCollider = 3
	}
	/// <summary>
	/// Values are implicit, 0 to 3, so the default is FlatTerrain.
	/// </summary>
	public enum ElevationLayerType
	{
		[Description("Render flat terrain with no elevation.")]
		FlatTerrain,
		[Description("Render terrain with elevation from the source specified.")]
		TerrainWithElevation,
		[Description("Render low polygon terrain with elevation from the source specified")]
		LowPolygonTerrain,
		[Description("Render terrain with no elevation for a globe.")]
		GlobeTerrain
	}

	/// <summary>
	/// None is the last member, with value 2, so this enum's default is MapboxTerrain, not None.
	/// </summary>
	public enum ElevationSourceType
	{
		[Description("Mapbox Terrain provides digital elevation model with worldwide coverage. ")]
		MapboxTerrain,
		[Description("Use custom digital elevation model tileset.")]
		Custom,
		[Description("Render flat terrain.")]
		None
	}
}

using Assets.Scripts.DataObjectStore;
using CalraTo;
using System;

namespace Assets.Scripts.Graph.Style
{
    public class GraphGridLineStyleData
    {
        /// <summary>
        /// Keys of the assets imported into the store; only the grid line style asset is listed.
        /// </summary>
        public readonly static string[] AssetArray = new string[] { GridLineStyleData };
        public const string GridLineStyleData = "GraphGridlineStyles";
        private readonly static DataObjectStore.DataObjectStore DataObjectStore = new DataObjectStore.DataObjectStore();
        /// <summary>
        /// Fallback returned whenever a lookup fails, with both grid line styles hidden so the
        /// graph draws without grid lines.
        /// </summary>
        public readonly static DiveLogGridLineModel _empty = new DiveLogGridLineModel
        {
            MajorGridLineStyle = global::OxyPlot.LineStyle.None,
            MinorGridLineStyle = global::OxyPlot.LineStyle.None,
        };
        public static void Initialize()
        {
            DataObjectStore.Initialize(new ScriptableObjectDataImporter(AssetArray)).Import();
        }
        /// <summary>
        /// Returns the style for the given display type, or the shared fallback when the lookup
        /// fails (the store logs a missing key and gives null); the error is only logged.
        /// </summary>
        public static DiveLogGridLineModel Get(int gridDisplayType)
        {
            try
            {
                return DataObjectStore.Get<DiveLogGridLineModel>(gridDisplayType) ?? _empty;
            }
            catch (Exception ex)
            {
                LogManager.Trace($"{nameof(GraphGridLineStyleData)}.{nameof(Get)}: returning default[{_empty.ToJson(false)}]\nError[{ex}]", LogManager.LOGLEVEL.INFO);
            }
            return _empty;
        }
    }
}

using Assets.Scripts.DataObjectStore;

namespace Assets.Scripts.Graph.Style
{
    /// <summary>
    /// The series colour set, imported into its store from the asset of the given resource name.
    /// </summary>
    public static class GraphSeriesColours
    {
        private static readonly DataObjectStore.DataObjectStore DataObjectStore = new DataObjectStore.DataObjectStore();

        public static void Initialize(string colourSetResource)
        {
            DataObjectStore.Initialize(new ScriptableObjectDataImporter(new[] { colourSetResource })).Import();
        }
    }
}

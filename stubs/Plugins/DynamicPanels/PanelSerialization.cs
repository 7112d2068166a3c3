// Stand-in for the DynamicPanels asset's PanelSerialization: a layout is the panels' names, visibility, tabs and active tab, as JSON bytes.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace DynamicPanels
{
    public static class PanelSerialization
    {
        private class PanelLayout
        {
            public string Name;
            public bool Active;
            public List<string> Tabs = new List<string>();
            public int ActiveTab;
        }

        public static byte[] SerializeCanvasToArray(DynamicPanelsCanvas canvas)
        {
            var layout = canvas.Panels.Select(p => new PanelLayout
            {
                Name = p.gameObject.name,
                Active = p.gameObject.activeSelf,
                Tabs = p.Tabs.Select(t => t.Label).ToList(),
                ActiveTab = p.ActiveTab
            }).ToList();
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(layout, Formatting.Indented));
        }

        /// <summary>Each saved panel found by name gets its visibility back and the tab with the saved active label.</summary>
        public static void DeserializeCanvasFromArray(DynamicPanelsCanvas canvas, byte[] data)
        {
            var layout = JsonConvert.DeserializeObject<List<PanelLayout>>(Encoding.UTF8.GetString(data));
            var panels = canvas.Panels;
            foreach (var saved in layout)
            {
                var panel = panels.FirstOrDefault(p => p.gameObject.name == saved.Name);
                if (panel == null) continue;
                panel.gameObject.SetActive(saved.Active);
                var label = saved.ActiveTab >= 0 && saved.ActiveTab < saved.Tabs.Count ? saved.Tabs[saved.ActiveTab] : null;
                var index = System.Array.FindIndex(panel.Tabs, t => t.Label == label);
                panel.ActiveTab = index >= 0 ? index : saved.ActiveTab;
            }
        }
    }
}

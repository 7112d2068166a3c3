using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Autocomplete.LuceneIntegration;
using System.Reflection;
using Assets.Scripts.UI.GUI.CommonUI;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using EnhancedUI.EnhancedScroller;
using QuabeRix.TELBETEC.Widgets;
using QuabeRix.TELBETEC.Widgets.Notification;
using UnityEngine;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Part F: the UI shell, dive list, dive details and autocomplete, through the app's own classes.
    /// </summary>
    public class UiTests
    {
        static UiTests()
        {
            // The scene would wire the panels' serialized references.
            EngineLoop.WireSerializedFields = true;
        }

        [Fact]
        public void DesktopShell_HeaderButtonsOpenOneMenuAtATime()
        {
            var header = new GameObject("HeaderMenu").AddComponent<HeaderMenu>();
            var views = Enumerable.Range(0, 7).Select(i => new GameObject("Menu" + i).AddComponent<BasicMenuView>()).ToArray();
            // File, Profile, Connect, Accounts, Layout, Settings, About
            header.Initialize(views[0], views[1], views[2], views[3], views[4], views[5], views[6]);
            Assert.All(views, v => Assert.False(v.IsOpen()));

            header.FileButton.Button.onClick.Invoke();
            Assert.True(views[0].IsOpen());
            Assert.True(header.OverlayClosePanel.gameObject.activeSelf);

            header.SettingsButton.Button.onClick.Invoke();
            Assert.True(views[5].IsOpen());
            Assert.False(views[0].IsOpen());

            header.AccountManager.Button.onClick.Invoke();
            Assert.True(views[3].IsOpen());
            header.OverlayClosePanel.onClick.Invoke();
            Assert.All(views, v => Assert.False(v.IsOpen()));
            Assert.False(header.OverlayClosePanel.gameObject.activeSelf);
        }

        [Fact]
        public void Autocomplete_IndexSuggestsEarlierValuesByPrefix()
        {
            var lucene = new LuceneIntegrationController();
            lucene.OpenWriter(createIndex: true);
            var when = new DateTime(2024, 5, 1, 10, 0, 0);
            lucene.AddOrUpdateDocument(new DocumentModel { Id = "Site1", FieldName = "Site", Value = "Blue Hole", LastEditedDateTime = when, DiveDate = when });
            lucene.AddOrUpdateDocument(new DocumentModel { Id = "Site2", FieldName = "Site", Value = "Coral Garden", LastEditedDateTime = when, DiveDate = when });
            // A dive without the field gives no document; the index build goes on.
            lucene.AddOrUpdateDocument(null);
            lucene.AddOrUpdateDocument(new DocumentModel { Id = "Site3", FieldName = "Site", Value = "Blue Lagoon", LastEditedDateTime = when.AddDays(1), DiveDate = when });
            lucene.CloseWriter();

            var suggestions = lucene.PerformSearch("Site", "blu", 100, 5);

            Assert.Equal(new HashSet<string> { "Blue Hole", "Blue Lagoon" }, new HashSet<string>(suggestions));
        }
    
        [Fact]
        public void FilterDialog_NarrowsTheOptionsByTextAndConfirmsThePick()
        {
            var template = new GameObject("OptionTemplate");
            template.AddComponent<UnityEngine.UI.Button>();
            var cellTemplate = template.AddComponent<EnhancedScrollerCellView>();
            string picked = null;

            var dialog = FilterDialogue.Show("Dive site", new[] { "Blue Hole", "Coral Garden", "Blue Lagoon" }, cellTemplate,
                (view, option) => view.name = option, option => picked = option);
            dialog.GetComponentInChildren<UnityEngine.UI.InputField>(true).text = "LAG";
            var scroller = dialog.GetComponentInChildren<EnhancedScroller>(true);
            var only = scroller.GetCellViewAtDataIndex(0);
            Assert.Equal("Blue Lagoon", only.name);
            Assert.Null(scroller.GetCellViewAtDataIndex(1));

            only.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            dialog.transform.Find("OkButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal("Blue Lagoon", picked);
        }

        [Fact]
        public void Notifications_ShowTheCallersTextAndGoAwayWhenClicked()
        {
            // The notification prefab as the scene holds it: a mover and a label/value view with its border line.
            var prefab = new GameObject("NotiPrefab");
            prefab.AddComponent<NotiMover>();
            var view = new GameObject("View");
            view.transform.SetParent(prefab.transform, false);
            var labelView = view.AddComponent<SelectViewLabelValue>();
            SetField(labelView, typeof(LabelValueWidget), "_disableOnEmptyValue", false);
            new GameObject("LeftBorderLine").transform.SetParent(view.transform, false);
            view.transform.Find("LeftBorderLine").gameObject.AddComponent<UnityEngine.UI.Image>();
            prefab.SetActive(false);

            var controller = new GameObject("Notifications").AddComponent<NotificationController>();
            SetField(controller, typeof(NotificationController), "_notiPrefab", prefab);
            controller.Init();

            var notification = controller.Show("3 dives downloaded");
            Assert.Equal("3 dives downloaded", notification.View.Label.text);
            Assert.True(notification.GameObject.activeSelf);

            notification.OnClick();
            EngineLoop.RunUntil(() => !notification.GameObject.activeSelf, 60 * 10);
            Assert.False(notification.GameObject.activeSelf);
        }

        private static void SetField(object target, Type type, string name, object value)
        {
            type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Autocomplete.LuceneIntegration;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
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
            lucene.AddOrUpdateDocument(new DocumentModel { Id = "Site3", FieldName = "Site", Value = "Blue Lagoon", LastEditedDateTime = when.AddDays(1), DiveDate = when });
            lucene.CloseWriter();

            var suggestions = lucene.PerformSearch("Site", "blu", 100, 5);

            Assert.Equal(new HashSet<string> { "Blue Hole", "Blue Lagoon" }, new HashSet<string>(suggestions));
        }
    }
}

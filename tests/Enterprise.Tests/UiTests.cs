using System;
using System.Collections.Generic;
using Assets.Scripts.Autocomplete.LuceneIntegration;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Part F: the UI shell, dive list, dive details and autocomplete, through the app's own classes.
    /// </summary>
    public class UiTests
    {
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

using System.Collections.Generic;
using System.Linq;

namespace ManifestRecordParsers
{
    /// <summary>
    /// The manifest entries a checkbox list shows: the new dives alone, or every dive with the ones
    /// downloaded before; the strings and the records of one view share their order.
    /// </summary>
    public class ManifestCheckboxListVo
    {
        public List<ManifestRecordDto> ManifestRecordDtos = new List<ManifestRecordDto>();

        private IEnumerable<ManifestRecordDto> NewDives => ManifestRecordDtos.Where(dto => !dto.DownloadedPreviously);

        public string[] GetCheckboxListStrings() => NewDives.Select(dto => dto.DialogBoxName).ToArray();

        public ManifestRecord[] GetCheckboxListManifestRecords() => NewDives.Select(dto => dto.ManifestRecord).ToArray();

        public string[] GetCheckboxListStringsWithExistingDives() => ManifestRecordDtos.Select(dto => dto.DialogBoxName).ToArray();

        public ManifestRecord[] GetCheckboxListManifestRecordsWithExistingDives() => ManifestRecordDtos.Select(dto => dto.ManifestRecord).ToArray();
    }
}

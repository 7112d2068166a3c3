/*
 * Exposes free-form metadata as a settable string-keyed dictionary of objects.
 */
using System.Collections.Generic;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Metadata
{
    public interface IDiveLogMetaData
    {
        Dictionary<string, object> metadata { get; set; }
    }
}

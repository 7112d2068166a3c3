/*
 * Event arguments telling listeners which items of type T changed, or that all of them did, and
 * whether the change came from the local or the remote side.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Assets.Scripts.Persistence.LocalCache
{
    public class InvalidateEvent<T> : EventArgs
    {
        public IEnumerable<T> Ids { get; set; }

        public bool InvalidateAll { get; set; }

        public int NumAddedOrDeleted { get; set; }

        public enum ChangeSources
        {
            Local,
            Remote
        }

        public ChangeSources ChangeSource;

        public override string ToString()
        {
            // When Ids is null, only the flag line appears; otherwise each id is wrapped as "ID
            // [x]" and the ids are joined by spaces.
            return "InvalidateEvent: "
                + "InvalidateAll [" + InvalidateAll + "] "
                + "\n"
                + (Ids != null ? string.Join(" ", Ids.Select(x => "ID [" + x.ToString() + "]")) : null)
            ;
        }
    }
}

/*
 * Registry of frames keyed by FrameId, searchable by id or by controller type. Type queries test
 * every entry with GetController, so TryGet's "first" match follows the dictionary's enumeration
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    public class FrameLookup
    {
        internal Dictionary<string, Frame> Lookup { get; private set; } = new Dictionary<string, Frame>();

        internal void AddToLookup(Frame frame)
        {
            // A duplicate id is ignored, so the first frame registered under an id keeps it.
            if (Lookup.ContainsKey(frame.FrameId))
            {
                return;
            }

            Lookup.Add(frame.FrameId, frame);
        }

        internal void Remove(Frame frame)
        {
            if (Lookup.ContainsKey(frame.FrameId))
            {
                Lookup.Remove(frame.FrameId);
            }
        }

        public Frame[] GetFrames<T>() where T : MonoBehaviour
        {
            // The query is lazy and runs twice, once for Any and once for Select. Entries with a
            // null Value are skipped.
            IEnumerable<KeyValuePair<string, Frame>> frameKvps = Lookup.Where(kvp => kvp.Value?.GetController<T>() != null);
            if (frameKvps.Any())
            {
                return frameKvps.Select(kvp => kvp.Value).ToArray();
            }

            // Returns null rather than an empty array when nothing matches, which is why callers
            // null-check.
            return null;
        }

        public bool TryGet<T>(out Frame frame, out T controller) where T : MonoBehaviour
        {
            controller = null;
            frame = null;

            Frame[] frames = GetFrames<T>();
            if (frames != null && frames.Any())
            {
                frame = frames.First();
                controller = (frame.GetController<T>() ?? frame.gameObject.GetComponentInChildren<T>());
                return true;
            }

            return false;
        }

        public Frame Get(string id) {
            // Returns null for an unknown id.
            if (Lookup.ContainsKey(id)) {
                return Lookup[id]; }
            return null;
        }

        public Frame Get<T>(string id, out T controller) where T : MonoBehaviour
        {
            Frame foundFrame = Get(id);
            controller = foundFrame?.GetController<T>() ?? null;
            return foundFrame;
        }

        /// <summary>
        /// Lists the ids separated by spaces, leaving a trailing space.
        /// </summary>
        public string LookupInfoString()
        {
            string infoString = "FrameController.LookupInfoString: ";
            foreach (KeyValuePair<string, Frame> kvp in Lookup)
            {
                infoString += kvp.Key + " ";
            }

            return infoString;
        }
    }
}

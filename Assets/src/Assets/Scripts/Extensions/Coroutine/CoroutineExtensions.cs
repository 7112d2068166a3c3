/*
 * Returns a zero-second WaitForSeconds in place of any yield instruction when running in the
 * editor, and the instruction unchanged otherwise.
 */
using UnityEngine;

namespace Assets.Scripts.Extensions.Coroutine
{
    public static class CoroutineExtensions
    {
        // https://forum.unity.com/threads/co-routines-skipped-in-edit-mode.103989/#post-1046590
        public static YieldInstruction EditorSafe(this YieldInstruction instruction)
        {
            return Application.isEditor ? new WaitForSeconds(0) : instruction;
        }
    }
}

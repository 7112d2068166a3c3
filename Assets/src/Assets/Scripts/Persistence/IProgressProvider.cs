using System;
using Assets.Scripts.UI.Helpers;

namespace Assets.Scripts.Persistence
{
    /// <summary>
    /// A long data operation that reports how far it has come.
    /// </summary>
    public interface IProgressProvider
    {
        event EventHandler<ProgressEvent> Progress;
    }
}

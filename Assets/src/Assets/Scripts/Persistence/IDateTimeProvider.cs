/*
 * Supplies a last-modified DateTime through an interface.
 */
using System;

namespace Assets.Scripts.Persistence
{
    public interface IDateTimeProvider
    {
        DateTime LastModified();
    }
}

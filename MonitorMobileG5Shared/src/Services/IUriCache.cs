/*
 * Contract for a byte-array cache keyed by Uri, with TryGetValue lookup.
 */
using System;

namespace Monitor.MobileG5.Shared.Services
{
    public interface IUriCache
    {
        bool TryGetValue(Uri key, out byte[] value);
        void Add(Uri key, byte[] value);

    }
}

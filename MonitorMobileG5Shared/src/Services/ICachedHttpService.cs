/*
 * Contract for fetching a URI's content as a stream, served from cache when possible.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Monitor.MobileG5.Shared.Services
{
    public interface ICachedHttpService
    {
        Task<Result<MemoryStream>> GetFromCacheOrUri(Uri uri);
    }
}

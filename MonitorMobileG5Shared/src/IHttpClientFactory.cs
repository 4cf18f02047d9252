/*
 * Contract for getting an HttpClient, which may be created or reused.
 */
using System.Net.Http;

namespace Monitor.MobileG5.Shared
{
    public interface IHttpClientFactory
    {
        HttpClient GetOrCreate();
    }
}

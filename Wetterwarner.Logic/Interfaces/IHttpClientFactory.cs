/*
 * Creates HttpClient instances; RestServer makes and disposes one per request.
 */
using System.Net.Http;

namespace Wetterwarner.Logic.Interfaces
{
    public interface IHttpClientFactory
    {
        HttpClient Create();
    }
}

/*
 * Calls the REST backend with a fresh HttpClient per request, authorizing each with the configured
 * bearer token. Area lists come back as JSON, forecasts as a bare integer cast to Wetter.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Wetterwarner.Logic.Interfaces;
using Wetterwarner.Logic.Model;

namespace Wetterwarner.Logic.Services
{
    internal class RestServer : IServer
    {
        readonly IConfiguration _configuration;
        readonly IHttpClientFactory _clientFactory;

        public RestServer(IConfiguration configuration, IHttpClientFactory clientFactory)
        {
            _configuration = configuration;
            _clientFactory = clientFactory;
        }

        public async Task<IReadOnlyCollection<Area>> GetAreas(CancellationToken cancellationToken)
        {
            using (var httpClient = _clientFactory.Create())
            {
                // Set on this client only, since each client is created and disposed within this
                // call.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _configuration.Token);
                // Relative path; it resolves against the base address the factory gives the
                // client.
                using (var response = await httpClient.GetAsync("/api/area/", cancellationToken))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        return JsonConvert.DeserializeObject<IReadOnlyCollection<Area>>(await response.Content.ReadAsStringAsync());
                    }
                    // A non-success status yields null rather than an exception.
                    return null;
                }
            }
        }

        public async Task<Wetter> GetForecastAsync(string name)
        {
            using (var httpClient = _clientFactory.Create())
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _configuration.Token);
                // Escaping keeps names with spaces or slashes in one path segment, e.g. "St.
                // Anton" becomes "St.%20Anton".
                using (var response = await httpClient.GetAsync($"/api/weather/{Uri.EscapeDataString(name)}"))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        // A body of "2" parses to Schlecht; invariant culture keeps parsing
                        // independent of device locale.
                        return (Wetter)int.Parse(await response.Content.ReadAsStringAsync(), CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Unlike GetAreas, failure throws; callers catch it to report or skip the
                        // area.
                        throw new Exception();
                    }
                }
            }
        }
    }
}

/*
 * Keeps weather ratings per area name for six hours in front of IServer. Callers check
 * TryGetWeather first and, on a miss, call RequestWeather, whose background fetch fills the cache
 * before the completion callback runs, so a retry then hits.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wetterwarner.Logic.Interfaces;
using Wetterwarner.Logic.Model;

namespace Wetterwarner.Logic.Services
{
    internal class CachingWeatherProvider : IWeatherProvider
    {
        readonly IServer _server;
        readonly Dictionary<string, (Wetter, DateTime)> _cache = new Dictionary<string, (Wetter, DateTime)>();

        public CachingWeatherProvider(IServer server)
        {
            _server = server;
        }

        public bool TryGetWeather(string name, out Wetter wetter)
        {
            lock (_cache)
            {
                // Fresh means younger than six hours: fetched at 08:00, it hits until 13:59 and
                // misses from 14:00 on.
                if (_cache.TryGetValue(name, out var entry) && DateTime.Now - entry.Item2 < TimeSpan.FromHours(6))
                {
                    wetter = entry.Item1;
                    return true;
                }
                else
                {
                    wetter = Wetter.Gut;
                    return false;
                }
            }
        }

        public void RequestWeather(string name, Action onCompletedCallback, Action onFailedCallback)
        {
            // Runs on the thread pool, so both callbacks fire off the caller's thread and this
            // call returns at once.
            Task.Run(async () => {
                try
                {
                    var wetter = await _server.GetForecastAsync(name);

                    lock (_cache)
                    {
                        _cache[name] = (wetter, DateTime.Now);
                    }

                    onCompletedCallback?.Invoke();
                }
                catch
                {
                    onFailedCallback?.Invoke();
                }
            });
        }
    }
}

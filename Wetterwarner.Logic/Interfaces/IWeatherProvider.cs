/*
 * Cached weather lookup: TryGetWeather reads the cache, RequestWeather fetches in the background
 * and signals completion.
 */
using System;
using Wetterwarner.Logic.Model;

namespace Wetterwarner.Logic.Interfaces
{
    public interface IWeatherProvider
    {
        bool TryGetWeather(string name, out Wetter wetter);
        void RequestWeather(string name, Action onCompletedCallback, Action onFailedCallback);
    }
}

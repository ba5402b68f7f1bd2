// Plays the Android host's part: starts the app with the server address from its first argument,
// toggles the areas named by the further arguments and prints what the app knows.
using System;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Wetterwarner.Android;
using Wetterwarner.Logic.Interfaces;

namespace Wetterwarner.Example
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // The first argument must be an absolute URI; the container returned here is where
            // every later service comes from.
            var container = AppStart.Start(new Uri(args[0]));
            var skiGebiete = container.Resolve<ISkiGebiete>();
            // Initialize is awaited first so that the areas from the server are in the local table
            // before All is read.
            await skiGebiete.Initialize();

            foreach (var name in args.Skip(1))
            {
                // Single throws when a name matches no area; each argument flips the selection, so
                // a name given twice leaves that area as it was.
                skiGebiete.ToggleSelected(skiGebiete.All.Single(x => x.Name == name));
            }
            foreach (var gebiet in skiGebiete.All)
            {
                Console.WriteLine($"{gebiet.Name}: {gebiet.Region}, {gebiet.Land}{(gebiet.Selected ? ", selected" : "")}");
            }

            // Each entry pairs a weather class with the selected areas forecast for it.
            foreach (var entry in await skiGebiete.GetWetterForNextWeekendAsync())
            {
                Console.WriteLine($"Weekend {entry.Key}: {string.Join(", ", entry.Value.Select(x => x.Name))}");
            }

            var weatherProvider = container.Resolve<IWeatherProvider>();
            foreach (var gebiet in skiGebiete.Selected)
            {
                // The callbacks are turned into an awaitable result; TryGetWeather is only reached
                // after a successful request, because the && skips it on failure.
                var done = new TaskCompletionSource<bool>();
                weatherProvider.RequestWeather(gebiet.Name, () => done.SetResult(true), () => done.SetResult(false));
                Console.WriteLine(await done.Task && weatherProvider.TryGetWeather(gebiet.Name, out var wetter)
                    ? $"Forecast {gebiet.Name}: {wetter}"
                    : $"Forecast {gebiet.Name}: request failed");
            }
        }
    }
}

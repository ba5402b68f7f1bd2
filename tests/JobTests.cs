using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Unity;
using Wetterwarner.Android;
using Wetterwarner.Logic.Interfaces;
using Wetterwarner.Logic.Model;
using Wetterwarner.Stubs;
using Xunit;

namespace Wetterwarner.Tests
{
    /// <summary>
    /// The jobs of shared/JOBS.md, run through the app's start against the forecast server stand-in.
    /// </summary>
    public sealed class JobTests : IDisposable
    {
        /// <summary>
        /// Its properties are settable so that a test can change the token after the container
        /// already holds this object.
        /// </summary>
        class TestConfiguration : IConfiguration
        {
            public string DatabasePath { get; set; }
            public string Token { get; set; }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the folder exists when the
        /// constructor builds the file paths from it.
        /// </summary>
        readonly string _directory = Directory.CreateTempSubdirectory().FullName;
        readonly string _dataFile;
        readonly TestConfiguration _configuration = new TestConfiguration { Token = "geheim" };
        readonly ForecastServerStub _server;
        readonly IUnityContainer _container;

        public JobTests()
        {
            _configuration.DatabasePath = Path.Combine(_directory, "test.db");
            _dataFile = Path.Combine(_directory, "data.json");
            // Weather exists only for Ischgl (0, Gut) and Zermatt (2, Schlecht); Saalbach has no
            // entry, so a forecast request for it gets a 404.
            WriteData("{'areas': [{'name': 'Ischgl', 'region': 'Tirol', 'land': 'AT'}, {'name': 'Zermatt', 'region': 'Wallis', 'land': 'CH'},"
                + " {'name': 'Saalbach', 'region': 'Salzburg', 'land': 'AT'}], 'weather': {'Ischgl': 0, 'Zermatt': 2}}");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = new ForecastServerStub(port, _dataFile, "geheim");
            _container = AppStart.Start(new Uri($"http://127.0.0.1:{port}/"));
            // Only the configuration is the test's own: a database file in a temporary folder.
            _container.RegisterInstance<IConfiguration>(_configuration);
        }

        public void Dispose()
        {
            // The server is closed first because it still reads the data file that the folder
            // deletion removes.
            _server.Dispose();
            Directory.Delete(_directory, true);
        }

        /// <summary>
        /// The JSON is written with single quotes in the tests and turned into double quotes here.
        /// </summary>
        void WriteData(string json) => File.WriteAllText(_dataFile, json.Replace('\'', '"'));

        /// <summary>
        /// Sorting by name makes the assertions independent of the order in which the app returns
        /// areas.
        /// </summary>
        static string[] Names(IEnumerable<SkiGebiet> gebiete) => gebiete.Select(x => x.Name).OrderBy(x => x).ToArray();

        /// <summary>
        /// Turns the callback pair into a task: true when the success callback runs, false when the
        /// failure callback runs.
        /// </summary>
        static Task<bool> Request(IWeatherProvider provider, string name)
        {
            var done = new TaskCompletionSource<bool>();
            provider.RequestWeather(name, () => done.SetResult(true), () => done.SetResult(false));
            return done.Task;
        }

        [Fact]
        public void StartBuildsNewSkiGebieteAndSharesTheWeatherProvider()
        {
            // Each resolve gives a new ISkiGebiete but the same IWeatherProvider, so one provider
            // instance is shared across the app.
            Assert.NotSame(_container.Resolve<ISkiGebiete>(), _container.Resolve<ISkiGebiete>());
            Assert.Same(_container.Resolve<IWeatherProvider>(), _container.Resolve<IWeatherProvider>());
        }

        [Fact]
        public async Task InitializeSyncsTheTableAndKeepsTheSelection()
        {
            var skiGebiete = _container.Resolve<ISkiGebiete>();
            await skiGebiete.Initialize();
            Assert.Equal(3, skiGebiete.Count);
            Assert.Equal(new[] { "Ischgl", "Saalbach", "Zermatt" }, Names(skiGebiete.All));

            skiGebiete.ToggleSelected(skiGebiete.All.Single(x => x.Name == "Ischgl"));
            // The new data drops Zermatt, adds Arosa and gives Ischgl another region; after the
            // second Initialize the table must match this list, with Ischgl updated yet still
            // selected.
            WriteData("{'areas': [{'name': 'Ischgl', 'region': 'Paznaun', 'land': 'AT'}, {'name': 'Saalbach', 'region': 'Salzburg', 'land': 'AT'},"
                + " {'name': 'Arosa', 'region': 'Graubünden', 'land': 'CH'}], 'weather': {}}");
            await skiGebiete.Initialize();

            Assert.Equal(new[] { "Arosa", "Ischgl", "Saalbach" }, Names(skiGebiete.All));
            var ischgl = skiGebiete.All.Single(x => x.Name == "Ischgl");
            Assert.Equal("Paznaun", ischgl.Region);
            Assert.True(ischgl.Selected);
        }

        [Fact]
        public async Task ToggleSelectedFlipsTheStoredSelection()
        {
            var skiGebiete = _container.Resolve<ISkiGebiete>();
            await skiGebiete.Initialize();
            var zermatt = skiGebiete.All.Single(x => x.Name == "Zermatt");

            skiGebiete.ToggleSelected(zermatt);
            Assert.True(zermatt.Selected);
            // A freshly resolved ISkiGebiete sees the selection, so the toggle is stored rather
            // than kept only in this instance.
            Assert.Equal(new[] { "Zermatt" }, Names(_container.Resolve<ISkiGebiete>().Selected));

            skiGebiete.ToggleSelected(zermatt);
            Assert.False(zermatt.Selected);
            Assert.Empty(skiGebiete.Selected);
            // Toggling an area that is not in the table throws.
            Assert.Throws<InvalidOperationException>(() => skiGebiete.ToggleSelected(new SkiGebiet { Name = "Arosa" }));
        }

        [Fact]
        public async Task WeekendGroupsSelectedAreasAndLeavesOutFailedForecasts()
        {
            var skiGebiete = _container.Resolve<ISkiGebiete>();
            await skiGebiete.Initialize();
            foreach (var gebiet in skiGebiete.All)
            {
                skiGebiete.ToggleSelected(gebiet);
            }

            // With all three areas selected, Saalbach's request fails and it is left out, while
            // the Mittel key is still present with an empty list.
            var wetter = await skiGebiete.GetWetterForNextWeekendAsync();

            Assert.Equal(new[] { Wetter.Gut, Wetter.Mittel, Wetter.Schlecht }, wetter.Keys.OrderBy(x => x));
            Assert.Equal(new[] { "Ischgl" }, Names(wetter[Wetter.Gut]));
            Assert.Empty(wetter[Wetter.Mittel]);
            Assert.Equal(new[] { "Zermatt" }, Names(wetter[Wetter.Schlecht]));
        }

        [Fact]
        public async Task WeatherProviderCachesOnlySuccessfulRequests()
        {
            var provider = _container.Resolve<IWeatherProvider>();
            // Nothing is cached before a request has been made.
            Assert.False(provider.TryGetWeather("Zermatt", out _));

            Assert.True(await Request(provider, "Zermatt"));
            Assert.True(provider.TryGetWeather("Zermatt", out var wetter));
            Assert.Equal(Wetter.Schlecht, wetter);

            // Saalbach has no weather entry, so the request fails and nothing is cached for it.
            Assert.False(await Request(provider, "Saalbach"));
            Assert.False(provider.TryGetWeather("Saalbach", out _));
        }

        [Fact]
        public async Task RefusedTokenFailsEveryRequest()
        {
            var skiGebiete = _container.Resolve<ISkiGebiete>();
            await skiGebiete.Initialize();
            skiGebiete.ToggleSelected(skiGebiete.All.Single(x => x.Name == "Ischgl"));
            WriteData("{'areas': [], 'weather': {'Ischgl': 0}}");
            // With the wrong token every request is refused: Initialize throws and leaves the
            // three stored rows untouched, the weekend lists come back empty instead of throwing,
            // and a weather request reports failure.
            _configuration.Token = "falsch";

            await Assert.ThrowsAnyAsync<Exception>(() => skiGebiete.Initialize());
            Assert.Equal(3, skiGebiete.Count);
            Assert.All((await skiGebiete.GetWetterForNextWeekendAsync()).Values, Assert.Empty);
            Assert.False(await Request(_container.Resolve<IWeatherProvider>(), "Ischgl"));
        }
    }
}

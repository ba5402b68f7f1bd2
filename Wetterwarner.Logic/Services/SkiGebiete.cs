/*
 * Keeps the skigebiete table in step with the server and tracks which areas are selected. Count,
 * All and Selected each run a fresh query. Initialize inserts new areas, deletes vanished ones and
 * refreshes Region and Land; the selected areas are then grouped by a live server forecast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wetterwarner.Logic.Interfaces;
using Wetterwarner.Logic.Model;

namespace Wetterwarner.Logic.Services
{
    internal class SkiGebiete : ISkiGebiete
    {
        readonly IDatabaseConnection _database;
        readonly IServer _server;

        public SkiGebiete(IDatabaseConnection database, IServer server)
        {
            _database = database;
            _server = server;
        }

        public int Count => _database.Do(db => db.ExecuteScalar<int>("select count(*) from skigebiete"));

        public IReadOnlyList<SkiGebiet> All => _database.Do(db => db.Query<SkiGebiet>("select * from skigebiete")).ToArray();

        public IReadOnlyCollection<SkiGebiet> Selected => _database.Do(db => db.Query<SkiGebiet>("select * from skigebiete where selected=?", true)).ToArray();

        public async Task Initialize()
        {
            var oldAreas = All;

            // The request is cancelled if it runs longer than one minute.
            var cancellationTokenSource = new System.Threading.CancellationTokenSource(TimeSpan.FromMinutes(1));
            var skiGebiete = (await _server.GetAreas(cancellationTokenSource.Token)).Select(x => new SkiGebiet(x)).ToArray();
            // Set differences by SkiGebiet equality: with stored A, B and server B, C, C is
            // inserted and A deleted.
            foreach (var gebiet in skiGebiete.Except(oldAreas))
            {
                _database.Do(db => db.Insert(gebiet));
            }

            foreach (var area in oldAreas.Except(skiGebiete))
            {
                _database.Do(db => db.Delete(area));
            }

            // Rereads All so updates apply to stored rows, matched to server data by Name.
            var dict = skiGebiete.ToDictionary(x => x.Name, x => x);
            foreach (var area in All)
            {
                var inputArea = dict[area.Name];
                if (area.Region != inputArea.Region || area.Land != inputArea.Land)
                {
                    area.Region = inputArea.Region;
                    area.Land = inputArea.Land;
                    _database.Do(db => db.Update(area));
                }
            }
        }

        public void ToggleSelected(SkiGebiet gebiet)
        {
            // Single expects exactly one row by name; the stored flag is flipped, saved and copied
            // to the caller's object.
            var queried = _database.Do(db => db.Query<SkiGebiet>("select * from skigebiete where name=?", gebiet.Name).Single());
            queried.Selected = !queried.Selected;
            _database.Do(db => db.Update(queried));
            gebiet.Selected = queried.Selected;
        }

        public async Task<Dictionary<Wetter, List<SkiGebiet>>> GetWetterForNextWeekendAsync()
        {
            // Every rating gets a list up front, so all three keys exist even when empty.
            var wetter = Enum.GetValues(typeof(Wetter)).Cast<Wetter>().ToDictionary(x => x, x => new List<SkiGebiet>());

            foreach (var skiGebiet in Selected)
            {
                try
                {
                    // Areas are queried one at a time; an area whose request fails is left out of
                    // every list.
                    var forecast = await _server.GetForecastAsync(skiGebiet.Name);
                    wetter[forecast].Add(skiGebiet);
                }
                catch
                { }
            }

            return wetter;
        }
    }
}

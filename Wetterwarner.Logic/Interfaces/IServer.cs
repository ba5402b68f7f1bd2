/*
 * Remote source of ski areas and per-area weather ratings; RestServer implements it over HTTP.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wetterwarner.Logic.Model;

namespace Wetterwarner.Logic.Interfaces
{
    interface IServer
    {
        Task<IReadOnlyCollection<Area>> GetAreas(CancellationToken cancellationToken);
        Task<Wetter> GetForecastAsync(string name);
    }
}

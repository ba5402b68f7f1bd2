/*
 * Stored ski areas with a selection flag: counting, listing, syncing from the server, toggling
 * selection, and grouping selected areas by weather.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wetterwarner.Logic.Model;

namespace Wetterwarner.Logic.Interfaces
{
    public interface ISkiGebiete
    {
        int Count { get; }
        IReadOnlyList<SkiGebiet> All { get; }
        IReadOnlyCollection<SkiGebiet> Selected { get; }
        Task Initialize();
        void ToggleSelected(SkiGebiet gebiet);
        Task<Dictionary<Wetter, List<SkiGebiet>>> GetWetterForNextWeekendAsync();
    }
}

using SQLite;

namespace Wetterwarner.Logic.Model
{
    /// <summary>
    /// A ski area stored in the local database. Two instances are equal when their names match.
    /// </summary>
    [Table("skigebiete")]
    public class SkiGebiet
    {
        public SkiGebiet()
        {
        }

        public SkiGebiet(Area area)
        {
            Name = area.Name;
            Region = area.Region;
            Land = area.Land;
        }

        [PrimaryKey]
        public string Name { get; set; }
        public string Region { get; set; }
        public string Land { get; set; }
        public bool Selected { get; set; }

        public override bool Equals(object obj) => obj is SkiGebiet other && Name == other.Name;

        public override int GetHashCode() => Name?.GetHashCode() ?? 0;
    }
}

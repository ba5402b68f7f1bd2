namespace Wetterwarner.Logic.Model
{
    /// <summary>
    /// One ski area as the server lists it.
    /// </summary>
    public class Area
    {
        public string Name { get; set; }
        public string Region { get; set; }
        public string Land { get; set; }
    }
}

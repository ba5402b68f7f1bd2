/*
 * Weather rating; server integers map 0 Gut, 1 Mittel, 2 Schlecht.
 */
namespace Wetterwarner.Logic.Model
{
    public enum Wetter
    {
        Gut,
        Mittel,
        Schlecht,
    }
}

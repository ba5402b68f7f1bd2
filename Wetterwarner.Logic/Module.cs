/*
 * Registers the logic services in a Unity container: one shared database connection, server and
 * weather cache, and a new SkiGebiete per resolve that shares them.
 */
using Unity;
using Wetterwarner.Logic.Interfaces;
using Wetterwarner.Logic.Services;

namespace Wetterwarner.Logic
{
    public static class Module
    {
        public static void Initialize(IUnityContainer container)
        {
            container.RegisterSingleton<IDatabaseConnection, DatabaseConnection>();
            container.RegisterType<ISkiGebiete, SkiGebiete>();
            container.RegisterSingleton<IServer, RestServer>();
            container.RegisterSingleton<IWeatherProvider, CachingWeatherProvider>();
        }
    }
}

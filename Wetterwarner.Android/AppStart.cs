using System;
using Unity;
using Wetterwarner.Logic;
using Wetterwarner.Logic.Interfaces;

namespace Wetterwarner.Android
{
	/// <summary>
	/// The app's start, called by the Android host at launch; the container it returns serves the rest of the app.
	/// </summary>
	public static class AppStart
	{
		public static IUnityContainer Start(Uri serverAddress)
		{
			var container = new UnityContainer();
			container.RegisterType<IConfiguration, AndroidConfiguration>();
			container.RegisterInstance<IHttpClientFactory>(new AndroidHttpClientFactory(serverAddress));
			Module.Initialize(container);
			return container;
		}
	}
}

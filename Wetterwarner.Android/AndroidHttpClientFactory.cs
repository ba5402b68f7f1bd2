using System;
using System.Net.Http;
using Wetterwarner.Logic.Interfaces;

namespace Wetterwarner.Android
{
	/// <summary>
	/// Hands out a new client per call, pointed at the forecast server.
	/// </summary>
	internal class AndroidHttpClientFactory : IHttpClientFactory
	{
		readonly Uri _serverAddress;

		public AndroidHttpClientFactory(Uri serverAddress)
		{
			_serverAddress = serverAddress;
		}

		public HttpClient Create() => new HttpClient { BaseAddress = _serverAddress };
	}
}

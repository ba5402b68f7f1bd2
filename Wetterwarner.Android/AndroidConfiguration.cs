/*
 * Supplies configuration values for Android: the database file path and a fixed token string.
 */
using System;
using Wetterwarner.Logic.Interfaces;

namespace Wetterwarner.Android
{
	internal class AndroidConfiguration : IConfiguration
	{
		/// <summary>
		/// The path is rebuilt on every read from the current documents folder.
		/// </summary>
		public string DatabasePath => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Wetterwarner.db");

		public string Token => "<API_TOKEN>";
	}
}

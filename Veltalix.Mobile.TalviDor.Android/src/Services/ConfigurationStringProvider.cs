/*
 * Reads Configuration.json from the app's Android assets as one string. A Java IO failure while
 * opening or reading it becomes a ConfigurationFileNotFoundException.
 */
using System.IO;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Models.Exceptions;
using Java.IO;
using Exception = System.Exception;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
	public static class ConfigurationStringProvider
	{
		public static string Get()
		{
			try
			{
				return global::Android.App.Application.Context.Assets.Open("Configuration.json")
					.Use(stream => new StreamReader(stream).Use(sr => sr.ReadToEnd()));
			}
			catch (Java.IO.IOException)
			{
				throw new ConfigurationFileNotFoundException("Resources/Assets");
			}
		}
	}
}

/*
 * Reports a missing configuration file; Message is built on each read from the folder name, so
 * "Config" gives "Configuration file not found in Config folder".
 */
using System;

namespace Veltalix.Mobile.TalviDor.Models.Exceptions
{
	public class ConfigurationFileNotFoundException : Exception
	{
		private readonly string _folderName;

		public override string Message => $"Configuration file not found in {_folderName} folder";

		public ConfigurationFileNotFoundException(string searchFolder)
		{
			_folderName = searchFolder;
		}
	}
}

/*
 * Signals a remote configuration problem, either with a fixed text or the caller's description.
 */
using System;

namespace Veltalix.Mobile.TalviDor.Models.Exceptions.Config
{
	public class RemoteConfigException : Exception
	{
		public RemoteConfigException() : base("Remote config has error or cards response data is null")
		{
		}

		public RemoteConfigException(string problem) : base(problem)
		{
		}
	}
}

/*
 * Signals expired authorization with a fixed message telling the user to log in again.
 */
using System;

namespace Veltalix.Mobile.TalviDor.Models.Exceptions
{
	public class AuthorizationExpiredException : Exception
	{
		public AuthorizationExpiredException() : base("Authorization has expired. Please login to renew authorization")
		{
		}
	}
}

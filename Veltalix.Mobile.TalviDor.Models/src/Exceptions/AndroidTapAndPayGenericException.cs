/*
 * Wraps an integer error code in an exception; the message stays the base default.
 */
using System;

namespace Veltalix.Mobile.TalviDor.Models.Exceptions
{
	public class AndroidTapAndPayGenericException : Exception
	{
		public int ErrorCode { get; }

		public AndroidTapAndPayGenericException(int errorCode)
		{
			ErrorCode = errorCode;
		}
	}
}

/*
 * Reports a null or invalid link; Message picks a deep-link or URL phrase and appends the link.
 */
using System;

namespace Veltalix.Mobile.TalviDor.Models.Exceptions
{
	public class LinkException : Exception
	{
		private readonly string _receivedLink;
		private readonly bool _isDeepLink;

		public override string Message =>
			(_isDeepLink ? "Data returned through deep link is null or invalid" : "Received url is null or invalid") +
			" " +
			_receivedLink;


		public LinkException(string uriPath, bool isDeepLink = false)
		{
			// A null link becomes the marker "!null!", so LinkException(null, true) reads "Data
			// returned through deep link is null or invalid !null!".
			_receivedLink = uriPath ?? "!null!";
			_isDeepLink = isDeepLink;
		}
	}
}

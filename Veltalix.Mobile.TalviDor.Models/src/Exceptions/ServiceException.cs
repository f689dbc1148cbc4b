/*
 * Represents failed service calls, recording an error kind, an optional HTTP status code, raw JSON
 * content, and trace, API and route labels. Most constructors set the overridden Message through
 * GetErrorKindErrorMessage. That method picks a base phrase from the kind and from whether a code
 * or content is present. FormatErrorMessage then appends the non-blank details. ToString runs the
 * same builder again with the stored kind, code and content, and passes Message in as the trailing
 * detail.
 */
using Veltalix.Mobile.TalviDor.Models.Enums;
using System;
using System.Text;

namespace Veltalix.Mobile.TalviDor.Models.Exceptions
{
	[Serializable]
	public class ServiceException : Exception
	{
		/// <summary>
		/// These are the base phrases chosen by GetErrorKindErrorMessage. NoNetwork gets the first,
		/// NoService with a code or JSON content gets the third, and any other case gets the
		/// second.
		/// </summary>
		private const string NoNetworkMessage = "Internet connection unavailable";
		private const string NoServiceMessage = "Service unavailable";
		private const string ServiceErrorMessage = "Service error";

		/// <summary>
		/// Constructors without a kind parameter keep this NoService value.
		/// </summary>
		public ServiceErrorKind ErrorKind { get; } = ServiceErrorKind.NoService;

		/// <summary>
		/// Uses the inner exception's message as Message when there is one. Otherwise it builds
		/// Message from the given kind and labels, with the fallback phrase as the trailing detail
		/// and no code, since HttpCode is still unset here. For example, NoNetwork with apiKind "x"
		/// gives "Internet connection unavailable, ApiKind=x, Message=Service error".
		/// </summary>
		public ServiceException(ServiceErrorKind errorKind, Exception innerException = null,
			string traceparent = null, string apiKind = null, string routeKind = null) :
			base(innerException?.Message, innerException)
		{
			if (ErrorKind != default(ServiceErrorKind))
			{
				ErrorKind = errorKind;
			}
			Traceparent = traceparent;
			ApiKind = apiKind;
			RouteKind = routeKind;
			Message = innerException?.Message ??
						GetErrorKindErrorMessage(errorKind, HttpCode, apiKind, routeKind, null, ServiceErrorMessage);
		}

		/// <summary>
		/// Stores the caller's text unchanged as Message; no detail is appended.
		/// </summary>
		public ServiceException(ServiceErrorKind errorKind, string message) : base(message)
		{
			ErrorKind = errorKind;
			Message = message;
		}

		/// <summary>
		/// Chains to the first constructor with only the kind and inner exception, so Traceparent,
		/// ApiKind and RouteKind stay null; it adds only the cancellation flag.
		/// </summary>
		public ServiceException(ServiceErrorKind errorKind, bool isTaskCanceled, Exception innerException = null) :
			this(errorKind, innerException)
		{
			IsTaskCanceled = isTaskCanceled;
		}

		/// <summary>
		/// Non-null content selects the service-error phrase: content "{}" with apiKind "x" gives
		/// "Service error, ApiKind=x". Null content gives "Service unavailable". The raw content is
		/// kept in JsonContent but is not written into the text.
		/// </summary>
		public ServiceException(Exception innerException, string jsonContent,
			string traceparent = null, string apiKind = null, string routeKind = null) : base(
			GetErrorKindErrorMessage(ServiceErrorKind.NoService, null, apiKind, routeKind, jsonContent,
				null), innerException)
		{
			JsonContent = jsonContent;
			Traceparent = traceparent;
			ApiKind = apiKind;
			RouteKind = routeKind;
			Message = GetErrorKindErrorMessage(ServiceErrorKind.NoService, null, apiKind, routeKind,
				jsonContent, null);
		}

		/// <summary>
		/// Stores the code and optional meta message while the kind stays NoService. With code 404
		/// and no labels, Message is "Service unavailable" and ToString gives "Service error,
		/// HttpCode=404, Message=Service unavailable".
		/// </summary>
		public ServiceException(Exception innerException, int httpCode, string metaMessage = null,
			string traceparent = null, string apiKind = null, string routeKind = null) : base(
			GetErrorKindErrorMessage(ServiceErrorKind.NoService, httpCode, apiKind, routeKind, null,
				null), innerException)
		{
			HttpCode = httpCode;
			MetaMessage = metaMessage;
			Traceparent = traceparent;
			ApiKind = apiKind;
			RouteKind = routeKind;
			Message = GetErrorKindErrorMessage(ServiceErrorKind.NoService, null, apiKind,
				routeKind, null, null);
		}

		/// <summary>
		/// Same as the previous constructor but without an inner exception.
		/// </summary>
		public ServiceException(int httpCode, string metaMessage = null,
			string traceparent = null, string apiKind = null, string routeKind = null) : base(
			GetErrorKindErrorMessage(ServiceErrorKind.NoService, httpCode, apiKind,
				routeKind, null, null))
		{
			HttpCode = httpCode;
			MetaMessage = metaMessage;
			Traceparent = traceparent;
			ApiKind = apiKind;
			RouteKind = routeKind;
			Message = GetErrorKindErrorMessage(ServiceErrorKind.NoService, null, apiKind,
				routeKind, null, null);
		}

		/// <summary>
		/// Null unless a code-taking constructor set it. The Is checks below use lifted
		/// comparisons, which are false against null, so all of them report false then.
		/// </summary>
		public int? HttpCode { get; }

		public string JsonContent { get; }

		public bool IsUnchanged => HttpCode == 304;

		public bool IsBadRequest => HttpCode == 400;

		public bool IsUnauthorized => HttpCode == 401;

		public bool IsForbidden => HttpCode == 403;

		public bool IsUnavailable => HttpCode == 503;

		public bool IsLogout => ErrorKind == ServiceErrorKind.Logout;

		/// <summary>
		/// Only the constructor with the isTaskCanceled parameter sets this; it is false otherwise.
		/// </summary>
		public bool IsTaskCanceled { get; }

		public string Traceparent { get; }

		public string MetaMessage { get; }

		public string ApiKind { get; }

		public string RouteKind { get; }

		/// <summary>
		/// A get-only override assigned by each constructor, so what Message returns may differ
		/// from the text passed to the base constructor.
		/// </summary>
		public override string Message { get; }

		/// <summary>
		/// Rebuilds a phrase from the stored kind, code and content, then appends Message as the
		/// Message= detail.
		/// </summary>
		public override string ToString()
		{
			return GetErrorKindErrorMessage(
				ErrorKind, HttpCode, ApiKind, RouteKind, JsonContent, Message);
		}

		/// <summary>
		/// jsonContent only affects which phrase is chosen; it is never written into the result.
		/// </summary>
		private static string GetErrorKindErrorMessage(ServiceErrorKind errorKind, int? httpCode,
			string apiKind, string routeKind, string jsonContent, string exceptionMessage)
		{
			string message;
			switch (errorKind)
			{
				case ServiceErrorKind.NoNetwork:
					message = NoNetworkMessage;
					break;
				case ServiceErrorKind.NoService:
					if (httpCode.HasValue || jsonContent != null)
					{
						message = ServiceErrorMessage;
					}
					else
					{
						message = NoServiceMessage;
					}
					break;
				default:
					message = NoServiceMessage;
					break;
			}

			return FormatErrorMessage(httpCode, apiKind, routeKind, exceptionMessage, message);
		}

		/// <summary>
		/// Appends each detail as ", Name=value" only when present and not blank, in the fixed
		/// order code, API, route, message. For example, "Service error", 404, "x", " " and
		/// "timeout" give "Service error, HttpCode=404, ApiKind=x, Message=timeout".
		/// </summary>
		private static string FormatErrorMessage(int? httpCode, string apiKind, string routeKind,
			string exceptionMessage, string message)
		{
			StringBuilder sb = new StringBuilder().Append(message);
			if (httpCode.HasValue)
			{
				sb.AppendFormat(", HttpCode={0}", httpCode.Value);
			}

			if (!string.IsNullOrWhiteSpace(apiKind))
			{
				sb.AppendFormat(", ApiKind={0}", apiKind);
			}

			if (!string.IsNullOrWhiteSpace(routeKind))
			{
				sb.AppendFormat(", RouteKind={0}", routeKind);
			}

			if (!string.IsNullOrWhiteSpace(exceptionMessage))
			{
				sb.AppendFormat(", Message={0}", exceptionMessage);
			}

			return sb.ToString();
		}
	}
}

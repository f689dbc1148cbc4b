using System;
using System.Net;

namespace Veltalix.Mobile.ApiClient
{
    /// <summary>
    /// An API answered with a failed status; Content is its body.
    /// </summary>
    public class ApiFailureException : Exception
    {
        public ApiFailureException(string content, string message, HttpStatusCode statusCode) : base(message)
        {
            Content = content;
            StatusCode = statusCode;
        }

        public string Content { get; }

        public HttpStatusCode StatusCode { get; }
    }
}

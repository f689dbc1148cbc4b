using System;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Response
{
    /// <summary>
    /// One error of a service call. For an HTTP failure, ErrorReason is the reply's reason phrase, such as
    /// "Bad Request".
    /// </summary>
    public class AppError
    {
        public string Name { get; set; }

        public string Detail { get; set; }

        public string ErrorReason { get; set; }

        public static AppError FromException(Exception ex) => new AppError
        {
            Name = ex.GetType().Name,
            Detail = ex.Message
        };

        /// <summary>
        /// Written in full because, inside the DTO namespaces, HttpResponseMessage names the namespace of the reply
        /// envelope.
        /// </summary>
        public static AppError FromHttpResponse(System.Net.Http.HttpResponseMessage response) => new AppError
        {
            Name = $"HTTP {(int)response.StatusCode} {response.StatusCode}",
            Detail = response.RequestMessage?.RequestUri?.ToString(),
            ErrorReason = response.ReasonPhrase
        };

        public override string ToString() => $"{Name}: {Detail}";
    }
}

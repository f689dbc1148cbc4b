/*
 * Classifies exceptions for the app. The methods check whether a wrapped API failure was a 400
 * response, pick which error screen an exception maps to, and render an exception chain level by
 * level as text.
 */
using System;
using System.Net;
using System.Security.Authentication;
using System.Text;
using Veltalix.Mobile.ApiClient;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Exceptions;
using Veltalix.Mobile.TalviDor.Models.Exceptions.Cards;

namespace Veltalix.Mobile.TalviDor.Services.Extensions
{
    public static class ExceptionExtensions
    {
        public static bool IsBadRequest(this Exception ex)
        {
            if (ex is null)
            {
                throw new ArgumentNullException(nameof(ex));
            }

            // Only the direct inner exception is checked, so an ApiFailureException thrown without
            // a wrapper returns false.
            return ex.InnerException is ApiFailureException apiFailureException
                && apiFailureException.StatusCode == HttpStatusCode.BadRequest;
        }
        
        public static ScreenName GetErrorType(this Exception ex)
        {
            if (ex is null)
            {
                throw new ArgumentNullException(nameof(ex));
            }

            // Cases are tested top to bottom, so order decides the screen. A DataLoadException
            // wrapping a NetworkException gives NetworkError, and one wrapping an
            // AuthorizationExpiredException gives ErrorSessionExpired; any other DataLoadException
            // reaches ServiceError.
            switch (ex)
            {
                case DataLoadException dataLoad when dataLoad.InnerException is NetworkException:
                case NetworkException _:
                    return ScreenName.NetworkError;

                case LoadCardsException _:
                    return ScreenName.LowNetwork;

                case DataLoadException dataLoad when dataLoad.InnerException is AuthorizationExpiredException:
                case AuthorizationExpiredException _:
                    return ScreenName.ErrorSessionExpired;

                case DataLoadException _:
                case ApiFailureException _:
                    return ScreenName.ServiceError;

                case AuthenticationException _:
                    return ScreenName.LoginError;

                // A GeneralPaymentException with any other message falls through to UnknownError.
                case GeneralPaymentException generalPaymentException when generalPaymentException.ErrorMessage == GeneralPaymentErrorMessage.MaxNumberOfDigitalizations:
                    return ScreenName.MaxNrOfDigitalizationsError;
            }

            return ScreenName.UnknownError;
        }

        public static string ToFullBlownString(this Exception e, int level = int.MaxValue)
        {
            var sb = new StringBuilder();
            var ex = e;

            // Walks the InnerException chain and stops after level entries. For example, level 2
            // prints the outer exception and its first inner one, while 0 or less returns an empty
            // string.
            for (var index = 1; ex != null && index <= level; ex = ex.InnerException, index++)
            {
                // Every line is prefixed with its depth, so entries from different levels stay
                // distinguishable in the joined text.
                sb.AppendLine(string.Format("{0}-> Level: {1}", index, index));
                sb.AppendLine(string.Format("{0}-> Message: {1}", index, ex.Message));
                sb.AppendLine(string.Format("{0}-> Source: {1}", index, ex.Source));
                sb.AppendLine(string.Format("{0}-> Target Site: {1}", index, ex.TargetSite));
                sb.AppendLine(string.Format("{0}-> Stack Trace: {1}", index, ex.StackTrace));
            }

            return sb.ToString();
        }
    }
}

/*
 * Defines an exception for a task canceled by the user, with three constructors that pass any
 * message and inner exception on to Exception.
 */
using System;

namespace Veltalix.Mobile.TalviDor.Models.Exceptions
{
    [Serializable]
    public class TaskCanceledByUserException : Exception
    {
        public TaskCanceledByUserException() { }
        public TaskCanceledByUserException(string message) : base(message) { }
        public TaskCanceledByUserException(string message, Exception innerException) : base(message, innerException) { }

    }
}

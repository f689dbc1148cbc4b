using System.Collections.Generic;
using System.Linq;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Response
{
    /// <summary>
    /// The outcome of a service call: its data, or the errors that kept it from being obtained.
    /// </summary>
    public class ResponseContainer<T>
    {
        public T Data { get; set; }

        public List<AppError> Errors { get; set; } = new List<AppError>();

        public bool HasError => Errors.Any();
    }
}

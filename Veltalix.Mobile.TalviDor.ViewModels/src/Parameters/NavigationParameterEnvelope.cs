/*
 * Wraps a navigation parameter together with its runtime type, read through GetType, so receivers
 * can check the type; a null parameter leaves the type null.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Parameters
{
    using System;

    public class NavigationParameterEnvelope
    {
        public object ActualParameter { get; set; }

        public Type ActualParamType { get; set; }

        public NavigationParameterEnvelope(object data)
        {
            ActualParameter = data;
            ActualParamType = data?.GetType();
        }

        /// <summary>
        /// Leaves both properties null so that callers can fill them through the setters
        /// afterwards.
        /// </summary>
        public NavigationParameterEnvelope()
        {

        }
    }
}

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Base
{
    public abstract partial class ActivityBase<T>
    {
        /// <summary>
        /// Hands the view model the parameter that the navigation service put in the intent: the
        /// "navigationParameter" extra, a NavigationParameterEnvelope in JSON whose parameter is read back as its
        /// recorded type. An intent without it leaves the view model as it is.
        /// </summary>
        protected virtual void GetNavigationParameters()
        {
            var json = Intent?.GetStringExtra("navigationParameter");
            if (string.IsNullOrEmpty(json))
            {
                return;
            }

            var envelope = JsonConvert.DeserializeObject<NavigationParameterEnvelope>(json);
            var parameter = envelope.ActualParameter is JToken token && envelope.ActualParamType != null
                ? token.ToObject(envelope.ActualParamType)
                : envelope.ActualParameter;
            ViewModel.SetNavigationData(parameter);
        }
    }
}

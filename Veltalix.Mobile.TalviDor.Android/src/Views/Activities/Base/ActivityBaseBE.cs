using System;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Base
{
    /// <summary>
    /// Base of the Belgian partner screens: they bind in a protected Bind, run once the view model has loaded,
    /// and their back button goes back like the back key.
    /// </summary>
    public abstract class ActivityBaseBE<T> : ActivityBase<T> where T : ViewModelBase
    {
        protected new virtual void Bind()
        {
        }

        protected override void OnViewModelLoaded(object sender, EventArgs args)
        {
            base.OnViewModelLoaded(sender, args);
            Bind();
        }

        protected void OnBack(object sender, EventArgs e) => OnBackPressed();
    }
}

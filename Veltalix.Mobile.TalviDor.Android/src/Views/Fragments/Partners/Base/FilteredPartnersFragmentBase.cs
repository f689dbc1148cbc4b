/*
 * Base class for partner fragments over any ViewModelBase. Every instance starts with a new
 * FilterOutletsParameter in Filter. When OnBackPressed is called, it finishes the hosting
 * activity.
 */
using Android.Views;
using Android.App;
using Android.OS;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Android.Content;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Partners.Base
{
    public abstract partial class FilteredPartnersFragmentBase<TViewModel> : FragmentBase<TViewModel>, IBackButtonListener
        where TViewModel : ViewModelBase
    {
        public FilteredPartnersFragmentBase()
        {
            Filter = new FilterOutletsParameter();
        }

        #region Properties

        /// <summary>
        /// Never null after construction unless a caller assigns null through the public setter.
        /// </summary>
        public FilterOutletsParameter Filter { get; set; }

        #endregion

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public void OnBackPressed()
        {
            Activity.Finish();
        }
        #endregion

    }
}

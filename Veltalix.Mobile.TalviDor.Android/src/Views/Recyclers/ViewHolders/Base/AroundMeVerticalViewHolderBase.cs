using System;
using Android.Views;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base
{
    /// <summary>
    /// Clickable row of the vertical "around me" partner list; a tap reports the row's adapter
    /// position to the given action.
    /// </summary>
    public abstract class AroundMeVerticalViewHolderBase : ItemViewModelViewHolderBase<AroundMeItemViewModel>
    {
        #region Ctor

        protected AroundMeVerticalViewHolderBase(View itemView, Action<int> onClickAction) : base(itemView, true, onClickAction)
        {
        }

        #endregion
    }
}

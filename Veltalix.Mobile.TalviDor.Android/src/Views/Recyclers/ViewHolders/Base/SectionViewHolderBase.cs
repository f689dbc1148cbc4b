using Android.Views;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base
{
    /// <summary>
    /// Section title row of a sectioned list, bound to its section view model. It is not
    /// clickable itself.
    /// </summary>
    public abstract class SectionViewHolderBase<T> : ItemViewModelViewHolderBase<T>
    {
        #region Ctor

        protected SectionViewHolderBase(View itemView) : base(itemView, false)
        {
        }

        #endregion
    }
}

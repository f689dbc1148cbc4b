using Android.Views;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base
{
    /// <summary>
    /// Header or footer row: it is given no item view model and binds its own content.
    /// </summary>
    public abstract class SupplementaryViewHolderBase : ViewHolderBase
    {
        #region Ctor

        protected SupplementaryViewHolderBase(View itemView) : base(itemView)
        {
        }

        #endregion

        #region Binding

        public abstract void BindData();

        #endregion
    }
}

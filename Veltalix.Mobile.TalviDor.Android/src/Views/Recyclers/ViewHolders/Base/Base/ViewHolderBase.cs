using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base
{
    /// <summary>
    /// Holder of a row that is never bound to a view model. Its controls are looked up once, when
    /// the row is created.
    /// </summary>
    public abstract class ViewHolderBase : RecyclerView.ViewHolder
    {
        #region Ctor

        /// <summary>
        /// FindControls runs from here, so it runs before the body of a derived constructor: fields
        /// a derived constructor assigns are still unset while it runs.
        /// </summary>
        protected ViewHolderBase(View itemView) : base(itemView)
        {
            FindControls(itemView);
        }

        #endregion

        #region Controls

        protected virtual void FindControls(View view)
        {
        }

        #endregion
    }
}

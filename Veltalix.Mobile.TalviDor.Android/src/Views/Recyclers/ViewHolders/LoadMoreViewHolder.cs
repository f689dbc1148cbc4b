/*
 * Holds the loader row that the paginated adapter shows after its list. It only finds its progress
 * bar and is never bound with data.
 */
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders.Base.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ViewHolders
{
    public class LoadMoreViewHolder : ViewHolderBase
    {
        public ProgressBar ProgressBar { get; private set; }

        public LoadMoreViewHolder(View itemView) : base(itemView)
        {
        }

        protected override void FindControls(View view)
        {
            ProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar1);
        }
    }
}

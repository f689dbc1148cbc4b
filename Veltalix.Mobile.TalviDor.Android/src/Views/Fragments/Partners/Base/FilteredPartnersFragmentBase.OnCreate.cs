using Android.OS;

using AndroidX.Fragment.App;

using Veltalix.Mobile.Framework.Android.Core;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Partners.Base
{
	/// <summary>
	/// Implement the drawer for filtered offers
	/// </summary>
	public partial class FilteredPartnersFragmentBase<TViewModel>
	{
		/// <summary>
		/// Initialize Fragment
		/// </summary>
		public override void OnCreate(Bundle savedInstanceState)
		{
			// Sets RetainInstance to false after the base setup, so a derived class that wants a
			// retained instance must set it again after calling this.
			base.OnCreate(savedInstanceState);
			RetainInstance = false;
		}
	}
}

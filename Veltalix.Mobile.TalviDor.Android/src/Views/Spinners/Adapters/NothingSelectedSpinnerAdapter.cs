using Android.Content;
using Android.Views;
using Android.Widget;

namespace Veltalix.Mobile.TalviDor.Android.Views.Spinners.Adapters
{
    /// <summary>
    /// Wraps a spinner adapter to put a "nothing selected" row at position 0, shown with the given
    /// layout, so the spinner starts with no real item chosen. The wrapped items follow shifted by
    /// one: wrapped item 0 is at position 1. The placeholder cannot be picked from the drop-down.
    /// </summary>
    public class NothingSelectedSpinnerAdapter : BaseAdapter, ISpinnerAdapter
    {
        #region Fields

        private const int EXTRA = 1;

        private readonly ISpinnerAdapter _adapter;

        private readonly int _nothingSelectedLayout;

        private readonly Context _context;

        #endregion

        #region Ctor

        public NothingSelectedSpinnerAdapter(ISpinnerAdapter spinnerAdapter, int nothingSelectedLayout, Context context)
        {
            _adapter = spinnerAdapter;
            _nothingSelectedLayout = nothingSelectedLayout;
            _context = context;
        }

        #endregion

        #region BaseAdapter

        /// <summary>
        /// An empty wrapped adapter gives no rows at all, not even the placeholder.
        /// </summary>
        public override int Count
        {
            get
            {
                var count = _adapter.Count;
                return count == 0 ? 0 : count + EXTRA;
            }
        }

        public override Java.Lang.Object GetItem(int position)
            => position == 0 ? null : _adapter.GetItem(position - EXTRA);

        /// <summary>
        /// The placeholder's id is -1.
        /// </summary>
        public override long GetItemId(int position)
            => position >= EXTRA ? _adapter.GetItemId(position - EXTRA) : position - EXTRA;

        /// <summary>
        /// The view of the selected row shown in the spinner itself. Views are not reused, since
        /// the placeholder and the items use different layouts.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position == 0)
            {
                return LayoutInflater.From(_context).Inflate(_nothingSelectedLayout, parent, false);
            }

            return _adapter.GetView(position - EXTRA, null, parent);
        }

        /// <summary>
        /// In the drop-down the placeholder is an empty view, so only the real items are listed.
        /// </summary>
        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            if (position == 0)
            {
                return new View(_context);
            }

            return _adapter.GetDropDownView(position - EXTRA, null, parent);
        }

        public override bool IsEnabled(int position) => position != 0;

        #endregion
    }
}

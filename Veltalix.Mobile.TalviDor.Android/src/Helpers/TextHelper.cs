using Android.Text;
using Android.Widget;

namespace Veltalix.Mobile.TalviDor.Android.Helpers
{
    public static class TextHelper
    {
        /// <summary>
        /// Shows HTML text (tags, breaks, entities) as formatted text.
        /// </summary>
        public static void SetHtmlString(this TextView textView, string html)
        {
            if (textView != null)
            {
                textView.TextFormatted = Html.FromHtml(html ?? string.Empty, FromHtmlOptions.ModeLegacy);
            }
        }
    }
}

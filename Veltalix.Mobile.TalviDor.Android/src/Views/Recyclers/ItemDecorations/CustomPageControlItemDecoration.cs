/*
 * Draws a three-dot page indicator into a supplied LinearLayout. SetPagerCurrentIndex maps any
 * page index onto the first, middle or last dot and rebuilds the dots only when that choice
 * changes. The selected dot is drawn white and four times as wide as the others.
 */
using System;
using Android.Content;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Android.Helpers;

namespace Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ItemDecorations
{
    public class CustomPageControlItemDecoration : RecyclerView.ItemDecoration
    {
        private const int _dotsCount = 3;

        private readonly Context _context;
        private readonly LinearLayout _dotsContainerLinearLayout;

        private readonly Color _unselectedColor;
        private readonly Color _selectedColor;

        /// <summary>
        /// -1 matches no dot, so the first SetPagerCurrentIndex call always draws.
        /// </summary>
        private int _currentPage = -1;

        public CustomPageControlItemDecoration(Context context, LinearLayout dotsContainerLinearLayout)
        {
            _context = context;
            _dotsContainerLinearLayout = dotsContainerLinearLayout;

            _unselectedColor = ResourcesHelper.GetColorFromResources(context, Resource.Color.primary_dark);
            _selectedColor = ResourcesHelper.GetColorFromResources(context, Resource.Color.white);
        }

        public void SetPagerCurrentIndex(int index, int actualPageCount)
        {
            // Example with actualPageCount 5: index 0 gives dot 0, index 4 gives dot 2 and indices
            // 1 to 3 give dot 1; with a single page, index 0 stays on dot 0.
            var current = 0;
            if(index > 0)
            {
                if(index == actualPageCount - 1)
                {
                    current = 2;
                }
                else if(index >= 1)
                {
                    current = 1;
                }
            }
            if (current == _currentPage)
            {
                return;
            }

            _currentPage = current;

            UpdateDots();
        }

        private void UpdateDots()
        {
            _dotsContainerLinearLayout.RemoveAllViews();

            // GetDimension returns pixels as a float; rounding is half-to-even, so 12.5 becomes
            // 12.
            var dotSmallSize = (int)System.Math.Round(_context.Resources.GetDimension(Resource.Dimension.default_medium_padding), MidpointRounding.ToEven);

            for (int i = 0; i < _dotsCount; i++)
            {
                if (i == _currentPage)
                {
                    // The selected dot is four units wide and one unit tall, for example 48 by 12
                    // pixels for a 12-pixel unit.
                    _dotsContainerLinearLayout.AddView(CreateDot(dotSmallSize * 4, dotSmallSize, _selectedColor));
                }
                else
                {
                    _dotsContainerLinearLayout.AddView(CreateDot(dotSmallSize, dotSmallSize, _unselectedColor));
                }
            }
        }

        private FrameLayout CreateDot(int dotWidth, int dotHeight, Color color)
        {
            var layoutParams = new LinearLayout.LayoutParams(dotWidth, dotHeight);

            // Both side margins come from the dot height run through UIHelper.PxToDp.
            layoutParams.LeftMargin = layoutParams.RightMargin = UIHelper.PxToDp(dotHeight);

            var frameLayout = new FrameLayout(_context);
            frameLayout.LayoutParameters = layoutParams;

            frameLayout.Background = new SeparatorStepperDrawable(color, 0);

            return frameLayout;
        }
    }
}

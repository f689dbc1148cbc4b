/*
 * Draws a stepper separator: _pointsCount circles packed against the right edge, each as wide as
 * the bounds are tall and spaced a third of the height apart. A bar with round ends then fills the
 * space to their left.
 */
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Veltalix.Mobile.TalviDor.Android.Views.UserControls
{
    public class SeparatorStepperDrawable : Drawable
    {
        private readonly Paint _paint = new Paint(PaintFlags.AntiAlias);
        private readonly int _pointsCount;
        
        public SeparatorStepperDrawable(Color color, int pointsCount)
        {
            _paint.Color = color;
            _pointsCount = pointsCount;
        }

        public override int Opacity => (int)Format.Transparent;
    
        public override void Draw(Canvas canvas)
        {
            var width = Bounds.Width();
            var height = Bounds.Height();
            var triangleTop = 0;
            var triangleOffSet = height / 3;
            var radius = height / 2;

            for (var i = 1; i <= _pointsCount; i++)
            {
                // With width 300, height 30 and two points, the gap is 10. The first circle spans
                // 270–300 and the second 230–260, so the bar ends at 220.
                var bottomOffset = triangleOffSet * (i - 1);
                var rightBound = width - (height * (i - 1)) - bottomOffset;
                triangleTop = width - (height * i) - bottomOffset;
                canvas.DrawOval(new RectF(triangleTop, Bounds.Top, rightBound, Bounds.Bottom), _paint);
            }

            triangleTop -= triangleOffSet;
            // When the circles reach or pass the left edge, or there are none, the bar spans the
            // full width instead.
            triangleTop = triangleTop <= 0 ? width : triangleTop;
            canvas.DrawRoundRect(new RectF(0, 0, triangleTop, height), radius, radius, _paint);
        }

        public override void SetAlpha(int alpha)
        {
            _paint.Alpha = alpha;
        }

        public override void SetColorFilter(ColorFilter colorFilter)
        {
            _paint.SetColorFilter(colorFilter);
        }
    }
}

/*
 * Draws one rectangular table as a custom view. It is filled in the given color when the table has
 * bills, and otherwise drawn as an 18-pixel anti-aliased outline. The ShapeDrawable is used only
 * to hold the bounds.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;

namespace ZenvaTix.Stoliki
{
    /// <summary>
    /// Implementacja rysowania stolika - prostokąt
    /// </summary>
    public class MyRectangle : View
    {
        private readonly ShapeDrawable _shape;
        private readonly Paint _paint;
        private readonly bool _czyMaRachunki;

        public MyRectangle(Context context, Color color, int X, int Y, int sizeX, int sizeY, bool CzyMaRachunki) : base(context)
        {
            _czyMaRachunki = CzyMaRachunki;
            _paint = new Paint();
            _paint.Color = color;
            _paint.AntiAlias = true;
            _shape = new ShapeDrawable(new RectShape())
            {
            };
            // For X = 20, Y = 30, sizeX = 100 and sizeY = 60, the rectangle spans 20 to 120
            // horizontally and 30 to 90 vertically.
            _shape.SetBounds(X, Y, X + sizeX, Y + sizeY);
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (_czyMaRachunki)
            {
                _paint.SetStyle(Paint.Style.Fill);
                canvas.DrawRect(_shape.Bounds, _paint);
            }
            else
            {
                _paint.SetStyle(Paint.Style.Stroke);
                _paint.StrokeWidth = 18f;
                canvas.DrawRect(_shape.Bounds, _paint);
            }
        }
    }
}

/*
 * Draws one oval table as a custom view. The oval fills the rectangle from (X, Y) to (X + sizeX, Y
 * + sizeY) in the view's own coordinates. It is filled in the given color when the table has
 * bills, and drawn as a 10-pixel outline otherwise.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

namespace ZenvaTix.Stoliki
{
    /// <summary>
    /// Implementacja rysowania stolika - owal
    /// </summary>
    public class MyOvalShape : View
    {
        private readonly ShapeDrawable _shape;
        private readonly Paint _paint;
        private readonly bool _czyMaRachunki;

        public MyOvalShape(Context context, Color color, int X, int Y, int sizeX, int sizeY, bool CzyMaRachunki) : base(context)
        {
            _czyMaRachunki = CzyMaRachunki;
            _paint = new Paint();
            _paint.Color = color;
            _paint.StrokeWidth = 10;
            _shape = new ShapeDrawable(new OvalShape())
            {
            };
            _shape.SetBounds(X, Y, X + sizeX, Y + sizeY);
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (_czyMaRachunki)
            {
                _paint.SetStyle(Paint.Style.Fill);
                // Copies _paint's color, width and style into the drawable's own paint, because
                // ShapeDrawable draws with that paint and not with _paint.
                _shape.Paint.Set(_paint);
                _shape.Draw(canvas);
            }
            else
            {
                _paint.SetStyle(Paint.Style.Stroke);
                _shape.Paint.Set(_paint);
                _shape.Draw(canvas);
            }
        }
    }
}

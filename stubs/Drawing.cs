// Stand-in for SMath Studio's drawing types: SMath is the host of the plug-in and cannot be had here,
// so this holds only the members MemoPlugin calls, drawing on a System.Drawing.Graphics.
using System.Drawing;

namespace SMath.Drawing
{
    public interface IGraphics
    {
        void DrawRectangle(ColorPen pen, float x, float y, float width, float height);

        void FillRectangle(ColorBrush brush, float x, float y, float width, float height);

        T Unwrap<T>();
    }

    /// <summary>
    /// IGraphics on a System.Drawing.Graphics, as the host hands it to OnPaint.
    /// </summary>
    public class GdiGraphics : IGraphics
    {
        private readonly System.Drawing.Graphics _graphics;

        public GdiGraphics(System.Drawing.Graphics graphics)
        {
            _graphics = graphics;
        }

        public void DrawRectangle(ColorPen pen, float x, float y, float width, float height)
        {
            using (var p = new Pen(pen.Color))
            {
                _graphics.DrawRectangle(p, x, y, width, height);
            }
        }

        public void FillRectangle(ColorBrush brush, float x, float y, float width, float height)
        {
            using (var b = new SolidBrush(brush.Color))
            {
                _graphics.FillRectangle(b, x, y, width, height);
            }
        }

        public T Unwrap<T>()
        {
            return (T)(object)_graphics;
        }
    }

    public class ColorPen
    {
        public ColorPen(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }

    public class ColorBrush
    {
        public ColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }
}

namespace SMath.Drawing.Graphics
{
    public static class Specifics
    {
        /// <summary>
        /// Gives the image in the form a menu button shows.
        /// </summary>
        public static Image BitmapFromNativeImage<T>(T image) where T : Image
        {
            return image;
        }
    }
}

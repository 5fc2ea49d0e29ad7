// Stand-in for SMath Studio's region types: SMath is the host of the plug-in and cannot be had here,
// so this holds only the members MemoPlugin calls.
using System;
using System.Drawing;
using System.Windows.Forms;
using SMath.Drawing;
using SMath.Manager;

namespace SMath.Controls
{
    /// <summary>
    /// Marks the properties that a region writes to and reads from the worksheet file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XmlSerializable : Attribute
    {
    }

    public abstract class RegionBase
    {
        /// <summary>
        /// Raised by Invalidate(): the host repaints the region.
        /// </summary>
        public event EventHandler Invalidated;

        public virtual Size Size { get; set; }

        [XmlSerializable]
        public Color BackColor { get; set; }

        /// <summary>
        /// Set by the host.
        /// </summary>
        public bool Focused { get; set; }

        public void Invalidate()
        {
            var handler = Invalidated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public abstract RegionBase Clone();

        public virtual void FromXml(StorageReader storage, FileParsingContext parsingContext)
        {
        }

        public virtual void ToXml(StorageWriter storage, FileParsingContext parsingContext)
        {
        }

        public virtual void OnMouseDown(MouseEventOptions e)
        {
        }

        public virtual void OnMouseMove(MouseEventOptions e)
        {
        }

        public virtual void OnMouseUp(MouseEventOptions e)
        {
        }

        public virtual void OnPaint(PaintEventOptions e)
        {
        }
    }

    /// <summary>
    /// A mouse event in the region's own coordinates.
    /// </summary>
    public class MouseEventOptions
    {
        public MouseEventOptions(MouseButtons button, PointF location)
        {
            Button = button;
            Location = location;
        }

        public MouseButtons Button { get; private set; }

        public PointF Location { get; private set; }

        public float X
        {
            get { return Location.X; }
        }

        public float Y
        {
            get { return Location.Y; }
        }
    }

    public class PaintEventOptions
    {
        public PaintEventOptions(IGraphics graphics, RectangleF clipRectangle)
        {
            Graphics = graphics;
            ClipRectangle = clipRectangle;
        }

        public IGraphics Graphics { get; private set; }

        public RectangleF ClipRectangle { get; private set; }
    }
}

// Stand-in for SMath Studio's text region: SMath is the host of the plug-in and cannot be had here,
// so this holds only the members MemoPlugin calls. It shows its text; it has no caret and no editing.
using System;
using System.Drawing;
using SMath.Controls;
using SMath.Drawing;
using SMath.Manager;

namespace Regions.FastColoredTextBoxNS
{
    public abstract class FastColoredTextBox : RegionBase
    {
        private static readonly Font TextFont = new Font(FontFamily.GenericMonospace, 10);

        private string[] _lines = { string.Empty };

        private float _leftIndent;

        protected FastColoredTextBox(SessionProfile sessionProfile)
        {
            BackColor = Color.White;
        }

        protected FastColoredTextBox(FastColoredTextBox region) : this((SessionProfile)null)
        {
            Text = region.Text;
            ShowLineNumbers = region.ShowLineNumbers;
        }

        [XmlSerializable]
        public string Text
        {
            get { return string.Join(Environment.NewLine, _lines); }
            set
            {
                _lines = (value ?? string.Empty).Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
                NeedRecalc = true;
            }
        }

        [XmlSerializable]
        public bool ShowLineNumbers { get; set; }

        /// <summary>
        /// Set when the layout (the line numbers' margin) is to be worked out again by Recalc().
        /// </summary>
        public bool NeedRecalc { get; set; }

        public void Recalc()
        {
            if (NeedRecalc)
            {
                _leftIndent = ShowLineNumbers ? (_lines.Length.ToString().Length + 1) * TextFont.Size : 0;
                NeedRecalc = false;
            }
        }

        /// <summary>
        /// Moves to the start of the text, which is where this stand-in always shows it from.
        /// </summary>
        public void GoHome()
        {
        }

        /// <summary>
        /// Lays the text out again after its size or settings changed.
        /// </summary>
        public void Resize()
        {
            NeedRecalc = true;
            Recalc();
            Invalidate();
        }

        public override void OnPaint(PaintEventOptions e)
        {
            Recalc();
            var rect = e.ClipRectangle;
            e.Graphics.FillRectangle(new ColorBrush(BackColor), rect.X, rect.Y, rect.Width, rect.Height);
            var g = e.Graphics.Unwrap<System.Drawing.Graphics>();
            var lineHeight = TextFont.GetHeight(g);
            for (var i = 0; i < _lines.Length; i++)
            {
                var y = rect.Y + 2 + i * lineHeight;
                if (ShowLineNumbers)
                {
                    g.DrawString((i + 1).ToString(), TextFont, Brushes.Gray, rect.X + 2, y);
                }

                g.DrawString(_lines[i], TextFont, Brushes.Black, rect.X + 2 + _leftIndent, y);
            }
        }
    }
}

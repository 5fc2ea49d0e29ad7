/*
 * Implements a resizable text memo region and the plugin entry that registers it. MemoRegion
 * extends a colored text box: a left-button press on one of three small square holders starts a
 * resize, mouse moves grow or shrink Size, and releasing the button ends it, while OnPaint draws a
 * frame and the holders over the text. ToXml and FromXml use reflection to write and read each
 * public property marked XmlSerializable as nested elements. FromXml falls back to FromXmlVer1 for
 * an older attribute-based layout. PluginRegion supplies the tag name, region type, creation and
 * the insert and context menus that toggle border, line numbers and back color.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.IO;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using Regions;
using SMath.Controls;
using SMath.Drawing;
using SMath.Manager;

namespace MemoPlugin
{
	public class MemoRegion : Regions.FastColoredTextBoxNS.FastColoredTextBox
	{
        /// <summary>
        /// Which edges a drag moves; DoMouseDown chooses it from the index of the holder that was
        /// hit, and DoMouseMove reads it.
        /// </summary>
        private enum EnumResizeDirection
        {
            None,
            UpDown,
            LeftRight,
            Both
        }

        /// <summary>
        /// Side in pixels of each square resize holder, used both for drawing and for hit-testing.
        /// </summary>
        private const int HOLDER_SIZE = 6;

        /// <summary>
        /// Set from a press on a holder until the left button is released; DoMouseMove resizes only
        /// while it is true.
        /// </summary>
        private bool _resizeInitiated;

        private bool _showBorder;

        private EnumResizeDirection _resizeDirection;

        /// <summary>
        /// Mouse position at the previous event, so each move applies only the delta since then
        /// rather than since the press.
        /// </summary>
        private PointF _lastPoint;

        /// <summary>
        /// Clamps to a minimum of 100 by 25 before passing the size to the base, so mouse resizing
        /// and loaded values both obey it; for example, setting 50 by 300 yields 100 by 300.
        /// </summary>
        [XmlSerializable]
        public override Size Size
        {
            get { return base.Size; }
            set
            {
                var width = value.Width < 100 ? 100 : value.Width;
                var height = value.Height < 25 ? 25 : value.Height;
                base.Size = new Size(width, height);
            }
        }

        /// <summary>
        /// Governs the frame only while the region is unfocused, since a focused region always
        /// draws its frame and holders; setting it repaints.
        /// </summary>
        [XmlSerializable]
        public bool ShowBorder
        {
            get { return _showBorder; }
            set
            {
                _showBorder = value;
                Invalidate();
            }
        }

        public MemoRegion(SessionProfile sessionProfile) : base(sessionProfile)
		{         
            Initialize();
            Size = new Size(300, 200);
		}

        /// <summary>
        /// Used by Clone; copies back color, size and border flag in addition to whatever the base
        /// copy constructor copies.
        /// </summary>
        public MemoRegion(MemoRegion region) : base(region)
		{
            Initialize();
            this.BackColor = region.BackColor;
            Size = new Size(region.Size.Width, region.Size.Height);
            ShowBorder = region.ShowBorder;
		}

        /// <summary>
        /// Defaults shared by both constructors: border shown and no resize in progress.
        /// </summary>
        private void Initialize()
        {
            _showBorder = true;
            _resizeDirection = EnumResizeDirection.None;
        }

        // Calculate resize holders rectangle coordinate.
        private RectangleF[] CalculateHolders(RectangleF rect)
        {
            // Returns holders in a fixed order (bottom, right, bottom-right corner), which
            // DoMouseDown maps by index to UpDown, LeftRight and Both. Width and height are
            // reduced by one to match the frame. For a 300 by 200 rect at the origin, width 299
            // and height 199 place the bottom holder at (146.5, 194), the right one at (294, 96.5)
            // and the corner at (294, 194), each 6 by 6.
            var result = new RectangleF[3];
            var width = rect.Width - 1;
            var height = rect.Height - 1;
            var size = new Size(HOLDER_SIZE, HOLDER_SIZE);

            // Bottom holder.
            var x = rect.X + (width - HOLDER_SIZE) / 2;
            var y = rect.Y + height - HOLDER_SIZE + 1;
            result[0] = new RectangleF(new PointF(x, y), size);

            // Right holder.
            x = rect.X + width - HOLDER_SIZE + 1;
            y = rect.Y + (height - HOLDER_SIZE) / 2;
            result[1] = new RectangleF(new PointF(x, y), size);

            // Bottom right corner holder.
            x = rect.X + width - HOLDER_SIZE + 1;
            y = rect.Y + height - HOLDER_SIZE + 1;
            result[2] = new RectangleF(new PointF(x, y), size);

            return result;
        }

        private void DrawFrame(IGraphics g, RectangleF rect)
        {
            // Shrinking by one keeps the one-pixel outline's right and bottom edges inside rect;
            // rect is a struct copy, so the caller's value is unchanged.
            rect.Width--;
            rect.Height--;
            g.DrawRectangle(new ColorPen(Color.Black), rect.X, rect.Y, rect.Width, rect.Height);
        }

        private void DrawHolders(IGraphics g, RectangleF rect)
        {
            foreach (var holder in CalculateHolders(rect))
            {
                g.FillRectangle(new ColorBrush(Color.Black), holder.X, holder.Y, holder.Width, holder.Height);
            }
        }

        /// <summary>
        /// Performs logic for MouseDown event.
        /// </summary>
        /// <param name="e">MouseEventOptions.</param>
        private void DoMouseDown(MouseEventOptions e)
        {
            // Hit-tests against holders computed for a rectangle eight pixels smaller than Size in
            // each dimension; for a 300 by 200 region the corner holder spans (286, 186) to (292,
            // 192) in the event's coordinates.
            var rects = this.CalculateHolders(new RectangleF(0, 0, this.Size.Width - 8, this.Size.Height - 8));
            for (var i = 0; i < rects.Length; i++)
            {
                // If cursor on holder then start resize operation:
                // set resize mode and save current location.
                if (rects[i].Contains(e.X, e.Y))
                {
                    _resizeInitiated = true;
                    // The press point becomes the reference for the first move delta.
                    _lastPoint = e.Location;

                    if (i == 0)
                    {
                        _resizeDirection = EnumResizeDirection.UpDown;
                    }
                    else if (i == 1)
                    {
                        _resizeDirection = EnumResizeDirection.LeftRight;
                    }
                    else if (i == 2)
                    {
                        _resizeDirection = EnumResizeDirection.Both;
                    }

                    // End of logic.
                    break;
                }
            }
        }

        /// <summary>
        /// Performs logic for MouseMove event.
        /// </summary>
        /// <param name="e">MouseEventOptions.</param>
        private void DoMouseMove(MouseEventOptions e)
        {
            // If mouse left button down and resize initiated then resize control.
            if (e.Button == MouseButtons.Left && _resizeInitiated)
            {
                // Deltas are previous minus current, so they are subtracted from the size:
                // dragging right from X 290 to 300 gives dx of -10, and the width grows by 10. The
                // int cast truncates fractional coordinates toward zero.
                var dx = (int)(_lastPoint.X - e.X);
                var dy = (int)(_lastPoint.Y - e.Y);

                // Each assignment goes through the Size setter, so no drag can shrink the region
                // below 100 by 25.
                switch (_resizeDirection)
                {
                    case EnumResizeDirection.UpDown:
                        Size = new Size(Size.Width, Size.Height - dy);
                        break;
                    case EnumResizeDirection.LeftRight:
                        Size = new Size(Size.Width - dx, Size.Height);
                        break;
                    case EnumResizeDirection.Both:
                        Size = new Size(Size.Width - dx, Size.Height - dy);
                        break;
                }

                // Advancing the reference point keeps the next delta incremental.
                _lastPoint = e.Location;
            }
        }

        /// <summary>
        /// Performs logic for MouseUp event.
        /// </summary>
        /// <param name="e">MouseEventOptions.</param>
        private void DoMouseUp(MouseEventOptions e)
        {
            if (e.Button == MouseButtons.Left && _resizeInitiated)
            {
                // Clearing the flag makes later moves do nothing until a new holder press, and the
                // repaint shows the final size.
                _lastPoint = new PointF(-1, -1);
                _resizeInitiated = false;
                Invalidate();
            }
        }

        /// <summary>
        /// Performs logic for Paint event.
        /// </summary>
        /// <param name="g">Graphics context.</param>
		private void DoPaint(IGraphics g, RectangleF rect)
        {
            // If this regions is focused then draw border and resize holders.
            if (Focused)
            {
                this.DrawFrame(g, rect);
                this.DrawHolders(g, rect);
            }
            else
            {
                // If border need to show then draw border.
                if (_showBorder)
                {
                    this.DrawFrame(g, rect);
                }
            }
        }

        /// <summary>
        /// Gets string from byte array.
        /// </summary>
        /// <param name="bytes">Bytes array.</param>
        /// <returns>String.</returns>
        private static string GetString(byte[] bytes)
        {
            // Reinterprets the raw bytes as UTF-16 code units in the machine's byte order, two
            // bytes per char, with no text decoding; a 6-byte input gives a 3-char string.
            char[] chars = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        /// <summary>
        /// Deserializes property value from XmlReader.
        /// </summary>
        /// <param name="reader">XmlReader.</param>
        /// <param name="info">Property information.</param>
        /// <param name="result">Property value.</param>
        private void DeserializeProperty(XmlReader reader, PropertyInfo info, ref object result, ref string path)
        {
            // Uses the declared property type here, whereas SerializeProperty inspects the runtime
            // type of the value.
            var type = info.PropertyType;

            // A type counts as composite when it exposes readable and writable properties; for
            // classes only properties carrying at least one custom attribute count, while for
            // structs any such property does. Size therefore recurses into Width and Height, while
            // bool, which has none, is read as a single string.
            var nestedProperties = type.GetProperties()
                .Where(p => (!type.IsClass || p.GetCustomAttributes(false).Any())
                    && p.CanRead
                    && p.CanWrite
                )
                .ToList();

            // If we have nested properties then run recursion.
            if (nestedProperties.Any())
            {
                reader.MoveToElement();
                // An empty element such as <Size /> leaves result at the value passed in.
                if (reader.IsEmptyElement)
                {
                    return;
                }

                // Remembering this element's name lets the loop stop at its own closing tag rather
                // than at a child's.
                var endElementName = reader.Name;

                while (reader.Read())
                {
                    reader.MoveToContent();
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (nestedProperties.Select(p => p.Name).Contains(reader.Name))
                        {
                            var subProperty = nestedProperties.Find(p => p.Name == reader.Name);
                            // Builds a dotted path such as Size.Width, which GetPropValue on this
                            // region uses to supply the current sub-value as the starting result.
                            var subPath = path + "." + subProperty.Name;

                            // Failures are swallowed for each child, so a bad or unconvertible
                            // element leaves that sub-property as it was and reading continues.
                            try
                            {
                                var subVal = this.GetPropValue(subPath);
                                this.DeserializeProperty(reader, subProperty, ref subVal, ref subPath);
                                // SetValue writes into the object held by result; for a struct
                                // such as Size, that is the boxed copy, which the caller later
                                // assigns back as a whole.
                                subProperty.SetValue(result, subVal, null);
                            }
                            catch
                            {
                            }
                        }
                    }

                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals(endElementName))
                    {
                        break;
                    }
                }
            }
            else // If we do not have nested properties, then get value from string.
            {
                // Invariant culture with the decimal separator replaced by
                // GlobalProfile.DecimalSymbolStandard, so numbers are parsed the same way
                // regardless of the user's locale.
                var culture = new System.Globalization.CultureInfo("")
                {
                    NumberFormat = { NumberDecimalSeparator = GlobalProfile.DecimalSymbolStandard.ToString() }
                };

                var converter = TypeDescriptor.GetConverter(type);
                // ReadString takes the element's text content; a value the converter cannot parse
                // throws, and the caller's catch absorbs it.
                result = converter.ConvertFromString(null, culture, reader.ReadString());
            }
        }

        /// <summary>
        /// Serializes property from PropertyInfo.
        /// </summary>
        /// <param name="writer">XmlWriter.</param>
        /// <param name="info">Property information.</param>
        /// <param name="path">Path to property to get value from.</param>
        private void SerializeProperty(XmlWriter writer, PropertyInfo info, ref string path)
        {
            // The start element is written before the try and closed in finally, so each property
            // yields a balanced element even when reading or converting its value throws. The
            // element is then left empty, which also happens when the value is null and GetType
            // throws.
            writer.WriteStartElement(info.Name);

            try
            {
                var val = this.GetPropValue(path);

                var type = val.GetType();

                // This is the same composite test as DeserializeProperty, so matching types nest
                // identically, for example <Size><Width>300</Width><Height>200</Height></Size>.
                var nestedProperties = type.GetProperties()
                    .Where(p => (!type.IsClass || p.GetCustomAttributes(false).Any())
                        && p.CanRead
                        && p.CanWrite
                    )
                    .ToList();

                // If we have nested properties then run recursion.
                if (nestedProperties.Any())
                {
                    foreach (var subInfo in nestedProperties)
                    {
                        var subPath = path + "." + subInfo.Name;
                        this.SerializeProperty(writer, subInfo, ref subPath);
                    }
                }
                else // If we do not have nested properties, then set string value.
                {
                    var culture = new System.Globalization.CultureInfo("")
                    {
                        NumberFormat = { NumberDecimalSeparator = GlobalProfile.DecimalSymbolStandard.ToString() }
                    };

                    var str = TypeDescriptor.GetConverter(type).ConvertToString(null, culture, val);

                    // A null conversion result leaves the element empty rather than writing text.
                    if (str != null)
                    {
                        writer.WriteString(str);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                writer.WriteEndElement();
            }
        }

        public override RegionBase Clone()
        {
            return new MemoRegion(this);
        }

        /// <summary>
        /// Reads the older layout, where size, border, line numbers and back color are attributes
        /// and the text is a Base64 child named text. Missing width and height fall back to 300 by
        /// 200; when other attributes exist, missing border and line-number values fall back to on
        /// and off.
        /// </summary>
        public void FromXmlVer1(StorageReader storage, FileParsingContext parsingContext)
        {
            var width = 300;
            var height = 200;

            var culture = new System.Globalization.CultureInfo("")
            {
                NumberFormat = { NumberDecimalSeparator = GlobalProfile.DecimalSymbolStandard.ToString() }
            };

            // The Color converter splits multi-component values with this list separator, so it
            // follows GlobalProfile's argument separator instead of the culture's own.
            culture.TextInfo.ListSeparator = GlobalProfile.ArgumentsSeparatorStandard.ToString();

            var converter = TypeDescriptor.GetConverter(typeof(Color));

            if (storage.Properties.Any())
            {
                width = storage.Properties.GetInt32("width", width);
                height = storage.Properties.GetInt32("height", height);
                _showBorder = storage.Properties.GetBoolean("border", true);
                this.ShowLineNumbers = storage.Properties.GetBoolean("linenumbers", false);
                var str = storage.Properties.GetString("backcolor");
                // An empty or unparseable backcolor keeps the current background.
                if (!string.IsNullOrEmpty(str) && converter.IsValid(str))
                {
                    BackColor = (Color)converter.ConvertFromString(null, culture, str);
                }
            }

            // Assigned through the clamping setter, so a stored width below 100 loads as 100.
            Size = new Size(width, height);

            var xmlReader = storage.GetXmlReader();

            xmlReader.MoveToElement();

            if (!xmlReader.IsEmptyElement)
            {
                var endElementName = xmlReader.Name;

                while (xmlReader.Read())
                {
                    xmlReader.MoveToContent();
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        if (xmlReader.Name == "text")
                        {
                            // The Base64 payload is turned into text by GetString's raw byte
                            // reinterpretation.
                            Text = GetString(Convert.FromBase64String(xmlReader.ReadString()));
                            GoHome();
                        }

                        // An input element ends the loop, as does this element's own end tag;
                        // base.FromXml then reads from the same storage.
                        if (xmlReader.Name == "input")
                        {
                            break;
                        }
                    }

                    if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals(endElementName))
                    {
                        break;
                    }
                }
            }

            base.FromXml(storage, parsingContext);
        }

        /// <summary>
        /// Detects the older layout by the presence of a linenumbers attribute. Otherwise it reads
        /// child elements named after marked properties, deserializes each over its current value
        /// and assigns the result back through the property.
        /// </summary>
        public override void FromXml(StorageReader storage, FileParsingContext parsingContext)
        {
            // If this is old version, then call old function for deserialization.
            if (storage.Properties.Any(p => p.Key == "linenumbers"))
            {
                this.FromXmlVer1(storage, parsingContext);

                return;
            }

            var reader = storage.GetXmlReader();

            if (reader.IsEmptyElement)
            {
                return;
            }

            var endElementName = reader.Name;

            // GetProperties includes inherited public properties, so marked properties declared on
            // base classes are matched as well.
            var mainProperties = GetType().GetProperties()
                .Where(prop => prop.GetCustomAttributes(typeof(XmlSerializable), false).Any())
                .ToList();

            // Go through properties and deserialize.
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (mainProperties.Select(p => p.Name).Contains(reader.Name))
                    {
                        var property = mainProperties.Find(p => p.Name == reader.Name);
                        var path = property.Name;

                        try
                        {
                            var val = this.GetPropValue(path);
                            this.DeserializeProperty(reader, property, ref val, ref path);
                            // SetValue goes through the public setters, so Size is clamped and
                            // ShowBorder repaints.
                            property.SetValue(this, val, null);
                        }
                        catch
                        {
                        }
                    }
                }

                // The name is checked at any node type, so either an input element or its end tag
                // stops reading.
                if (reader.Name == "input")
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals(endElementName))
                {
                    break;
                }
            }

            Resize();
        }

		/// <summary>
		/// Writes one element per marked property, named after it, into the storage's XML writer.
		/// Nothing is written when no property is marked, and a failure in one property does not
		/// stop the others.
		/// </summary>
		public override void ToXml(StorageWriter storage, FileParsingContext parsingContext)
		{
            var properties = this.GetType().GetProperties()
                .Where(prop => prop.GetCustomAttributes(typeof(XmlSerializable), false).Any())
                .ToList();

            if (properties.Any())
            {
                var writer = storage.GetXmlWriter();

                foreach (var property in properties)
                {
                    var path = property.Name;

                    try
                    {
                        this.SerializeProperty(writer, property, ref path);
                    }
                    catch
                    {
                    }
                }
            }
		}

        #region View

        public override void OnMouseDown(MouseEventOptions e)
        {
            base.OnMouseDown(e);
            DoMouseDown(e);
        }

        public override void OnMouseMove(MouseEventOptions e)
        {
            base.OnMouseMove(e);
            DoMouseMove(e);
        }

        public override void OnMouseUp(MouseEventOptions e)
        {
            DoMouseUp(e);
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Draws through GDI+ directly. Smoothing is turned off for crisp one-pixel lines, and the
        /// origin is moved to the clip rectangle's top-left with the clip set at (0, 0), so base
        /// drawing and DoPaint use local coordinates. With a clip rectangle at (40, 120) sized 300
        /// by 200, a point drawn at (0, 0) lands at (40, 120).
        /// </summary>
        public override void OnPaint(PaintEventOptions e)
        {
            var g = e.Graphics.Unwrap<System.Drawing.Graphics>();
            
            var smoothingMode = g.SmoothingMode;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            
            var x = e.ClipRectangle.X;
            var y = e.ClipRectangle.Y;
            
            var state = g.Save();
            var region = g.Clip;
            g.TranslateTransform(x, y);
            var clip = new RectangleF(0, 0, e.ClipRectangle.Width, e.ClipRectangle.Height);
            g.Clip = new System.Drawing.Region(clip);
            
            base.OnPaint(new PaintEventOptions(e.Graphics, clip));
            
            DoPaint(e.Graphics, clip);
            
            // Restoring the saved state undoes the translation, and the clip and smoothing mode
            // are also put back explicitly so later drawing sees the graphics unchanged.
            g.Restore(state);
            g.Clip = region;
            g.SmoothingMode = smoothingMode;
		}

		#endregion
    }

    /// <summary>
    /// Registers MemoRegion under the tag memo and supplies its menus; it offers no drag-and-drop
    /// file types or clipboard formats.
    /// </summary>
    public class PluginRegion : IPluginCustomRegion
    {
        #region Properties

        private string _tagName = "memo";

        public string TagName
        {
            get { return _tagName; }
        }

        public DragAndDropFileType[] DragAndDropFileTypes
        {
            get
            {
                return new DragAndDropFileType[] { };
            }
        }

        public string[] SupportedClipboardFormats
        {
            get
            {
                return new string[] { };
            }
        }

        public Type RegionType
        {
            get { return typeof(MemoRegion); }
        }

        #endregion

        /// <summary>
        /// Creates new region.
        /// </summary>
        /// <param name="sessionProfile">SessionProfile.</param>
        /// <returns>Region.</returns>
        public RegionBase CreateNew(SessionProfile sessionProfile)
        {
            return new MemoRegion(sessionProfile);
        }

        /// <summary>
        /// Gets context menus for region.
        /// </summary>
        /// <param name="context">MenuContext.</param>
        /// <returns>Menu items.</returns>
        public MenuButton[] GetContextMenuItems(MenuContext context)
        {
            // Only the first selected region sets the initial check marks; each action then works
            // on args.CurrentRegion.
            var region = (MemoRegion)context.CurrentRegions[0];

            // Labels follow the session language: the abbreviation RUS gives the Cyrillic text,
            // and anything else gives English.
            var borderMenuItem = new MenuButton(
                context.SessionProfile.CurrentLanguage.Abbr == "RUS" ?
                "Рамка" : "Show border")
            {
                Action = args =>
                {
                    var r = (MemoRegion)args.CurrentRegion;
                    r.ShowBorder = !r.ShowBorder;
                    r.Invalidate();
                    args.MenuButton.Checked = r.ShowBorder;
                },
                Checked = region.ShowBorder
            };

            var lineNumbersMenuItem = new MenuButton(
                context.SessionProfile.CurrentLanguage.Abbr == "RUS" ?
                "Нумерация строк" : "Line numbers")
            {
                Action = args =>
                {
                    var r = (MemoRegion)args.CurrentRegion;
                    r.ShowLineNumbers = !r.ShowLineNumbers;
                    r.NeedRecalc = true;
                    r.Recalc();
                    r.Invalidate();
                    args.MenuButton.Checked = r.ShowLineNumbers;
                },
                Checked = region.ShowLineNumbers
            };

            var colorMenuItem = new MenuButton(
                context.SessionProfile.CurrentLanguage.Abbr == "RUS" ?
                "Цвет фона" : "Back color")
            {
                Action = args =>
                {
                    var r = (MemoRegion)args.CurrentRegion;
                    // The dialog opens on the current color, and cancelling it leaves the
                    // background unchanged.
                    var dlg = new ColorDialog()
                    {
                        ShowHelp = true,
                        Color = r.BackColor
                    };
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        r.BackColor = dlg.Color;
                        r.Invalidate();
                    }
                }
            };

            return new[]
                {
                    borderMenuItem,
                    lineNumbersMenuItem,
                    colorMenuItem,
                };
        }

        /// <summary>
        /// Gets menu for plugin.
        /// </summary>
        /// <param name="sessionProfile">SessionProfile.</param>
        /// <returns>Plugin menu items.</returns>
        public MenuButton[] GetMenuItems(SessionProfile sessionProfile)
        {
            // With VarInsertion behavior, the action assigns a fresh MemoRegion, sized 300 by 200
            // by its constructor, to args.CurrentRegion.
            var memo = new MenuButton(
                sessionProfile.CurrentLanguage.Abbr == "RUS" ?
                "Заметка" : "Memo")
            {
                Behavior = MenuButtonBehavior.VarInsertion,
                Icon = SMath.Drawing.Graphics.Specifics.BitmapFromNativeImage<Bitmap>(
                    MemoPlugin.Properties.Resources.menuIcon),
                Action = args => 
                {
                    args.CurrentRegion = CreateNew(args.SessionProfile);
                }
            };

            return new[] {memo};
        }

        /// <summary>
        /// Initializes an object.
        /// Called one time after plugin loaded.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Disposes of resources.
        /// Called one time before exit from SMath Studio.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

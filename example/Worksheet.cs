// Stands in for SMath Studio's worksheet window, which cannot be had here: it loads MemoPlugin.dll as SMath
// does and does SMath's part and no more, so that a user can run every job of the memo in a window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using SMath.Controls;
using SMath.Drawing;
using SMath.Manager;

/// <summary>
/// Every region shares the one SessionProfile built here, and so does every plug-in call. The
/// profile is "RUS" when the UI culture's two-letter language is "ru" and "ENG" otherwise, so menu
/// texts follow the UI language.
/// </summary>
public class Worksheet : Form
{
    private readonly SessionProfile _profile =
        new SessionProfile(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? "RUS" : "ENG");

    /// <summary>
    /// PluginOf finds a region's plug-in by its RegionType, and Open finds one by its TagName; both
    /// look through this list.
    /// </summary>
    private readonly List<IPluginCustomRegion> _plugins;

    // Each region with its place on the sheet, in the order they were added.
    private readonly Dictionary<RegionBase, Point> _regions = new Dictionary<RegionBase, Point>();

    private readonly PictureBox _sheet = new PictureBox { Dock = DockStyle.Fill, BackColor = Color.White };

    /// <summary>
    /// Copy fills this and Paste reads it. Paste clones it again, so each pasted region is its own
    /// object and the held copy stays unchanged.
    /// </summary>
    private RegionBase _copied;

    /// <summary>
    /// Stays null until Open or Save completes. While it is null, Save asks for a name instead of
    /// writing.
    /// </summary>
    private string _fileName;

    public Worksheet(string fileName)
    {
        Text = "Worksheet";
        ClientSize = new Size(800, 600);

        // Creates each exported, non-abstract IPluginCustomRegion type with its parameterless
        // constructor. A type without one makes Activator throw, and the window is not built.
        _plugins = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MemoPlugin.dll"))
            .GetExportedTypes()
            .Where(t => typeof(IPluginCustomRegion).IsAssignableFrom(t) && !t.IsAbstract)
            .Select(t => (IPluginCustomRegion)Activator.CreateInstance(t))
            .ToList();
        // Each plug-in is initialized before any menu asks it for buttons, and disposed when the
        // window closes.
        _plugins.ForEach(p => p.Initialize());
        FormClosed += (s, e) => _plugins.ForEach(p => p.Dispose());

        var file = new ToolStripMenuItem("File");
        file.DropDownItems.Add("Open...", null, (s, e) => Choose(new OpenFileDialog(), Open));
        file.DropDownItems.Add("Save", null, (s, e) =>
        {
            if (_fileName == null)
            {
                Choose(new SaveFileDialog(), Save);
            }
            else
            {
                Save(_fileName);
            }
        });
        file.DropDownItems.Add("Save As...", null, (s, e) => Choose(new SaveFileDialog(), Save));
        var edit = new ToolStripMenuItem("Edit");
        // Copies the focused region as it is now, so later edits to it do not reach the copy. With
        // nothing focused, _copied becomes null and Paste then does nothing.
        edit.DropDownItems.Add("Copy", null, (s, e) => _copied = FocusedRegion()?.Clone());
        edit.DropDownItems.Add("Paste", null, (s, e) =>
        {
            if (_copied != null)
            {
                Place(_copied.Clone());
            }
        });
        var insert = new ToolStripMenuItem("Insert");
        // One Insert item for each button of every plug-in. The button's Action is expected to put
        // the new region in CurrentRegion, which is then placed below the others.
        foreach (var button in _plugins.SelectMany(p => p.GetMenuItems(_profile)))
        {
            insert.DropDownItems.Add(button.Text, button.Icon, (s, e) =>
            {
                var region = Run(button, null);
                if (region != null)
                {
                    Place(region);
                }
            });
        }

        _sheet.Paint += PaintSheet;
        _sheet.MouseDown += MouseDownSheet;
        // Move and up events go only to the focused region. Mouse down first refocuses by hit
        // test.
        _sheet.MouseMove += (s, e) => Send(e, (r, o) => r.OnMouseMove(o));
        _sheet.MouseUp += (s, e) => Send(e, (r, o) => r.OnMouseUp(o));
        Controls.Add(_sheet);
        MainMenuStrip = new MenuStrip { Items = { file, edit, insert } };
        Controls.Add(MainMenuStrip);

        if (fileName != null)
        {
            Open(fileName);
        }
    }

    [STAThread]
    public static void Main(string[] args)
    {
        // The first command-line argument, if any, is the file to open.
        Application.Run(new Worksheet(args.FirstOrDefault()));
    }

    private RegionBase FocusedRegion()
    {
        // FocusOn leaves at most one region focused; the first one found with the flag set is
        // taken.
        return _regions.Keys.FirstOrDefault(r => r.Focused);
    }

    private IPluginCustomRegion PluginOf(RegionBase region)
    {
        // First throws if no plug-in's RegionType matches the region.
        return _plugins.First(p => p.RegionType.IsInstanceOfType(region));
    }

    /// <summary>
    /// Returns whatever the Action left in CurrentRegion: a new region for Insert buttons, while
    /// context buttons get the clicked region and their result is ignored.
    /// </summary>
    private RegionBase Run(MenuButton button, RegionBase region)
    {
        var args = new MenuButtonArgs { CurrentRegion = region, MenuButton = button, SessionProfile = _profile };
        button.Action(args);
        return args.CurrentRegion;
    }

    private void Add(RegionBase region, Point place)
    {
        // Lets a region ask for a repaint through its own Invalidate. The indexer then records or
        // replaces the region's place.
        region.Invalidated += (s, e) => _sheet.Invalidate();
        _regions[region] = place;
        _sheet.Invalidate();
    }

    // Adds a region below the others and focuses it.
    private void Place(RegionBase region)
    {
        // New top is the lowest bottom edge plus 10, or 10 on an empty sheet. Regions at Y=10 with
        // height 200 and at Y=220 with height 100 give max(210, 320) + 10 = 330.
        var top = _regions.Select(p => p.Value.Y + p.Key.Size.Height).DefaultIfEmpty(0).Max() + 10;
        Add(region, new Point(10, top));
        FocusOn(region);
    }

    private void FocusOn(RegionBase region)
    {
        foreach (var r in _regions.Keys)
        {
            // Sets Focused on the given region only and clears it on all others; with null, none
            // stays focused.
            r.Focused = r == region;
        }

        _sheet.Invalidate();
    }

    private void PaintSheet(object sender, PaintEventArgs e)
    {
        foreach (var pair in _regions)
        {
            var size = pair.Key.Size;
            // Each region paints inside a rectangle 8 pixels smaller than its Size in each
            // direction: a 300x200 region at (10, 10) gets (10, 10, 292, 192). MouseDownSheet
            // hit-tests the same rectangle.
            var clip = new RectangleF(pair.Value.X, pair.Value.Y, size.Width - 8, size.Height - 8);
            pair.Key.OnPaint(new PaintEventOptions(new GdiGraphics(e.Graphics), clip));
        }
    }

    private void MouseDownSheet(object sender, MouseEventArgs e)
    {
        // Takes the last region in enumeration order whose rectangle holds the point, which is the
        // one painted on top. A miss yields a null Key, so FocusOn clears all focus and Send does
        // nothing.
        var hit = _regions.LastOrDefault(p => new Rectangle(p.Value, p.Key.Size - new Size(8, 8)).Contains(e.Location)).Key;
        FocusOn(hit);
        // Runs after FocusOn so the region under the pointer gets the press.
        Send(e, (r, o) => r.OnMouseDown(o));
        if (hit != null && e.Button == MouseButtons.Right)
        {
            var menu = new ContextMenuStrip();
            var context = new MenuContext { CurrentRegions = new[] { hit }, SessionProfile = _profile };
            foreach (var button in PluginOf(hit).GetContextMenuItems(context))
            {
                // Checked reflects the button's state when the menu is built; the value Run
                // returns is not used.
                menu.Items.Add(new ToolStripMenuItem(button.Text, button.Icon, (s, a) => Run(button, hit)) { Checked = button.Checked });
            }

            menu.Show(_sheet, e.Location);
        }
    }

    // Hands a mouse event to the focused region, in the region's own coordinates.
    private void Send(MouseEventArgs e, Action<RegionBase, MouseEventOptions> handler)
    {
        var region = FocusedRegion();
        if (region != null)
        {
            var place = _regions[region];
            // Shifts to region coordinates: a click at (150, 260) on a region placed at (10, 230)
            // arrives as (140, 30). Moves with no button held cause no repaint.
            handler(region, new MouseEventOptions(e.Button, new PointF(e.X - place.X, e.Y - place.Y)));
            if (e.Button != MouseButtons.None)
            {
                _sheet.Invalidate();
            }
        }
    }

    private void Choose(FileDialog dialog, Action<string> action)
    {
        dialog.Filter = "Worksheet (*.xml)|*.xml|All files|*.*";
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            action(dialog.FileName);
        }
    }

    // A worksheet file: a root element holding each region as an element named by its plug-in's TagName.
    private void Open(string fileName)
    {
        // Reading into a separate dictionary keeps the sheet unchanged when the read fails. It
        // fails when a tag matches no plug-in, since First throws, or when left or top is missing,
        // since the int cast of a null XAttribute throws.
        var loaded = new Dictionary<RegionBase, Point>();
        foreach (var element in XDocument.Load(fileName).Root.Elements())
        {
            var plugin = _plugins.First(p => p.TagName == element.Name.LocalName);
            var region = plugin.CreateNew(_profile);
            using (var reader = element.CreateReader())
            {
                // StorageReader takes the element's attributes as Properties before the region
                // reads its content.
                region.FromXml(new StorageReader(reader), new FileParsingContext());
            }

            loaded[region] = new Point((int)element.Attribute("left"), (int)element.Attribute("top"));
        }

        // The sheet changes only once the whole file has been read.
        _regions.Clear();
        foreach (var pair in loaded)
        {
            Add(pair.Key, pair.Value);
        }

        // Set only after the whole file has loaded, so a failed Open keeps the previous name.
        _fileName = fileName;
        Text = "Worksheet - " + fileName;
    }

    private void Save(string fileName)
    {
        using (var writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
        {
            // Open does not check this root name; it reads every child element.
            writer.WriteStartElement("worksheet");
            foreach (var pair in _regions)
            {
                writer.WriteStartElement(PluginOf(pair.Key).TagName);
                // Invariant digits, which Open's int cast reads back regardless of the current
                // culture.
                writer.WriteAttributeString("left", pair.Value.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("top", pair.Value.Y.ToString(CultureInfo.InvariantCulture));
                // The region writes its own attributes and content inside the element opened
                // above, and the element is closed after it.
                pair.Key.ToXml(new StorageWriter(writer), new FileParsingContext());
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        _fileName = fileName;
        Text = "Worksheet - " + fileName;
    }
}

/*
 * Checks the memo region plug-in through the calls a host makes: Insert and context menu buttons
 * in both languages, resizing by dragging holders, what painting puts on a bitmap, writing and
 * reading XML including an older attribute form, and cloning. A single shared PluginRegion creates
 * every memo. Open feeds an XML string to a fresh memo through a StorageReader, which reads the
 * root element's attributes the way a host does.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using MemoPlugin;
using SMath.Controls;
using SMath.Drawing;
using SMath.Manager;
using Xunit;

public class MemoTests
{
    private static readonly SessionProfile English = new SessionProfile("ENG");

    private static readonly PluginRegion Plugin = new PluginRegion();

    private static readonly string NewLine = Environment.NewLine;

    /// <summary>
    /// The cast throws if the plug-in creates anything other than a MemoRegion.
    /// </summary>
    private static MemoRegion NewMemo()
    {
        return (MemoRegion)Plugin.CreateNew(English);
    }

    private static MemoRegion Open(string xml)
    {
        var memo = NewMemo();
        using (var reader = XmlReader.Create(new StringReader(xml)))
        {
            memo.FromXml(new StorageReader(reader), new FileParsingContext());
        }

        return memo;
    }

    /// <summary>
    /// The five properties that saving, reopening and cloning must all keep.
    /// </summary>
    private static void AssertSameMemo(MemoRegion expected, MemoRegion actual)
    {
        Assert.Equal(expected.Text, actual.Text);
        Assert.Equal(expected.Size, actual.Size);
        Assert.Equal(expected.ShowBorder, actual.ShowBorder);
        Assert.Equal(expected.ShowLineNumbers, actual.ShowLineNumbers);
        Assert.Equal(expected.BackColor, actual.BackColor);
    }

    /// <summary>
    /// Each value differs from a new memo's, which other tests show as 300x200 with border on and
    /// line numbers off, so a property that is not kept makes the comparison fail.
    /// </summary>
    private static MemoRegion ChangedMemo()
    {
        var memo = NewMemo();
        memo.Text = "first" + NewLine + "second" + NewLine + "third";
        memo.Size = new Size(420, 150);
        memo.ShowBorder = false;
        memo.ShowLineNumbers = true;
        memo.BackColor = Color.FromArgb(10, 20, 30);
        return memo;
    }

    [Theory]
    [InlineData("ENG", "Memo")]
    [InlineData("RUS", "Заметка")]
    public void InsertMenuAddsMemo(string language, string text)
    {
        var profile = new SessionProfile(language);
        var item = Plugin.GetMenuItems(profile).Single();
        Assert.Equal(text, item.Text);
        Assert.NotNull(item.Icon);

        // CurrentRegion starts null, as for an Insert click, and the Action must put a 300x200
        // memo there.
        var args = new MenuButtonArgs { MenuButton = item, SessionProfile = profile };
        item.Action(args);
        Assert.Equal(new Size(300, 200), Assert.IsType<MemoRegion>(args.CurrentRegion).Size);
    }

    [Theory]
    [InlineData("ENG", "Show border", "Line numbers", "Back color")]
    [InlineData("RUS", "Рамка", "Нумерация строк", "Цвет фона")]
    public void ContextMenuSwitchesBorderAndLineNumbers(string language, string border, string lineNumbers, string backColor)
    {
        var memo = NewMemo();
        var profile = new SessionProfile(language);
        var items = Plugin.GetContextMenuItems(new MenuContext { CurrentRegions = new RegionBase[] { memo }, SessionProfile = profile });
        Assert.Equal(new[] { border, lineNumbers, backColor }, items.Select(i => i.Text));
        // A new memo shows its border and no line numbers; only the two toggles carry a checked
        // state that is compared.
        Assert.Equal(new[] { true, false }, items.Take(2).Select(i => i.Checked));

        // Only the two toggles are run, each once.
        foreach (var item in items.Take(2))
        {
            item.Action(new MenuButtonArgs { CurrentRegion = memo, MenuButton = item, SessionProfile = profile });
        }

        Assert.False(memo.ShowBorder);
        Assert.True(memo.ShowLineNumbers);
        // The same button objects now report the toggled state.
        Assert.Equal(new[] { false, true }, items.Take(2).Select(i => i.Checked));
    }

    // A 300x200 memo has its holders in (0, 0, 292, 192): bottom around (145, 189), right around (289, 95), corner around (289, 189).
    [Theory]
    [InlineData(145, 189, 30, 30, 300, 230)]
    [InlineData(289, 95, 30, 30, 330, 200)]
    [InlineData(289, 189, 30, -30, 330, 170)]
    [InlineData(289, 189, -500, -500, 100, 25)]
    [InlineData(100, 100, 30, 30, 300, 200)]
    public void DraggingHolderResizes(float x, float y, float dx, float dy, int width, int height)
    {
        // Cases: the bottom holder changes only height (200 + 30 = 230); the right holder changes
        // only width (330); the corner changes both (330x170). Dragging the corner by -500 stops
        // at 100x25. A press at (100, 100) hits no holder and leaves 300x200.
        var memo = NewMemo();
        memo.OnMouseDown(new MouseEventOptions(MouseButtons.Left, new PointF(x, y)));
        memo.OnMouseMove(new MouseEventOptions(MouseButtons.Left, new PointF(x + dx, y + dy)));
        memo.OnMouseUp(new MouseEventOptions(MouseButtons.Left, new PointF(x + dx, y + dy)));
        Assert.Equal(new Size(width, height), memo.Size);
    }

    /// <summary>
    /// Focused with a border shows frame and holders; unfocused with a border shows only the frame;
    /// with neither, nothing black appears at the sampled pixels.
    /// </summary>
    [Theory]
    [InlineData(true, true, true, true)]
    [InlineData(false, true, true, false)]
    [InlineData(false, false, false, false)]
    public void PaintDrawsFrameAndHolders(bool focused, bool border, bool frame, bool holders)
    {
        var memo = NewMemo();
        memo.Focused = focused;
        memo.ShowBorder = border;
        using (var bitmap = new Bitmap(300, 200))
        {
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                // A 292x192 clip is what the worksheet hands a 300x200 region.
                memo.OnPaint(new PaintEventOptions(new GdiGraphics(g), new RectangleF(0, 0, 292, 192)));
            }

            Func<int, int, bool> black = (x, y) => bitmap.GetPixel(x, y).ToArgb() == Color.Black.ToArgb();
            // One pixel on each edge of the clip rectangle stands for the frame.
            Assert.Equal(frame, black(0, 50) && black(150, 0) && black(291, 50) && black(150, 191));
            // One pixel inside each of the bottom, right and corner holders.
            Assert.Equal(holders, black(145, 188) && black(288, 95) && black(288, 188));
        }
    }

    [Fact]
    public void SavedMemoOpensAgain()
    {
        var memo = ChangedMemo();
        var xml = new StringWriter();
        using (var writer = XmlWriter.Create(xml))
        {
            // The test opens and closes the element itself, as the worksheet's Save does around
            // ToXml.
            writer.WriteStartElement(Plugin.TagName);
            memo.ToXml(new StorageWriter(writer), new FileParsingContext());
            writer.WriteEndElement();
        }

        AssertSameMemo(memo, Open(xml.ToString()));
    }

    [Theory]
    [InlineData("10, 20, 30", 10, 20, 30)]
    [InlineData("no colour", 255, 255, 255)]
    public void OldMemoOpens(string backColor, int red, int green, int blue)
    {
        // The older form keeps size and flags in attributes and the text as Base64 of its UTF-16
        // bytes.
        var text = Convert.ToBase64String(Encoding.Unicode.GetBytes("old" + NewLine + "memo"));
        var memo = Open("<memo width='250' height='120' border='false' linenumbers='true' backcolor='" + backColor + "'>"
            + "<text>" + text + "</text></memo>");
        Assert.Equal("old" + NewLine + "memo", memo.Text);
        Assert.Equal(new Size(250, 120), memo.Size);
        Assert.False(memo.ShowBorder);
        Assert.True(memo.ShowLineNumbers);
        // "no colour" cannot be read and gives white. ToArgb is compared because Color equality
        // also compares how the colour was made, not just its channels.
        Assert.Equal(Color.FromArgb(red, green, blue).ToArgb(), memo.BackColor.ToArgb());
    }

    [Fact]
    public void CloneCopiesMemo()
    {
        var memo = ChangedMemo();
        AssertSameMemo(memo, (MemoRegion)memo.Clone());
    }
}

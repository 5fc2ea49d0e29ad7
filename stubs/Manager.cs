// Stand-in for SMath Studio's plug-in, profile and storage types: SMath is the host of the plug-in and
// cannot be had here, so this holds only the members MemoPlugin calls, reading and writing real XML.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using SMath.Controls;

namespace SMath.Manager
{
    public class Language
    {
        public Language(string abbr)
        {
            Abbr = abbr;
        }

        /// <summary>
        /// "RUS" for Russian, else "ENG".
        /// </summary>
        public string Abbr { get; private set; }
    }

    public class SessionProfile
    {
        public SessionProfile(string languageAbbr)
        {
            CurrentLanguage = new Language(languageAbbr);
        }

        public Language CurrentLanguage { get; private set; }
    }

    public static class GlobalProfile
    {
        public const char DecimalSymbolStandard = '.';

        public const char ArgumentsSeparatorStandard = ',';
    }

    /// <summary>
    /// Attributes of a region's element.
    /// </summary>
    public class StorageProperties : Dictionary<string, string>
    {
        public int GetInt32(string name, int defaultValue)
        {
            int result;
            return int.TryParse(GetString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public bool GetBoolean(string name, bool defaultValue)
        {
            bool result;
            return bool.TryParse(GetString(name), out result) ? result : defaultValue;
        }

        public string GetString(string name)
        {
            string result;
            TryGetValue(name, out result);
            return result;
        }
    }

    /// <summary>
    /// Built by the host on a region's element.
    /// </summary>
    public class StorageReader
    {
        private readonly XmlReader _reader;

        public StorageReader(XmlReader reader)
        {
            _reader = reader;
            Properties = new StorageProperties();
            reader.MoveToContent();
            while (reader.MoveToNextAttribute())
            {
                Properties[reader.Name] = reader.Value;
            }

            reader.MoveToElement();
        }

        public StorageProperties Properties { get; private set; }

        public XmlReader GetXmlReader()
        {
            return _reader;
        }
    }

    /// <summary>
    /// The writer inside a region's element, which the host opens and closes.
    /// </summary>
    public class StorageWriter
    {
        private readonly XmlWriter _writer;

        public StorageWriter(XmlWriter writer)
        {
            _writer = writer;
        }

        public XmlWriter GetXmlWriter()
        {
            return _writer;
        }
    }

    public class FileParsingContext
    {
    }

    public class DragAndDropFileType
    {
    }

    public enum MenuButtonBehavior
    {
        VarInsertion
    }

    public class MenuButton
    {
        public MenuButton(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public Action<MenuButtonArgs> Action { get; set; }

        public bool Checked { get; set; }

        public MenuButtonBehavior Behavior { get; set; }

        public Image Icon { get; set; }
    }

    /// <summary>
    /// What the host hands a menu button's Action; a region that an insertion sets is the one the host inserts.
    /// </summary>
    public class MenuButtonArgs
    {
        public RegionBase CurrentRegion { get; set; }

        public MenuButton MenuButton { get; set; }

        public SessionProfile SessionProfile { get; set; }
    }

    public class MenuContext
    {
        public RegionBase[] CurrentRegions { get; set; }

        public SessionProfile SessionProfile { get; set; }
    }

    /// <summary>
    /// What the host calls on a plug-in that adds a kind of region.
    /// </summary>
    public interface IPluginCustomRegion : IDisposable
    {
        string TagName { get; }

        Type RegionType { get; }

        DragAndDropFileType[] DragAndDropFileTypes { get; }

        string[] SupportedClipboardFormats { get; }

        RegionBase CreateNew(SessionProfile sessionProfile);

        MenuButton[] GetMenuItems(SessionProfile sessionProfile);

        MenuButton[] GetContextMenuItems(MenuContext context);

        void Initialize();
    }
}

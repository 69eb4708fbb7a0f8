/*
 * Keeps the tool's user settings in an XML file under the roaming application-data folder and
 * mirrors each one in a private field. The constructor makes sure the folder and file exist, then
 * LoadXML reads every key through the typed ReadXMLValue overloads. When a key is missing, those
 * overloads write it with its default before returning it, so after loading every key has an
 * element under the Config root. Getters return the cached field. Setters update the field and at
 * once rewrite the file through a SaveXMLValue overload, which reloads the document, changes one
 * element's text and saves. If loading fails, the file is deleted and rebuilt from defaults.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;

namespace PBU_Tool_CamModeller
{
    public class UserOptions
    {
        // User setting file
        private const string CONFIG_FILE_PATH = @"PBU\PBU_Tools";
        /// <summary>
        /// File name inside the folder above; the constructor joins both to the application-data
        /// path to get _Filename.
        /// </summary>
        private const string CONFIG_FILE_NAME = "CamMod.xml";
        /// <summary>
        /// Name of the root element. Every lookup uses the XPath Config/&lt;key&gt;, so each
        /// setting must be a direct child of this element.
        /// </summary>
        private const string CONFIG_BASE = "Config";
        private const string CONFIG_FORM_FLOAT = "FormFloating";

        /// <summary>
        /// Element names for the saved window bounds; LoadXML supplies 0, 0, 650 and 600 when they
        /// are missing.
        /// </summary>
        private const string CONFIG_TOP = "Top";
        private const string CONFIG_LEFT = "Left";
        private const string CONFIG_WIDTH = "Width";
        private const string CONFIG_HEIGHT = "Height";

        private const string CONFIG_DIM_FILTER = "DimFilter";

        /// <summary>
        /// The stored key text differs from the constant's name. Changing the string would stop old
        /// files from matching, and ReadXMLValue would then append a new element holding the
        /// default.
        /// </summary>
        private const string CONFIG_SHOW_UNITS = "Wertefeld";
        private const string CONFIG_UNIT_LENGTH_DEC = "UnitLengthDec";
        private const string CONFIG_UNIT_LENGTH_DEC_TOLERANCE = "UnitLengthDecToleranz";

        private const string CONFIG_DO_SYNCH_DIMS = "ProcessSynchrDimensions";
        private const string CONFIG_SHOW_ALL_DIMS = "ShowAllDimensions";


        /// <summary>
        /// One key per list column width, matched by position to _COlWidth[0] through _COlWidth[7].
        /// </summary>
        private const string CONFIG_COL_W0 = "ColW0";
        private const string CONFIG_COL_W1 = "ColW1";
        private const string CONFIG_COL_W2 = "ColW2";
        private const string CONFIG_COL_W3 = "ColW3";
        private const string CONFIG_COL_W4 = "ColW4";
        private const string CONFIG_COL_W5 = "ColW5";
        private const string CONFIG_COL_W6 = "ColW6";
        private const string CONFIG_COL_W7 = "ColW7";

        private const string CONFIG_R_OP = "ROp";
        private const string CONFIG_SAVE_AS = "SaveAs";
        private const string CONFIG_LOCATION = "Location";
        private const string CONFIG_CHECK_LOCATION = "CheckLocation";
        /// <summary>
        /// The key text is Index although the value is read into _FileSuffixOption.
        /// </summary>
        private const string CONFIG_SUFFIX_INDEX = "Index";


        private const string CONFIG_TEXT = "Text";
        private const string CONFIG_COMMENT = "Com";
        private const string CONFIG_DECIMAL = "Decimal";

        /// <summary>
        /// Holds only the application-data folder during construction, then the full path of the
        /// XML file that every read and write uses.
        /// </summary>
        private string _Filename;
        private bool _FormFloating;

        private int _Top;
        private int _Left;
        private int _Width;
        private int _Height;

        private int _DimFilter;

        private bool _ShowUnits;

        private bool _ShowAllDims;
        private int _DimValueDecimals;
        private int _DimToleranceDecimals;
        private int _FileSuffixOption;
        /// <summary>
        /// Has eight entries, allocated in LoadXML; the ColWidth properties index it directly, so
        /// they work only after a successful load.
        /// </summary>
        private int[] _COlWidth;
        private int _ROp;
        private int _SaveAs;
        private string _Location;
        private bool _UseOriginalTargetLocation;


        private string _Text;
        private string _Comment;
        private int _ResultDecimals;

        private bool _DoSyncDims;

        /// <summary>
        /// Builds the settings path, creates what is missing, then loads all values. The whole
        /// sequence runs on every construction, so each new instance rereads the file from disk.
        /// </summary>
        public UserOptions()
        {
            _Filename = Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData);

            // XmlTextWriter cannot create directories, so the tool subfolder must exist before
            // CreateXML runs.
            DirectoryInfo folderInfo = new DirectoryInfo(_Filename + "\\" + CONFIG_FILE_PATH);
            if (!folderInfo.Exists) folderInfo.Create();

            FileInfo fileInfo = new FileInfo(folderInfo + "\\" + CONFIG_FILE_NAME);

            _Filename = fileInfo.FullName;

            // A new file gets only an empty root element; the defaults are added key by key during
            // LoadXML.
            if (!fileInfo.Exists)
            {
                CreateXML(_Filename);
            }

            try
            {
                // Any exception here resets everything: a hand-edited value such as Width set to
                // abc makes int.Parse throw, and every setting returns to its default, not just
                // the broken one.
                LoadXML(_Filename);
            }
            catch (Exception)
            {
                // Deleting first means CreateXML writes a fresh empty document, so the retry loads
                // only defaults. An exception during this retry leaves the constructor.
                fileInfo.Delete();
                CreateXML(_Filename);
                LoadXML(_Filename);
            }
        }

        /// <summary>
        /// Same pattern as every property below: the value is cached and then written through. The
        /// key must already exist in the file, which LoadXML ensures.
        /// </summary>
        public bool FormFloating
        {
            get { return _FormFloating; }
            set
            {
                _FormFloating = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_FORM_FLOAT, _FormFloating);
            }
        }

        public int Top
        {
            get { return _Top; }
            set
            {
                _Top = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_TOP, _Top);
            }
        }

        public int Left
        {
            get { return _Left; }
            set
            {
                _Left = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_LEFT, _Left);
            }
        }

        public int Width
        {
            get { return _Width; }
            set
            {
                _Width = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_WIDTH, _Width);
            }
        }

        public int Height
        {
            get { return _Height; }
            set
            {
                _Height = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_HEIGHT, _Height);
            }
        }

        public int DimFilter
        {
            get { return _DimFilter; }
            set
            {
                // Values outside 0 to 3 are saved as 0. For example, setting 5 stores and returns
                // 0. The range covers the four clsDimListView.FilterOptionConstants values.
                if (value >= 0 && value <= 3)
                {
                    _DimFilter = value;
                }
                else
                {
                    _DimFilter = 0;
                }
                SaveXMLValue(_Filename, UserOptions.CONFIG_DIM_FILTER, _DimFilter);
            }
        }

        public bool ShowAllDims
        {
            get { return _ShowAllDims; }
            set
            {
                _ShowAllDims = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_SHOW_ALL_DIMS, _ShowAllDims);
            }
        }

        public bool ShowUnits
        {
            get { return _ShowUnits; }
            set
            {
                _ShowUnits = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_SHOW_UNITS, _ShowUnits);
            }
        }

        public int DimValueDecimals
        {
            get { return _DimValueDecimals; }
            set
            {
                _DimValueDecimals = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_UNIT_LENGTH_DEC, _DimValueDecimals);
            }
        }

        public int DimToleranceDecimals
        {
            get { return _DimToleranceDecimals; }
            set
            {
                _DimToleranceDecimals = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_UNIT_LENGTH_DEC_TOLERANCE, _DimToleranceDecimals);
            }
        }

        public bool DoSyncDims
        {
            get { return _DoSyncDims; }
            set
            {
                _DoSyncDims = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_DO_SYNCH_DIMS, _DoSyncDims);
            }
        }

        /// <summary>
        /// Index 0 of the width array; ColWidth1 to ColWidth7 repeat the pattern with their own
        /// index and key.
        /// </summary>
        public int ColWidth0
        {
            get { return _COlWidth[0]; }
            set
            {
                _COlWidth[0] = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_COL_W0, _COlWidth[0]);
            }
        }

        public int ColWidth1
        {
            get { return _COlWidth[1]; }
            set
            {
                _COlWidth[1] = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_COL_W1, _COlWidth[1]);
            }
        }

        public int ColWidth2
        {
            get { return _COlWidth[2]; }
            set
            {
                _COlWidth[2] = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_COL_W2, _COlWidth[2]);
            }
        }

        public int ColWidth3
        {
            get { return _COlWidth[3]; }
            set
            {
                _COlWidth[3] = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_COL_W3, _COlWidth[3]);
            }
        }

        public int ColWidth4
        {
            get { return _COlWidth[4]; }
            set
            {
                _COlWidth[4] = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_COL_W4, _COlWidth[4]);
            }
        }

        public int ColWidth5
        {
            get { return _COlWidth[5]; }
            set
            {
                _COlWidth[5] = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_COL_W5, _COlWidth[5]);
            }
        }

        public int ColWidth6
        {
            get { return _COlWidth[6]; }
            set
            {
                _COlWidth[6] = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_COL_W6, _COlWidth[6]);
            }
        }

        public int ColWidth7
        {
            get { return _COlWidth[7]; }
            set
            {
                _COlWidth[7] = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_COL_W7, _COlWidth[7]);
            }
        }

        public int ROp
        {
            get { return _ROp; }
            set
            {
                _ROp = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_R_OP, _ROp);
            }
        }

        public int FileSuffixOption
        {
            get { return _FileSuffixOption; }
            set
            {
                _FileSuffixOption = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_SUFFIX_INDEX, _FileSuffixOption);
            }
        }

        public int SaveAs
        {
            get { return _SaveAs; }
            set
            {
                _SaveAs = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_SAVE_AS, _SaveAs);
            }
        }

        public string Location
        {
            get { return _Location; }
            set
            {
                _Location = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_LOCATION, _Location);
            }
        }

        /// <summary>
        /// Saved under the CheckLocation key; LoadXML defaults it to true.
        /// </summary>
        public bool UseOriginalTargetLocation
        {
            get { return _UseOriginalTargetLocation; }
            set { 
                _UseOriginalTargetLocation = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_CHECK_LOCATION, _UseOriginalTargetLocation);
            }
        }

        public string Text
        {
            get { return _Text; }
            set 
            {
                _Text = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_TEXT, _Text);
            }
        }

        public string Comment
        {
            get { return _Comment; }
            set 
            {
                _Comment = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_COMMENT, _Comment);
            }
        }

        public int ResultDecimals
        {
            get { return _ResultDecimals; }
            set 
            {
                _ResultDecimals = value;
                SaveXMLValue(_Filename, UserOptions.CONFIG_DECIMAL, _ResultDecimals);
            }
        }
        
        /// <summary>
        /// Writes a UTF-8 document with only an empty Config root. Individual keys are added later
        /// by the ReadXMLValue overloads.
        /// </summary>
        private void CreateXML(string XMLFileName)
        {
            XmlWriter writer = new XmlTextWriter(XMLFileName, System.Text.Encoding.UTF8);

            // False makes the XML declaration carry standalone="no".
            writer.WriteStartDocument(false);
            writer.WriteStartElement(CONFIG_BASE);

            writer.WriteEndElement();

            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Reads the settings one after another. Each call reloads the file and may append and save
        /// a missing key, so a fresh file grows to the full key set in this single pass. A value
        /// that cannot be parsed throws out of here and triggers the constructor's reset.
        /// </summary>
        private void LoadXML(string XmlFileName)
        {
            _FormFloating = this.ReadXMLValue(XmlFileName, CONFIG_FORM_FLOAT, true);

            _Top = this.ReadXMLValue(XmlFileName, CONFIG_TOP, 0);
            _Left = this.ReadXMLValue(XmlFileName, CONFIG_LEFT, 0);
            _Width = this.ReadXMLValue(XmlFileName, CONFIG_WIDTH, 650);
            _Height= this.ReadXMLValue(XmlFileName, CONFIG_HEIGHT, 600);

            _ShowAllDims = this.ReadXMLValue(XmlFileName, CONFIG_SHOW_ALL_DIMS, true);
            _DimFilter = this.ReadXMLValue(XmlFileName, CONFIG_DIM_FILTER, 0);

            _ShowUnits = this.ReadXMLValue(XmlFileName, CONFIG_SHOW_UNITS, false);
            _DimValueDecimals = this.ReadXMLValue(XmlFileName, CONFIG_UNIT_LENGTH_DEC, 2);
            _DimToleranceDecimals = this.ReadXMLValue(XmlFileName, CONFIG_UNIT_LENGTH_DEC_TOLERANCE, 2);
            
            _DoSyncDims = this.ReadXMLValue(XmlFileName, CONFIG_DO_SYNCH_DIMS, false);

            // Allocated here rather than at the declaration, so each load replaces the whole array
            // with freshly read widths.
            _COlWidth = new int[8];
            _COlWidth[0] = this.ReadXMLValue(XmlFileName, CONFIG_COL_W0, 50);
            _COlWidth[1] = this.ReadXMLValue(XmlFileName, CONFIG_COL_W1, 70);
            _COlWidth[2] = this.ReadXMLValue(XmlFileName, CONFIG_COL_W2, 104);
            _COlWidth[3] = this.ReadXMLValue(XmlFileName, CONFIG_COL_W3, 57);
            _COlWidth[4] = this.ReadXMLValue(XmlFileName, CONFIG_COL_W4, 91);
            _COlWidth[5] = this.ReadXMLValue(XmlFileName, CONFIG_COL_W5, 91);
            _COlWidth[6] = this.ReadXMLValue(XmlFileName, CONFIG_COL_W6, 91);
            _COlWidth[7] = this.ReadXMLValue(XmlFileName, CONFIG_COL_W7, 91);

            _ROp = this.ReadXMLValue(XmlFileName, CONFIG_R_OP, 0);
            _SaveAs = this.ReadXMLValue(XmlFileName, CONFIG_SAVE_AS, 0);
            _Location = this.ReadXMLValue(XmlFileName, CONFIG_LOCATION, "");
            _UseOriginalTargetLocation = this.ReadXMLValue(XmlFileName, CONFIG_CHECK_LOCATION, true);

            _FileSuffixOption = this.ReadXMLValue(XmlFileName, CONFIG_SUFFIX_INDEX, 0);

            _Text = this.ReadXMLValue(XmlFileName, CONFIG_TEXT, "");
            _Comment = this.ReadXMLValue(XmlFileName, CONFIG_COMMENT, "");
            _ResultDecimals = this.ReadXMLValue(XmlFileName, CONFIG_DECIMAL, 4);
        }

        /// <summary>
        /// Looks up Config/Key. If it is absent, appends a &lt;Key&gt; element holding the default,
        /// saves the file and selects the node again, so the default is returned. For example, key
        /// Text on a fresh file creates an empty Text element and returns an empty string.
        /// </summary>
        private string ReadXMLValue(string XmlFilename, string Key, string DefaultValue)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(XmlFilename);

            XmlNode xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE + "/" + Key);

            if (xmlNode == null)
            {
                xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE);

                XmlElement xmlNewElement = xmlDoc.CreateElement(Key);
                XmlText xmlNewText = xmlDoc.CreateTextNode(DefaultValue);

                xmlNode.AppendChild(xmlNewElement);
                // LastChild is the element just appended, so the text goes inside the new key
                // rather than directly under the root.
                xmlNode.LastChild.AppendChild(xmlNewText);

                // Saving persists the default, which lets SaveXMLValue find the element later
                // without creating it.
                xmlDoc.Save(XmlFilename);

                xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE + "/" + Key);
            }
            return xmlNode.InnerText;
        }

        /// <summary>
        /// Same lookup-and-create path. The default is written with bool.ToString as True or False,
        /// which Boolean.Parse reads back regardless of case. Any other text throws
        /// FormatException, which leads to the constructor's reset.
        /// </summary>
        private bool ReadXMLValue(string XmlFilename, string Key, bool DefaultValue)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(XmlFilename);

            XmlNode xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE + "/" + Key);

            if (xmlNode == null)
            {
                xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE);

                XmlElement xmlNewElement = xmlDoc.CreateElement(Key);
                XmlText xmlNewText = xmlDoc.CreateTextNode(DefaultValue.ToString());

                xmlNode.AppendChild(xmlNewElement);
                xmlNode.LastChild.AppendChild(xmlNewText);

                xmlDoc.Save(XmlFilename);

                xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE + "/" + Key); 
            }

            return Boolean.Parse(xmlNode.InnerText);
        }

        /// <summary>
        /// int.Parse uses the current culture; text that is not numeric or is out of range throws,
        /// and the constructor then rebuilds the file from defaults.
        /// </summary>
        private int ReadXMLValue(string XmlFilename, string Key, int DefaultValue)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(XmlFilename);

            XmlNode xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE + "/" + Key);

            if (xmlNode == null)
            {
                xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE);

                XmlElement xmlNewElement = xmlDoc.CreateElement(Key);
                XmlText xmlNewText = xmlDoc.CreateTextNode(DefaultValue.ToString());

                xmlNode.AppendChild(xmlNewElement);
                xmlNode.LastChild.AppendChild(xmlNewText);

                xmlDoc.Save(XmlFilename);

                xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE + "/" + Key); 
            }

            return int.Parse(xmlNode.InnerText);
        }

        /// <summary>
        /// Reloads the file, replaces the text of Config/Key and saves. It does not create the
        /// element, so it depends on LoadXML having added every key first.
        /// </summary>
        private void SaveXMLValue(string XmlFilename, string Key, string value)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(XmlFilename);

            XmlNode xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE + "/" + Key);
            xmlNode.InnerText = value;

            xmlDoc.Save(XmlFilename);
        }

        /// <summary>
        /// Stores True or False through ToString, the form the bool ReadXMLValue overload parses.
        /// </summary>
        private void SaveXMLValue(string XmlFilename, string Key, bool value)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(XmlFilename);

            XmlNode xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE + "/" + Key);
            xmlNode.InnerText = value.ToString();

            xmlDoc.Save(XmlFilename);
        }

        /// <summary>
        /// Writes the number with ToString in the current culture, the form the int ReadXMLValue
        /// overload parses back.
        /// </summary>
        private void SaveXMLValue(string XmlFilename, string Key, int value)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(XmlFilename);

            XmlNode xmlNode = xmlDoc.SelectSingleNode(CONFIG_BASE + "/" + Key);
            xmlNode.InnerText = value.ToString();

            xmlDoc.Save(XmlFilename);
        }

    }
}

/*
 * Keeps the terminal's settings in an XML file under the config folder of the current directory,
 * with one child element per key under a single Settings root and the value stored as the
 * element's text. Every property getter re-reads the whole file into AllInFile, takes the first
 * entry with its key and parses it. If the key is missing, the getter appends it to the file with
 * its text from DefaultValues and returns that text. Setters rewrite the first element with that
 * name or append a new one. Getters and setters swallow every exception, so a getter falls back to
 * a hard-coded value and a setter failure is never reported to the caller.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MusicTerminal
{
    /// <summary>
    /// One key and its text as found in the file by ReadXml. Value is the raw text node and is not
    /// trimmed.
    /// </summary>
    public class OneSetting
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public OneSetting(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    /// <summary>
    /// Настройки музыкального терминала
    /// </summary>
    public class ClientSettings
    {
        /// <summary>
        /// Default text for each key. CreateIfNotExists(string) writes this text into the file when
        /// a getter finds the key absent. The dictionary is public and mutable, so an entry changed
        /// before a key is first read changes what gets stored. A key with no entry here makes that
        /// lookup throw, which sends the getter to its catch value.
        /// </summary>
        public static Dictionary<string, string> DefaultValues = new Dictionary<string, string>();

        #region config
        /// <summary>
        /// Built once at type initialization from the process's current directory, so a later
        /// change of working directory does not move the file. CreateXml creates only the file, not
        /// the config folder. If the folder is absent, every read and write throws and the
        /// properties return their catch values.
        /// </summary>
        static readonly string configPath = Environment.CurrentDirectory + @"\config\musicTerminalSettings.xml";
        #endregion

        #region musicTerminal 

        /// <summary>
        /// Default music folder, also fixed to the current directory at type initialization. It is
        /// only a default and is never created here.
        /// </summary>
        static readonly string musicPath = Environment.CurrentDirectory + @"\Content\MusicTerminal\Music";
        #endregion

        #region default value

        /// <summary>
        /// Each of these defaults is written into DefaultValues as text. The matching getter's
        /// catch block also returns the typed value directly.
        /// </summary>
        static readonly uint defaultCostSong = 10;
        
        static readonly int dafaultBackgroundVolume = 40;
        static readonly int dafaultHintVolume = 40;

        static readonly string defaultInputKeyword = "musicterminalsettings";

        static readonly int dafaultCostForVolumeLevel = 80;
        static readonly uint dafaultCostForVolume = 10;

        /// <summary>
        /// Stored in the file as the decimal text 16777216, because uint.ToString writes base 10.
        /// AudioOutput parses it back with uint.Parse.
        /// </summary>
        static readonly uint defaultAudioOutput = 0x01000000;
        #endregion

        /// <summary>
        /// Прочитанные настройки
        /// </summary>
        public List<OneSetting> AllInFile = new List<OneSetting>();

        /// <summary>
        /// Runs after the static field initializers above, so musicPath and the defaults already
        /// hold their values. Dictionary.Add throws on a repeated key, so each key may appear only
        /// once here. IsSetCostVolumeToMax and IsEnableCostForTime have no entry.
        /// </summary>
        static ClientSettings()
        {
            DefaultValues.Add("PathMusic", musicPath);
            DefaultValues.Add("IsEnableBackground", Boolean.FalseString);
            DefaultValues.Add("IsEnableBackgroundVolume", Boolean.FalseString);
            DefaultValues.Add("IsHoldPage", Boolean.TrueString);
            DefaultValues.Add("BackgroundVolume", dafaultBackgroundVolume.ToString());
            DefaultValues.Add("DeviceID", (-1).ToString());
            DefaultValues.Add("AudioOutput", defaultAudioOutput.ToString());
            DefaultValues.Add("CostSong", defaultCostSong.ToString());
            DefaultValues.Add("PopularFillOption", "0");
            DefaultValues.Add("ClearSearchOption", "0");
            DefaultValues.Add("IsEnableSoundHintMakePay", Boolean.FalseString);
            DefaultValues.Add("IsEnableSoundHintChoiceLanguage", Boolean.FalseString);
            DefaultValues.Add("IsEnableSoundHintChoiceGenre", Boolean.FalseString);
            DefaultValues.Add("IsEnableSoundHintChoiceAuthor", Boolean.FalseString);
            DefaultValues.Add("IsEnableSoundHintChoiceSong", Boolean.FalseString);
            DefaultValues.Add("IsEnableSoundHintPressPlay", Boolean.FalseString);
            DefaultValues.Add("HintVolume", dafaultHintVolume.ToString());
            DefaultValues.Add("InputKeyword", defaultInputKeyword);
            DefaultValues.Add("IsEnableInputKeyword", Boolean.TrueString);
            DefaultValues.Add("IsEnableCostForVolume", Boolean.TrueString);
            DefaultValues.Add("CostForVolumeLevel", dafaultCostForVolumeLevel.ToString());
            DefaultValues.Add("CostForVolume", dafaultCostForVolume.ToString());
        }

        /// <summary>
        /// Trims only '\n' from both ends, so spaces and carriage returns stay in the path. Any
        /// failure returns an empty string rather than the musicPath default, so callers must
        /// handle an empty path.
        /// </summary>
        public string PathMusic
        {
            get
            {
                try
                {
                    // Because the file is re-read on every access, an edit to the file shows up on
                    // the next get without a restart.
                    ReadXml();
                    // Find returns the first match. UpdateOrCreateValue also rewrites the first
                    // element with the tag, so both ignore any later duplicates.
                    var res = AllInFile.Find(x => x.Name == "PathMusic");

                    if (null != res)
                    {
                        return res.Value.Trim('\n');
                    }

                    else
                    {
                        // Appends the element with its default text and saves before returning, so
                        // the next read finds the key in the file.
                        return CreateIfNotExists("PathMusic").Trim('\n');
                    }
                }

                catch
                {
                    return string.Empty;
                }
            }

            set
            {
                try
                {
                    // Stores the value exactly as given, without trimming; trimming happens only
                    // in the getter.
                    UpdateOrCreateValue("PathMusic", value);
                }
                catch { }
            }
        }

        /// <summary>
        /// Text that fails to parse, such as -1 or letters, returns defaultAudioOutput without
        /// rewriting the file. The bad text stays until the setter replaces it.
        /// </summary>
        public uint AudioOutput
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "AudioOutput");

                    if (null != res)
                    {
                        return uint.Parse(res.Value);
                    }

                    else
                    {
                        // CreateIfNotExists returns the same text it just wrote, so this parse
                        // runs on the default itself.
                        return uint.Parse(CreateIfNotExists("AudioOutput"));
                    }
                }

                catch
                {
                    return defaultAudioOutput;
                }
            }

            set
            {
                try
                {
                    // The value is boxed and converted with ToString, which for a uint gives plain
                    // decimal digits.
                    UpdateOrCreateValue("AudioOutput", value);
                }
                catch { }
            }
        }

        /// <summary>
        /// The stored default is "0" and the catch also returns 0, so a missing key and unreadable
        /// text give the same result.
        /// </summary>
        public uint ClearSearchOption
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "ClearSearchOption");

                    if (null != res)
                    {
                        return uint.Parse(res.Value);
                    }

                    else
                    {
                        return uint.Parse(CreateIfNotExists("ClearSearchOption"));
                    }
                }

                catch
                {
                    return 0;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("ClearSearchOption", value);
                }
                catch { }
            }
        }

        /// <summary>
        /// As with ClearSearchOption, both the stored default and the failure value are 0. Text
        /// such as -1 or a number above uint.MaxValue fails to parse and yields 0.
        /// </summary>
        public uint PopularFillOption
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "PopularFillOption");

                    if (null != res)
                    {
                        return uint.Parse(res.Value);
                    }

                    else
                    {
                        return uint.Parse(CreateIfNotExists("PopularFillOption"));
                    }
                }

                catch
                {
                    return 0;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("PopularFillOption", value);
                }
                catch { }
            }
        }

        /// <summary>
        /// The default 10 is written on first read. A negative or non-numeric value in the file
        /// makes every read return defaultCostSong until a setter overwrites it.
        /// </summary>
        public uint CostSong
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "CostSong");

                    if (null != res)
                    {
                        return uint.Parse(res.Value);
                    }

                    else
                    {
                        return uint.Parse(CreateIfNotExists("CostSong"));
                    }
                }

                catch
                {
                    return defaultCostSong;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("CostSong", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// bool.Parse accepts True or False in any letter case, which matches the text
        /// bool.ToString writes. Any other text, including an empty value, yields false through the
        /// catch.
        /// </summary>
        public bool IsEnableBackground
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsEnableBackground");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsEnableBackground"));
                    }
                }
                catch
                {
                    return false;
                }

            }

            set
            {
                try
                {
                    // Writes "True" or "False" through bool.ToString in UpdateOrCreateValue.
                    UpdateOrCreateValue("IsEnableBackground", value);
                }

                catch { }
            }
        }



        /// <summary>
        /// The stored default and the failure value are both false.
        /// </summary>
        public bool IsEnableBackgroundVolume
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsEnableBackgroundVolume");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsEnableBackgroundVolume"));
                    }
                }

                catch
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableBackgroundVolume", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// Both the stored default and the catch value are true, so a missing key and unreadable
        /// text both read as true.
        /// </summary>
        public bool IsHoldPage
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsHoldPage");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsHoldPage"));
                    }
                }

                catch
                {
                    return true;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsHoldPage", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// The stored default and the failure value are both false. A new key is written to the
        /// file the first time this getter runs.
        /// </summary>
        public bool IsEnableSoundHintMakePay
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsEnableSoundHintMakePay");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsEnableSoundHintMakePay"));
                    }
                }

                catch
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableSoundHintMakePay", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// Same pattern as IsEnableSoundHintMakePay: the default and the failure value are both
        /// false.
        /// </summary>
        public bool IsEnableSoundHintChoiceLanguage
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsEnableSoundHintChoiceLanguage");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsEnableSoundHintChoiceLanguage"));
                    }
                }

                catch
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableSoundHintChoiceLanguage", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// The default and the failure value are both false.
        /// </summary>
        public bool IsEnableSoundHintChoiceGenre
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsEnableSoundHintChoiceGenre");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsEnableSoundHintChoiceGenre"));
                    }
                }

                catch
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableSoundHintChoiceGenre", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// The default and the failure value are both false.
        /// </summary>
        public bool IsEnableSoundHintChoiceAuthor
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsEnableSoundHintChoiceAuthor");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsEnableSoundHintChoiceAuthor"));
                    }
                }

                catch
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableSoundHintChoiceAuthor", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// The default and the failure value are both false.
        /// </summary>
        public bool IsEnableSoundHintChoiceSong
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsEnableSoundHintChoiceSong");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsEnableSoundHintChoiceSong"));
                    }
                }

                catch
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableSoundHintChoiceSong", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// The default and the failure value are both false.
        /// </summary>
        public bool IsEnableSoundHintPressPlay
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsEnableSoundHintPressPlay");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsEnableSoundHintPressPlay"));
                    }
                }

                catch
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableSoundHintPressPlay", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// The default -1 is written on first read and also returned on failure. Callers therefore
        /// see -1 both when the key was just created and when the stored text does not parse.
        /// </summary>
        public int DeviceID
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "DeviceID");

                    if (null != res)
                    {
                        return int.Parse(res.Value);
                    }

                    else
                    {
                        return int.Parse(CreateIfNotExists("DeviceID"));
                    }
                }

                catch
                {
                    return -1;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("DeviceID", value);
                }
                catch { }

            }
        }

        /// <summary>
        /// No range is checked on read or write, so any int text is returned as is, for example 150
        /// or -5. The default is 40.
        /// </summary>
        public int BackgroundVolume
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "BackgroundVolume");

                    if (null != res)
                    {
                        return int.Parse(res.Value);
                    }

                    else
                    {
                        return int.Parse(CreateIfNotExists("BackgroundVolume"));
                    }
                }

                catch
                {
                    return dafaultBackgroundVolume;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("BackgroundVolume", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// Same as BackgroundVolume: default 40, no range check, and the default is returned when
        /// parsing fails.
        /// </summary>
        public int HintVolume
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "HintVolume");

                    if (null != res)
                    {
                        return int.Parse(res.Value);
                    }

                    else
                    {
                        return int.Parse(CreateIfNotExists("HintVolume"));
                    }
                }

                catch
                {
                    return dafaultHintVolume;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("HintVolume", value);
                }

                catch { }
            }
        }



        /// <summary>
        /// Trimmed of '\n' like PathMusic. Unlike PathMusic, a failure returns defaultInputKeyword
        /// rather than an empty string.
        /// </summary>
        public string InputKeyword
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "InputKeyword");

                    if (null != res)
                    {
                        return res.Value.Trim('\n');
                    }

                    else
                    {
                        return CreateIfNotExists("InputKeyword").Trim('\n');
                    }
                }

                catch
                {
                    return defaultInputKeyword;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("InputKeyword", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// The stored default is True, but the catch returns false. A missing key therefore reads
        /// as true, while a read or parse failure reads as false.
        /// </summary>
        public bool IsEnableInputKeyword
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsEnableInputKeyword");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsEnableInputKeyword"));
                    }
                }

                catch
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableInputKeyword", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// Same split as IsEnableInputKeyword: true when the key is newly created, false when the
        /// file or text cannot be read.
        /// </summary>
        public bool IsEnableCostForVolume
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsEnableCostForVolume");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsEnableCostForVolume"));
                    }
                }

                catch
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableCostForVolume", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// An int with default 80 that is not range checked. Text such as 12.5 fails int.Parse and
        /// returns the default.
        /// </summary>
        public int CostForVolumeLevel
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "CostForVolumeLevel");

                    if (null != res)
                    {
                        return int.Parse(res.Value);
                    }

                    else
                    {
                        return int.Parse(CreateIfNotExists("CostForVolumeLevel"));
                    }
                }

                catch
                {
                    return dafaultCostForVolumeLevel;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("CostForVolumeLevel", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// A uint with default 10. A negative value in the file fails to parse and yields the
        /// default.
        /// </summary>
        public uint CostForVolume
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "CostForVolume");

                    if (null != res)
                    {
                        return uint.Parse(res.Value);
                    }

                    else
                    {
                        return uint.Parse(CreateIfNotExists("CostForVolume"));
                    }
                }

                catch
                {
                    return dafaultCostForVolume;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("CostForVolume", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// DefaultValues has no entry for this key. When the element is absent, CreateIfNotExists
        /// throws KeyNotFoundException before saving, and the getter returns true from its catch.
        /// The element appears in the file only after the setter writes it.
        /// </summary>
        public bool IsSetCostVolumeToMax
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsSetCostVolumeToMax");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsSetCostVolumeToMax"));
                    }
                }

                catch
                {
                    return true;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsSetCostVolumeToMax", value);
                }

                catch { }
            }
        }

        /// <summary>
        /// Also missing from DefaultValues, so until the setter writes the element the getter
        /// reaches its catch and returns false.
        /// </summary>
        public bool IsEnableCostForTime
        {
            get
            {
                try
                {
                    ReadXml();
                    var res = AllInFile.Find(x => x.Name == "IsEnableCostForTime");

                    if (null != res)
                    {
                        return bool.Parse(res.Value);
                    }

                    else
                    {
                        return bool.Parse(CreateIfNotExists("IsEnableCostForTime"));
                    }
                }

                catch
                {
                    return false;
                }
            }

            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableCostForTime", value);
                }

                catch { }
            }
        }


        #region privatemetods
        /// <summary>
        /// Name must be a key of DefaultValues and a valid XML element name; otherwise it throws
        /// before the file is saved. The document is loaded fresh from disk, so the append lands on
        /// the current file contents. AllInFile is not updated here; only the next ReadXml sees the
        /// new key.
        /// </summary>
        private string CreateIfNotExists(string Name)
        {
            CreateXml();

            var xd = new XmlDocument();
            xd.Load(configPath);

            var setting = xd.CreateElement(Name);
            setting.InnerText = DefaultValues[Name];

            xd.DocumentElement.AppendChild(setting);
            xd.Save(configPath);

            return DefaultValues[Name];
        }

        /// <summary>
        /// Same load, append and save as the overload above, but with caller-supplied text.
        /// UpdateOrCreateValue uses it when the element is missing.
        /// </summary>
        private string CreateIfNotExists(string Name, string Value)
        {
            CreateXml();

            var xd = new XmlDocument();
            xd.Load(configPath);

            var setting = xd.CreateElement(Name);
            setting.InnerText = Value;

            xd.DocumentElement.AppendChild(setting);
            xd.Save(configPath);

            return Value;
        }

        /// <summary>
        /// Value is converted with ToString, so bools become True or False and numbers become
        /// digits. A null Value throws NullReferenceException, which the setters swallow, leaving
        /// the file unchanged.
        /// </summary>
        private void UpdateOrCreateValue(string Name, object Value)
        {
            CreateXml();

            var xd = new XmlDocument();
            xd.Load(configPath);

            var res = xd.GetElementsByTagName(Name);
            if (null == res)
            {
                CreateIfNotExists(Name, Value.ToString());
                return;
            }

            else
            {
                // Only the first element with this tag is rewritten. Later duplicates keep their
                // old text, and the getters, which also use the first entry, never read them.
                if (res.Count != 0)
                {
                    res[0].InnerText = Value.ToString();
                }

                else
                {
                    // The overload loads, appends and saves on its own. Returning here avoids
                    // saving xd, which was loaded before the append and would overwrite the file
                    // without the new element.
                    CreateIfNotExists(Name, Value.ToString());
                    return;
                }
            }

            // Reached only on the update path. XmlDocument.Save rewrites the whole file from the
            // in-memory document.
            xd.Save(configPath);
        }

        /// <summary>
        /// Walks every node with a forward-only reader. For each element not named Settings, at any
        /// depth, it records the name and the value of the very next node. For an element like
        /// &lt;CostSong&gt;10&lt;/CostSong&gt;, that next node is the text 10.
        /// </summary>
        private void ReadXml()
        {
            CreateXml();

            // Cleared first so that entries from the previous read, including keys removed from
            // the file since then, do not linger.
            AllInFile.Clear();
            using (var reader = XmlReader.Create(configPath))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name != "Settings")
                        {
                            string Name = reader.Name;
                            string Value = string.Empty;
                            // For an element with no text, the value of the following node is
                            // stored instead, usually empty. Numeric and bool getters then fail to
                            // parse it and return their catch values. If the reader hits the end
                            // of input, Value stays empty.
                            if (reader.Read())
                                Value = reader.Value;

                            AllInFile.Add(new OneSetting(Name, Value));
                        }
                    }
                }
                reader.Close();
            }
        }

        /// <summary>
        /// Creates the file only when it is absent, writing an XML declaration and an empty
        /// Settings root. The other methods call this first so that Load, XmlReader.Create and
        /// AppendChild on DocumentElement find a document with a root. An existing file is never
        /// checked, so a malformed one makes reads throw and getters return their catch values.
        /// </summary>
        private void CreateXml()
        {

            if (!File.Exists(configPath))
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(configPath))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("Settings");
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndDocument();
                    xmlWriter.Close();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// A plain name and value pair. Both properties stay null until set, since there is no
    /// constructor.
    /// </summary>
    public class Setting
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}

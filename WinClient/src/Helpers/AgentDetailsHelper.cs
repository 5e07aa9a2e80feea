/*
 * Holds six agent detail strings read from config\agentdetails.xml and exposes them as static
 * properties. The static constructor deserializes the file once. If the file is missing or
 * unreadable, the first property read builds a dictionary with all six keys set to empty.
 * CreateAgentDetailsDictionary replaces the stored values and writes them back to the same file.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using pelranix;

namespace WinClient.Helpers
{
    public class AgentDetailsHelper
    {
        /// <summary>
        /// Resolved from the working folder when the class initializes, so a later change of
        /// working folder does not move it.
        /// </summary>
        private static readonly string AgentDetailsFilePath = ((System.Environment.CurrentDirectory)) + @"\config\agentdetails.xml";

        private const string PerformerKeyName = "Performer";
        private const string PerformerTynKeyName = "Performer_TYN";
        private const string OwnerPhoneKeyName = "Owner_Phone";
        private const string AddressKeyName = "Address";
        private const string AddCheckTextKeyName = "AddCheckText";
        private const string SupportPhoneKeyName = "SupportPhone";



        /// <summary>
        /// Each getter returns the stored value, or an empty string when its key is absent, as it
        /// can be in a file saved with fewer keys.
        /// </summary>
        public static string PerformerName
        {
            get
            {
                if (((Dictionary<string, string>) AgentDetailsDictionary).ContainsKey(PerformerKeyName))
                {
                    return AgentDetailsDictionary[PerformerKeyName];
                }
                return string.Empty;
            }
        }

        public static string PerformerTynName
        {
            get
            {
                if (((Dictionary<string, string>)AgentDetailsDictionary).ContainsKey(PerformerTynKeyName))
                {
                    return AgentDetailsDictionary[PerformerTynKeyName];
                }
                return string.Empty;
            }
        }

        public static string OwnerPhoneName
        {
            get
            {
                if (((Dictionary<string, string>)AgentDetailsDictionary).ContainsKey(OwnerPhoneKeyName))
                {
                    return AgentDetailsDictionary[OwnerPhoneKeyName];
                }
                return string.Empty;
            }
        }

        public static string AddressName
        {
            get
            {
                if (((Dictionary<string, string>)AgentDetailsDictionary).ContainsKey(AddressKeyName))
                {
                    return AgentDetailsDictionary[AddressKeyName];
                }
                return string.Empty;
            }
        }

        public static string AddCheckTextName
        {
            get
            {
                if (((Dictionary<string, string>)AgentDetailsDictionary).ContainsKey(AddCheckTextKeyName))
                {
                    return AgentDetailsDictionary[AddCheckTextKeyName];
                }
                return string.Empty;
            }
        }

        public static string SupportPhoneName
        {
            get
            {
                if (((Dictionary<string, string>)AgentDetailsDictionary).ContainsKey(SupportPhoneKeyName))
                {
                    return AgentDetailsDictionary[SupportPhoneKeyName];
                }
                return string.Empty;
            }
        }


        //---------- STATIC CTOR --------//
        static AgentDetailsHelper()
        {
            // Any failure, a malformed file included, is swallowed and leaves the dictionary null,
            // so the getters fall back to empty values.
            TextReader xmlreader = null;
            try
            {
                if (File.Exists(AgentDetailsFilePath))
                {
                    var xmlserializer = new XmlSerializer(typeof(SerializableDictionary<string, string>));
                    xmlreader = new StreamReader(AgentDetailsFilePath);
                    // The reader rejects documents that contain a DTD and resolves no external
                    // resources while deserializing.
                    var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (var safeReader = XmlReader.Create(xmlreader, settings))
                    {
                        _agentdetailsdictonary =
                            (SerializableDictionary<string, string>)xmlserializer.Deserialize(safeReader);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Closed here rather than by the using block, which wraps only the XmlReader built
                // on top of it.
                if (xmlreader != null) xmlreader.Close();
            }
        }

        private static SerializableDictionary<string, string> _agentdetailsdictonary;
        /// <summary>
        /// Created lazily and cached, so after a failed load every getter sees the six keys with
        /// empty values.
        /// </summary>
        private static SerializableDictionary<string, string> AgentDetailsDictionary
        {
            get
            {
                if (_agentdetailsdictonary != null)
                {
                    return _agentdetailsdictonary;
                }
                var r = new SerializableDictionary<string, string>
                            {
                                { PerformerKeyName, string.Empty },
                                {PerformerTynKeyName, string.Empty},
                                { OwnerPhoneKeyName, string.Empty },
                                { AddressKeyName, string.Empty },
                                { AddCheckTextKeyName, string.Empty },
                                { SupportPhoneKeyName, string.Empty }
                            };
                _agentdetailsdictonary = r;
                return _agentdetailsdictonary;
            }
        }

        /// <summary>
        /// The in-memory copy is replaced first, so getters see the new values even if the save
        /// below fails silently.
        /// </summary>
        public static void CreateAgentDetailsDictionary(IDictionary<string, string> agentDetails)
        {
            _agentdetailsdictonary = new SerializableDictionary<string, string>(agentDetails);
            SaveAgentDetailsDictionary();
        }

        private static void SaveAgentDetailsDictionary()
        {
            TextWriter textWriter = null;
            try
            {
                var xmlSerializer = new XmlSerializer(typeof(SerializableDictionary<string, string>));
                // StreamWriter overwrites the whole file. A missing config folder or any other
                // write error is swallowed.
                textWriter = new StreamWriter(AgentDetailsFilePath);
                xmlSerializer.Serialize(textWriter, _agentdetailsdictonary);
            }
            catch
            {
            }
            finally
            {
                if (textWriter != null) textWriter.Close();
            }
        } 
    }
}

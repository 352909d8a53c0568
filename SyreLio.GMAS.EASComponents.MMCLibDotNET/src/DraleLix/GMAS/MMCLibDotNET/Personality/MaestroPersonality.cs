/*
 * Loads a device personality XML file into lookup tables: error texts, emergency and drive-abort
 * errors, parameter groups, parameters, feature names, and recorder signal metadata with its
 * categories. LoadPersonality is the entry point. It loads the file into the shared doc field and
 * then runs each reader in a fixed order, and each reader fills its own table from doc. The
 * readers skip entries whose numeric ID fails to parse and keep the first entry when a key
 * repeats. An exception in any step leaves IsLoaded false, and tables filled before that step keep
 * their contents. SignalMetaDataEx adds axis, group, protocol and SDO attributes read from each
 * signal node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DraleLix.Common.EASComponents.Personality;
using System.IO;

namespace DraleLix.GMAS.MMCLibDotNET.Personality
{
    public class MaestroPersonality : PersonalityBase
    {
        /// <summary>
        /// Keyed by parameter type number. ReadParametersList adds each parameter's name to the
        /// name list of the entry for its type.
        /// </summary>
        private Dictionary<int, GroupInfo> _parametersGroupsMapping = new Dictionary<int, GroupInfo>();

        private Dictionary<int, ErrorItem> _emergencyErrorList = new Dictionary<int, ErrorItem>();
        public Dictionary<int, ErrorItem> EmergencyErrorList { get { return this._emergencyErrorList; } }

        private Dictionary<int, ErrorItem> _driveAbortErrorList = new Dictionary<int, ErrorItem>();
        public Dictionary<int, ErrorItem> DriveAbortErrorList { get { return this._driveAbortErrorList; } }

        /// <summary>
        /// Stays null until LoadPersonality sets it, so GetParameterGroup throws if it is called
        /// before a load.
        /// </summary>
        private SortedList<int, string> ParametersGroupsList { get; set; }

        /// <summary>
        /// Shared by every Read method, so LoadPersonality must load it before any of them runs.
        /// </summary>
        private XmlDocument doc;

        public MaestroRecorderSignals MaestroRecorderSignals { get; protected set; }

        private Dictionary<int, string> _featuresDictionary = new Dictionary<int, string>();
        public Dictionary<int, string> FeaturesDictionary 
        {
            get { return _featuresDictionary ; }
            protected set { _featuresDictionary = value; }
        }


        private void ReadErrorsList()
        {
            // Each ErrorString needs ID, Text and Resolution children. A missing child throws
            // NullReferenceException, which LoadPersonality catches, ending the load with IsLoaded
            // false. An ID that isn't an integer only skips that one entry.
            XmlNodeList errorsListXmlNodeList = doc.SelectNodes("Root/Errors/ErrorString");

            if(errorsListXmlNodeList == null)
            {
                return;
            }

            foreach (XmlNode node in errorsListXmlNodeList)
            {
                if ((node is XmlElement))
                {
                    int id;
                    if(int.TryParse(node["ID"].InnerText, out id))
                    {
                        ErrorItem errorItem = new ErrorItem(id, node["Text"].InnerText, node["Resolution"].InnerText);

                        //add error to list
                        if (ErrorsList.ContainsKey(id) == false)
                        {
                            // A repeated ID keeps its first entry. The list isn't cleared here, so
                            // loading a second time keeps the earlier texts for IDs that appear
                            // again.
                            ErrorsList.Add(id, errorItem);
                        }
                    }
                }
            }
        }

        private void ReadEmergencyErrorList()
        {
            // Only direct element children of Drive_Emergency are read, since comments and text
            // fail the XmlElement test. The same ID, Text and Resolution rules as in
            // ReadErrorsList apply.
            XmlNode eNode = doc.SelectSingleNode("Root/Drive_Emergency");
            if(eNode == null)
            {
                return;
            }
            foreach (XmlNode node in eNode)
            {
                if ((node is XmlElement))
                {
                    int id ;
                    if(int.TryParse(node["ID"].InnerText, out id))
                    {
                        ErrorItem errorItem = new ErrorItem(id, node["Text"].InnerText, node["Resolution"].InnerText);


                        if (EmergencyErrorList.ContainsKey(id) == false)
                        {
                            EmergencyErrorList.Add(id, errorItem);
                        }
                    }
                }
            }
        }


      

        private void ReadFeaturesList()
        {
            // Only the first Features element is read. Its children carry ID and Name as
            // attributes, and a missing attribute throws and aborts the load.
            XmlNodeList errorsListXmlNodeList = doc.SelectNodes("Root/Features");

            if (errorsListXmlNodeList == null || errorsListXmlNodeList.Count <= 0)
            {
                return;
            }

            foreach (XmlNode node in errorsListXmlNodeList.Item(0).ChildNodes)
            {
                if ((node is XmlElement))
                {
                    int id;
                    if (int.TryParse(node.Attributes["ID"].Value, out id))
                    {
                        string name = node.Attributes["Name"].Value;

                        if (_featuresDictionary.ContainsKey(id) == false)
                        {
                            // Maps feature ID to feature name. ContainesFeature searches the
                            // names.
                            _featuresDictionary.Add(id, name);
                        }
                    }
                }
            }
        }

        private void ReadDriveAbortErrorList()
        {
            // Follows the same rules as the emergency list: direct element children only, integer
            // IDs, and the first entry wins for a repeated ID.
            XmlNode eNode = doc.SelectSingleNode("Root/Drive_Abort");
            if (eNode == null)
            {
                return;
            }
            foreach (XmlNode node in eNode)
            {
                if ((node is XmlElement))
                {
                    int id;
                    if (int.TryParse(node["ID"].InnerText, out id))
                    {
                        ErrorItem errorItem = new ErrorItem(id, node["Text"].InnerText, node["Resolution"].InnerText);


                        if (DriveAbortErrorList.ContainsKey(id) == false)
                        {
                            DriveAbortErrorList.Add(id, errorItem);
                        }
                    }
                }
            }
        }

        private SortedList<int, string> ReadParametersGroupsList()
        {
            // Group elements carry Number and Name attributes. The SortedList keeps the groups
            // ordered by number, and a repeated number keeps its first name.
            XmlNode pgNode = doc.SelectSingleNode("Root/Parameters/ParameterGroups");
            SortedList<int, string> ret = new SortedList<int, string>();
            if(pgNode != null)
            {
                foreach (XmlNode node in pgNode.ChildNodes)
                {
                    if ((node is XmlElement))
                    {
                        int number;
                        if (int.TryParse(node.Attributes.GetNamedItem("Number").InnerText, out number))
                        {
                            string name = node.Attributes.GetNamedItem("Name").InnerText;
                            if (ret.ContainsKey(number) == false)
                            {
                                ret.Add(number, name);
                            }
                        }
                    }
                }
            }
            return ret;
        }

        private string ReadVersion()
        {
            // Returns null when there is no Root/RecorderSignal/Gmas node, and an empty string
            // when that node has no Version attribute.
            XmlNode versionNode = doc.SelectSingleNode("Root/RecorderSignal/Gmas");
            if (versionNode == null)
            {
                return null;
            }
            XmlNode ver = versionNode.Attributes.GetNamedItem("Version");
            
            string verText = string.Empty;

            if (ver != null)
            {
                verText = ver.InnerText;
            }


            return verText;
        }

        private Dictionary<string, ParameterBase> ReadParametersList()
        {
            XmlNode pgNode = doc.SelectSingleNode("Root/Parameters/ParameterList");
            Dictionary<string, ParameterBase> ret = new Dictionary<string, ParameterBase>();
            if (pgNode != null)
            {
                foreach (XmlNode node in pgNode.ChildNodes)
                {
                    if ((node is XmlElement))
                    {
                        // The result is keyed by parameter name, so a repeated name keeps its
                        // first definition. The group name list still receives each name once.
                        var param = MaestroParameter.FromXmlNode(node);

                        
                        GroupInfo info;
                        if(_parametersGroupsMapping.TryGetValue(param.ParameterType, out info))
                        {
                            if (info.ParametersNames.Contains(param.ParameterName) == false)
                            {
                                info.ParametersNames.Add(param.ParameterName);
                            }
                        }
                        if (ret.ContainsKey(param.ParameterName) == false)
                        {
                            ret.Add(param.ParameterName, param);
                        }

                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns null for a group number that isn't in the list.
        /// </summary>
        public override string GetParameterGroup(int parameterGroupNumber)
        {
            string ret;
            if(ParametersGroupsList.TryGetValue(parameterGroupNumber, out ret))
            {
                return ret;
            }
            return null;
        }

        public override bool LoadPersonality(string path)
        {
            _path = path;

            // The existence check sits outside the try, so a missing file throws to the caller
            // instead of returning false.
            if (!File.Exists(_path))
                throw new Exception("GMAS Personality file " + _path + " is absent");

            this.IsLoaded = false;
            //Load xml
            this.doc = new XmlDocument();
            try
            {
                doc.Load(_path);

                // All readers read the same doc in this order. If a later step throws, the tables
                // filled by earlier steps stay filled.
                ReadErrorsList();

                // Version is set early, so it keeps its value even if a later reader fails.
                this.Version = ReadVersion();



                ReadEmergencyErrorList();
                this.ParametersGroupsList = ReadParametersGroupsList();
                this.ParametersDictionary = ReadParametersList();

                ReadFeaturesList();

                ReadDriveAbortErrorList();
                // LoadRecorderParameters runs for its effect on MaestroRecorderSignals. The next
                // line sets IsLoaded to true whenever the whole sequence finishes without
                // throwing.
                this.IsLoaded &= LoadRecorderParameters();
                this.IsLoaded = true;



            }
            catch(Exception)
            {
                var ver = this.Version;
                // Any exception, from XML parsing or from a reader, ends up here. The method then
                // returns false instead of throwing.
                this.IsLoaded = false;
            }


            return this.IsLoaded;
        }


        public bool ContainesFeature(string featureName)
        {
            // Matches by feature name, not by ID, by scanning the values. A null or empty table
            // gives false.
            if (FeaturesDictionary != null && FeaturesDictionary.Count > 0 && FeaturesDictionary.ContainsValue(featureName))
            {
                return true ;
            }

            return false ;

        }


        public MaestroPersonality()
        {
        }

        #region Recorder Signals
        private bool LoadRecorderParameters()
        {
            // Each load creates a fresh signals object that replaces any earlier one.
            MaestroRecorderSignals = new MaestroRecorderSignals();

            XmlNode personalityRootXmlNode = doc.SelectSingleNode("Root");
            if (personalityRootXmlNode == null)
            {
                return false;
            }

            // load recorder categories
            XmlNode catsXmlNode = personalityRootXmlNode.SelectSingleNode("RECORDERCATEGORIES");
            if (catsXmlNode != null) //load cats
            {
                //get cat list as xml node
                XmlNodeList catsList = catsXmlNode.SelectNodes("CAT");
                if(catsList != null)
                {                     
                    foreach (XmlNode node in catsList)
                    {
                        if (node.Attributes != null)
                        {
                            // get type
                            XmlNode attrib = node.Attributes.GetNamedItem("Name");
                            string attribName = (attrib != null) ? attrib.Value : string.Empty;
                            // get category number
                            attrib = node.Attributes.GetNamedItem("Number");
                            int attribValNum = 0;
                            // TryParse leaves 0 when Number is missing or unparsable, so such a
                            // category maps to 0.
                            Int32.TryParse((attrib != null) ? attrib.Value : string.Empty, out attribValNum);

                            // Dictionary.Add throws on a repeated Name, which aborts the whole
                            // load.
                            MaestroRecorderSignals.RecCategoriesList.Add(attribName, attribValNum);

                            //get category order
                            attrib = node.Attributes.GetNamedItem("DisplayOrder");
                            // A missing DisplayOrder also parses to 0. For example, two CAT
                            // elements without it both use key 0, so the second Add throws.
                            Int32.TryParse((attrib != null) ? attrib.Value : string.Empty, out attribValNum);
                            MaestroRecorderSignals.RecOrderList.Add(attribValNum, attribName);
                        }
                    }
                }
            }
            XmlNode recorderSignalXmlNode = personalityRootXmlNode.SelectSingleNode("RecorderSignal");
            // When RecorderSignal has a Gmas child, signals come from the children of
            // RecorderSignal's children. Otherwise every child of every top-level Root section,
            // errors and parameters included, is read as a signal node.
            if (recorderSignalXmlNode != null && recorderSignalXmlNode.SelectSingleNode("Gmas") != null)
            {
                personalityRootXmlNode = recorderSignalXmlNode;
            }


            foreach (XmlNode node in personalityRootXmlNode.ChildNodes)
            {
                DeviceSignalMetaData(node);
            }

            return true;
        }

        private void DeviceSignalMetaData(XmlNode xmlnode)
        {
            foreach (XmlNode childNode in xmlnode.ChildNodes)
            {
                // Comment nodes are skipped. Every other child node, text nodes included, becomes
                // signal metadata.
                if (childNode.Name.Equals("#comment"))
                {
                    continue;
                }

                SignalMetaDataEx signalMetaData = new SignalMetaDataEx(childNode);

                // The first node with a given SignalId is kept and later ones are dropped.
                if (!MaestroRecorderSignals.SignalMetaDataDictionary.ContainsKey(signalMetaData.SignalId))
                {
                    MaestroRecorderSignals.SignalMetaDataDictionary.Add(signalMetaData.SignalId, signalMetaData);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds the tables that LoadRecorderParameters fills: signal ID to metadata, category name to
    /// number, and display order to category name.
    /// </summary>
    public class MaestroRecorderSignals
    {
        public Dictionary<int, SignalMetaDataEx> SignalMetaDataDictionary { get; set; }
        public Dictionary<string, int> RecCategoriesList { get; set; }
        public Dictionary<int, string> RecOrderList { get; set; }

        public MaestroRecorderSignals()
        {
            SignalMetaDataDictionary = new Dictionary<int, SignalMetaDataEx>();
            RecCategoriesList = new Dictionary<string, int>();
            RecOrderList = new Dictionary<int, string>();
        }
    }

    public class SignalMetaDataEx : SignalMetaData
    {
        public bool InAxes { get; set; }
        public string SDOIndex { get; set; }
        public bool InGroup { get; set; } // In_Group
        public bool InIO { get; set; }
        public int IndexAxisOrGroup { get; set; }
        public int Protocols { get; set; }

        public SignalMetaDataEx()
            : base(0, 0, 8, string.Empty)
        {
            IndexAxisOrGroup = 0;
        }

        public SignalMetaDataEx(int number, int type, int size, string name)
            : base(number, type, size, name)
        {
            IndexAxisOrGroup = 0;
        }

        public SignalMetaDataEx(XmlNode xmlchildnode)
            : base(xmlchildnode)
        {
            // Attributes is null for non-element nodes, and then every extension property keeps
            // its default.
            if(xmlchildnode.Attributes != null)
            {
                var attrib = xmlchildnode.Attributes.GetNamedItem("In_Axes");
                // A missing In_Axes counts as True, and In_Group below works the same way. A value
                // that Boolean.TryParse rejects, such as yes, gives false.
                String rettext = (attrib != null) ? attrib.Value : "True";
                Boolean bol;
                Boolean.TryParse(rettext, out bol);
                this.InAxes = bol;

                attrib = xmlchildnode.Attributes.GetNamedItem("In_Group");
                rettext = (attrib != null) ? attrib.Value : "True";
                Boolean.TryParse(rettext, out bol);
                this.InGroup = bol;

                attrib = xmlchildnode.Attributes.GetNamedItem("Protocols");
                // A missing Protocols attribute gives 0, and an unparsable value also gives 0.
                rettext = (attrib != null) ? attrib.Value : "0";
                int protocols;
                Int32.TryParse(rettext, out protocols);
                this.Protocols = protocols;

                rettext = xmlchildnode.Attributes.GetNamedItem("Display")?.Value;
                // HexDisplay changes only when Display is present and non-empty. HEX in any letter
                // case sets it true, and any other text sets it false.
                if(!string.IsNullOrEmpty(rettext))
                {
                    this.HexDisplay = rettext.Equals("HEX", StringComparison.InvariantCultureIgnoreCase);
                }

                // InIO is true when bit 2 or bit 3 of Protocols is set. For example, 4, 8 or 12
                // give true, while 1, 2 or 3 give false.
                this.InIO = (this.Protocols & 0xC) > 0;
                if(xmlchildnode.Attributes != null)
                {
                    attrib = xmlchildnode.Attributes.GetNamedItem("SDO_Index");
                    if (attrib != null)
                    {
                        SDOIndex = attrib.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the base fields listed here. Clone uses it to wrap the base class's copy.
        /// </summary>
        private SignalMetaDataEx(SignalMetaData signalMetaData)
        {
            this.BaseName = signalMetaData.BaseName;
            this.Cat = signalMetaData.Cat;
            this.Name = signalMetaData.Name;
            this.NameGroup = signalMetaData.NameGroup;
            this.NameUnit = signalMetaData.NameUnit;
            this.NameUser = signalMetaData.NameUser;

            this.SignalIndex = signalMetaData.SignalIndex;
            this.SignalId = signalMetaData.SignalId;
            this.SignalSize = signalMetaData.SignalSize;
            this.SignalType = signalMetaData.SignalType;
            this.HexDisplay = signalMetaData.HexDisplay;
        
        }

        /// <summary>
        /// This hides the base Clone rather than overriding it, so a call made through a
        /// SignalMetaData reference returns the base type's copy.
        /// </summary>
        public new SignalMetaDataEx Clone()
        {
            SignalMetaDataEx clone = new SignalMetaDataEx(base.Clone())
            {
                InAxes = this.InAxes,
                InGroup = this.InGroup,
                InIO = this.InIO,
                IndexAxisOrGroup = this.IndexAxisOrGroup,
                SlaveRelated = this.SlaveRelated,
                SDOIndex = SDOIndex
            };
            return clone;
        }

        /// <summary>
        /// Compares the base fields plus four of the extension properties. SDOIndex and Protocols
        /// are not compared, so two signals that differ only in those count as equal.
        /// </summary>
        public bool Equals(SignalMetaDataEx other)
        {
            return other != null && 
                base.Equals(other) &&
                InAxes == other.InAxes &&
                InGroup == other.InGroup &&
                this.InIO == other.InIO && 
                 this.IndexAxisOrGroup == other.IndexAxisOrGroup;
        }

        /// <summary>
        /// The size is SignalSize as stored, with no adjustment.
        /// </summary>
        protected override int GetActualSize()
        {
            return this.SignalSize;
        }
    }
}

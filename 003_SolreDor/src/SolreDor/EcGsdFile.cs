using App.Strings;
using SolreDor;
using DraneZa.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.XPath;

namespace SolreDor
{
    /// <summary>
    /// the gateway specific gsd-file utility class.
    /// Can be used to parse the gsd-file content into a readable data structure.
    /// </summary>
    public class EcGsdFile
    {
        #region struct member #########################################################################
        /// <summary>
        /// Represents a pair of slot and module used for assigning modules to a slot.
        /// </summary>
        public class SlotModulePair
        {
            /// <summary>
            /// Gets or sets the slot number.
            /// </summary>
            /// <value>
            /// The slot number.
            /// </value>
            public byte SlotNumber { get; set; }

            /// <summary>
            /// Gets or sets the module reference.
            /// </summary>
            /// <value>
            /// The module reference.
            /// </value>
            public ushort ModuleReference { get; set; }

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String" /> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                return String.Format("{0} - 0x{1:X4}", SlotNumber, ModuleReference);
            }
        }

        /// <summary>
        /// Represents a process input or output data module of a specific module in bytes.
        /// </summary>
        public class ModulePdo
        {
            /// <summary>
            /// input or output
            /// </summary>
            public bool IsOutput { get; set; }
            /// <summary>
            /// length of PDO data
            /// </summary>
            public byte Length { get; set; }
            public bool Words { get; set; }

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String" /> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                return String.Format("{0} {1} {2}", Length, Words ? StringTable.GetString123() : StringTable.GetString122(), IsOutput ? "Output" : "Input");
            }
        }

        /// <summary>
        /// describes a specific module entry by its config, name and module reference number
        /// </summary>
        public class Module
        {
            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>
            /// The module name.
            /// </value>
            public string Name { get; set; }
            /// <summary>
            /// Gets or sets the module reference number.
            /// </summary>
            /// <value>
            /// The module reference number.
            /// </value>
            public string ModuleReference { get; set; }
            /// <summary>
            /// Gets or sets the configuration.
            /// </summary>
            /// <value>
            /// The module configuration.
            /// </value>
            public string Config { get; set; }
            /// <summary>
            /// Gets a value indicating whether this module is a preset module or can be plugged separately.
            /// </summary>
            /// <value>
            ///   <c>true</c> if the module is a preset module, i.e. fixed part of the station; otherwise, <c>false</c>.
            /// </value>
            public bool? Preset { get; set; }
        }

        /// <summary>
        /// Describes a specific detailed parameter data entry
        /// </summary>
        public class PrmDataEntry
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public int TextRef { get; set; }
            public EPrmDataType Type { get; set; }
            public string Value { get; set; }
            public string BitStart { get; set; }
            public string BitEnd { get; set; }
            public string Range { get; set; }
            public string EnumValues { get; set; }
            /// <summary>
            /// Gets the module ids.
            /// </summary>
            /// <value>
            /// The used module ids (in 1-n notation).
            /// </value>
            public int[] ModuleIds { get; set; }

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String" /> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                return (Name ?? StringTable.GetString265()) + StringTable.GetString271() + (ModuleIds != null ? String.Join(StringTable.GetString105(), ModuleIds) : StringTable.GetString265()) + StringTable.GetString57();
            }
        }

        /// <summary>
        /// Describes a specific slot entry which itself is used for assigning modules
        /// </summary>
        public class SlotDefinitionEntry
        {
            public byte Id { get; set; }
            public string Name { get; set; }
            public string Value { get; set; }
            public string Range { get; set; }

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String" /> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                return (Name ?? StringTable.GetString265()) + StringTable.GetString271() + Id + StringTable.GetString57();
            }
        }

        /// <summary>
        /// Describes a specific usr_prm_data_definition value modifying entry
        /// NOTE: Safety and Extended are dependent child entries of a specific UserPrmData_ID
        /// </summary>
        public class ExtUserDataEntry
        {
            public string Position;
            public EExtUserDataType Type;
        }

        /// <summary>
        /// Describes a specific unitclass dependend ext_user_prm_data_const entry
        /// </summary>
        public class ExtUserDataConstEntry : ExtUserDataEntry
        {
            public string Offset;
            public string PrmData;

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String" /> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                string type = StringTable.GetString58();
                if (Type == EExtUserDataType.EExtended)
                {
                    type = StringTable.GetString61();
                }
                else if (Type == EExtUserDataType.ESafety)
                {
                    type = StringTable.GetString60();
                }
                return String.Format("Ext_User_Prm_Data_Const ({0}, {1}, {2})", Offset, PrmData, type);
            }
        }

        /// <summary>
        /// Describes a specific unitclass dependend ext_user_prm_data_ref entry
        /// </summary>
        public class ExtUserDataRefEntry : ExtUserDataEntry
        {
            public string Offset;
            public string Number;

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String" /> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                string type = StringTable.GetString58();
                if (Type == EExtUserDataType.EExtended)
                {
                    type = StringTable.GetString61();
                }
                else if (Type == EExtUserDataType.ESafety)
                {
                    type = StringTable.GetString60();
                }
                return String.Format("Ext_User_Prm_Data_Ref ({0}, {1}, {2})", Offset, Number, type);
            }
        }
        /// <summary>
        /// _Extened_ = Extended parameter with an _independent_ module reference, only available from Module  <br />
        /// _Default_ = make the parameter setting default, only available from Module <br />
        /// _Safety_ = Safety Extended Configuration, only available  from Module
        /// </summary>
        public enum EExtUserDataType
        {
            EDefault,
            ESafety,
            EExtended,
        }

        /// <summary>
        /// gsd-file prm_data entry type
        /// </summary>
        public enum EPrmDataType
        {
            EUnknown,
            EUnsigned8,
            EUnsigned16,
            EUnsigned32,
            ESigned8,
            ESigned16,
            ESigned32,
            EBit,
            EBitArea,
            // constant parameter data (Ext_User_Prm_Data_Const), no data type
            ENone
        }
        #endregion #######################################################################################
        #region constructors ##########################################################################
        #endregion #######################################################################################
        #region properties ############################################################################
        /// <summary>
        /// Gets or sets the gsd revision.
        /// </summary>
        /// <value>
        /// The gsd revision.
        /// </value>
        public byte GsdRevision { get; set; }

        /// <summary>
        /// Gets or sets the vendor device identifier.
        /// </summary>
        /// <value>
        /// The vendor device identifier.
        /// </value>
        public string VendorName { get; set; }

        /// <summary>
        /// Gets or sets the hardware identifier.
        /// </summary>
        /// <value>
        /// The hardware identifier.
        /// </value>
        public string ModelName { get; set; }

        /// <summary>
        /// Gets or sets the firmware identifier.
        /// </summary>
        /// <value>
        /// The firmware identifier.
        /// </value>
        public string Revision { get; set; }

        /// <summary>
        /// Gets or sets the revision/ident-number.
        /// </summary>
        /// <value>
        /// The ident number.
        /// </value>
        public uint IdentNumber { get; set; }

        /// <summary>
        /// Gets or sets the maximum diag data len.
        /// </summary>
        /// <value>
        /// The maximum diag data len.
        /// </value>
        public byte MaxDiagDataLen { get; set; }

        /// <summary>
        /// Gets or sets the maximum initiate pdu length.
        /// </summary>
        /// <value>
        /// The maximum initiate pdu length.
        /// </value>
        public byte MaxInitiatePduLength { get; set; }

        /// <summary>
        /// Gets or sets the timeout monitoring time interval.
        /// </summary>
        /// <value>
        /// The C1 response timeout.
        /// </value>
        public UInt16 C1ResponseTimeout { get; set; }

        /// <summary>
        /// Gets or sets the maximum count of pluggable modules.
        /// </summary>
        /// <value>
        /// The maximum count of pluggable modules.
        /// </value>
        public byte MaxModule { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="EcGsdFile"/> is indeed modular at all, i.e. support freely pluggable modules.
        /// </summary>
        public bool? ModularStation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 2*Mod_Count must exist as Module-entries with modules in the same sequence as in Modular Station.
        /// </summary>
        public bool? FixPresetModules { get; set; }

        /// <summary>
        /// Gets or sets the modules.
        /// </summary>
        /// <value>
        /// The modules.
        /// </value>
        public Module[] Modules { get; set; }

        /// <summary>
        /// Gets or sets the prm data.
        /// </summary>
        /// <value>
        /// The detailed prm data.
        /// </value>
        public PrmDataEntry[] PrmData { get; set; }

        /// <summary>
        /// Gets or sets the slot definition.
        /// </summary>
        /// <value>
        /// The slot definition.
        /// </value>
        public SlotDefinitionEntry[] SlotDefinition { get; set; }

        /// <summary>
        /// Gets or sets the user configuration (specific) prm data.
        /// </summary>
        /// <value>
        /// The ext user data const.
        /// </value>
        public ExtUserDataConstEntry[] ExtUserDataConst { get; set; }

        /// <summary>
        /// Gets or sets the user configuration (Dependent_on_Modules) prm data.
        /// </summary>
        /// <value>
        /// The ext user data ref.
        /// </value>
        public ExtUserDataRefEntry[] ExtUserDataRef { get; set; }
        #endregion #######################################################################################
        #region methods ###############################################################################
        public static bool IsValid(byte[] bytes)
        {
            try
            {
                var encoding = Encoding.GetEncoding(StringTable.GetString39());
                using (var reader = new StreamReader(new MemoryStream(bytes), encoding))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Trim().ToUpper().Equals(StringTable.GetString40()))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static bool Parse(byte[] bytes, out EcGsdFile gsdContent, out string gsdErrMsg)
        {
            return parse(bytes, out gsdContent, out gsdErrMsg);
        }

        IDictionary<int, int> _modulesExtUserDataConst = new Dictionary<int, int>();
        IDictionary<int, int> _modulesExtUserDataRef = new Dictionary<int, int>();

        static bool parse(byte[] content, out EcGsdFile gsdContent, out string gsdErrMsg)
        {
            gsdContent = null;
            gsdErrMsg = null;

            var parser = new SyvoLioGatewayEl6731Base.D();
            try
            {
                gsdContent = new EcGsdFile();

                //  set default (===1) if not defined in the gsd file
                gsdContent.GsdRevision = 1;

                bool err = parser.A(content);

                if (!err)
                {
                    gsdErrMsg = StringTable.GetString41();
                    return false;
                }

                foreach (var pair in parser.arn)
                {
                    if (pair.Key.Equals(StringTable.GetString42(), StringComparison.InvariantCultureIgnoreCase))
                        gsdContent.GsdRevision = (byte)(EcXmlUtility.ParseHexUInt32B(pair.Value, null, null) ?? 1);
                    else if (pair.Key.Equals(StringTable.GetString43(), StringComparison.InvariantCultureIgnoreCase))
                        gsdContent.VendorName = pair.Value.Trim('"');
                    else if (pair.Key.Equals(StringTable.GetString44(), StringComparison.InvariantCultureIgnoreCase))
                        gsdContent.ModelName = pair.Value.Trim('"');
                    else if (pair.Key.Equals(StringTable.GetString45(), StringComparison.InvariantCultureIgnoreCase))
                        gsdContent.Revision = pair.Value.Trim('"');
                    else if (pair.Key.Equals(StringTable.GetString46(), StringComparison.InvariantCultureIgnoreCase))
                        gsdContent.IdentNumber = EcXmlUtility.ParseHexUInt32(pair.Value, (IEcSerializationInfo)null, (XPathNavigator)null);
                    else if (pair.Key.Equals(StringTable.GetString47(), StringComparison.InvariantCultureIgnoreCase))
                        gsdContent.MaxDiagDataLen = (byte)(EcXmlUtility.ParseHexUInt32B(pair.Value, null, null) ?? 0);
                    else if (pair.Key.Equals(StringTable.GetString48(), StringComparison.InvariantCultureIgnoreCase))
                        gsdContent.MaxInitiatePduLength = (byte)(EcXmlUtility.ParseHexUInt32B(pair.Value, null, null) ?? 0);
                    else if (pair.Key.Equals(StringTable.GetString49(), StringComparison.InvariantCultureIgnoreCase))
                        gsdContent.C1ResponseTimeout = (ushort)(EcXmlUtility.ParseHexUInt32B(pair.Value, null, null) ?? 0);
                    else if (pair.Key.Equals(StringTable.GetString50(), StringComparison.InvariantCultureIgnoreCase))
                        gsdContent.MaxModule = (byte)(EcXmlUtility.ParseHexUInt32B(pair.Value, null, null) ?? 0);
                    else if (pair.Key.Equals(StringTable.GetString51(), StringComparison.InvariantCultureIgnoreCase))
                        gsdContent.ModularStation = pair.Value.Equals(StringTable.GetString52());
                    else if (pair.Key.Equals(StringTable.GetString53(), StringComparison.InvariantCultureIgnoreCase))
                        gsdContent.FixPresetModules = pair.Value.Equals(StringTable.GetString52());
                }

                //  parse modules
                gsdContent.Modules = new Module[parser.arp.Count];
                for (int i = 0; i < parser.arp.Count; i++)
                {
                    var words = parser.arp[i][1].Split('"');
                    if (words.Length >= 3)
                    {
                        var m = new Module();
                        m.Name = words[1].Trim();
                        m.Config = words[2].Trim();

                        //  try to get the default module reference number
                        m.ModuleReference = StringTable.GetString22();
                        string initialModuleName = null;
                        for (int j = 2; j < parser.arp[i].Count; j++)
                        {
                            string line = parser.arp[i][j];
                            if (line.Equals(StringTable.GetString54(), StringComparison.InvariantCultureIgnoreCase))
                                continue;

                            int k = line.IndexOf('=');
                            if (k != -1)
                            {
                                string key = line.Substring(0, k).Trim();
                                string value = line.Substring(k + 1).Trim();

                                if (key.Equals(StringTable.GetString55(), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    m.Preset = value.Equals(StringTable.GetString52());
                                }
                            }
                            else if (initialModuleName == null)
                            {
                                initialModuleName = line.Trim();
                            }
                        }
                        if (initialModuleName != null)
                        {
                            m.ModuleReference = initialModuleName;
                        }

                        gsdContent.Modules[i] = m;
                    }
                }

                //  parse prm_data
                gsdContent.PrmData = new PrmDataEntry[parser.aro.Count];
                for (int i = 0; i < parser.aro.Count; i++)
                {
                    var prmData = new PrmDataEntry();
                    prmData.Id = parser.aro[i].A;
                    prmData.Name = parser.aro[i].ark;
                    prmData.TextRef = parser.aro[i].a;
                    prmData.Type = getTypeFrompDataType(parser.aro[i].arl);
                    prmData.Value = parser.aro[i].B;
                    prmData.BitStart = parser.aro[i].b;
                    prmData.BitEnd = parser.aro[i].C;
                    prmData.Range = parser.aro[i].arm;
                    prmData.EnumValues = parser.aro[i].a > 0 ? createEnumValueString(parser, parser.aro[i].a) : null;
                    gsdContent.PrmData[i] = prmData;
                }

                //  parse slot definitions
                var slotDefList = new List<SlotDefinitionEntry>();
                for (int i = 0; i < parser.arq.Count; i++)
                {
                    for (int j = 1; j < parser.arq[i].Count; j++)
                    {
                        if (parser.arq[i][j].StartsWith(StringTable.GetString56(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            int idx = parser.arq[i][j].IndexOf('=');
                            if (idx != -1)
                            {
                                string id = parser.arq[i][j].Substring(0, idx).Substring(5).Replace(StringTable.GetString57(), StringTable.GetString58());
                                string keyVal = parser.arq[i][j].Substring(idx + 1).Trim().Trim('"');
                                int idx2 = keyVal.IndexOf('"');
                                if (idx2 != -1)
                                {
                                    string name = keyVal.Substring(0, idx2).Trim();
                                    var valRangeList = keyVal.Substring(idx2 + 1).Trim();
                                    int idx3 = valRangeList.IndexOf(' ');
                                    if (idx3 != -1)
                                    {
                                        string val = valRangeList.Substring(0, idx3).Trim();
                                        string range = valRangeList.Substring(idx3 + 1).Trim();

                                        SlotDefinitionEntry slot = new SlotDefinitionEntry();
                                        slot.Id = byte.Parse(id);
                                        slot.Name = name;
                                        slot.Value = val;
                                        slot.Range = range;

                                        slotDefList.Add(slot);
                                    }
                                }
                            }

                        }
                    }
                }

                gsdContent.SlotDefinition = slotDefList.ToArray();

                gsdContent.ExtUserDataConst = new ExtUserDataConstEntry[parser.b.Count];
                for (int i = 0; i < parser.b.Count; i++)
                {
                    ExtUserDataConstEntry extUserDataConst = new ExtUserDataConstEntry();

                    extUserDataConst.Offset = parser.b[i][1];
                    extUserDataConst.PrmData = parser.b[i][2].Replace(StringTable.GetString59(), StringTable.GetString58());
                    extUserDataConst.Position = parser.b[i][3];
                    if (parser.b[i][0].StartsWith(StringTable.GetString60(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        extUserDataConst.Type = EExtUserDataType.ESafety;
                    }
                    else if (parser.b[i][0].StartsWith(StringTable.GetString61(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        extUserDataConst.Type = EExtUserDataType.EExtended;
                    }
                    else
                    {
                        extUserDataConst.Type = EExtUserDataType.EDefault;
                    }

                    gsdContent.ExtUserDataConst[i] = extUserDataConst;
                }

                gsdContent.ExtUserDataRef = new ExtUserDataRefEntry[parser.C.Count];
                for (int i = 0; i < parser.C.Count; i++)
                {
                    ExtUserDataRefEntry extUserDataRef = new ExtUserDataRefEntry();

                    extUserDataRef.Offset = parser.C[i][1];
                    extUserDataRef.Number = parser.C[i][2];
                    extUserDataRef.Position = parser.C[i][3];
                    if (parser.C[i][0].StartsWith(StringTable.GetString60(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        extUserDataRef.Type = EExtUserDataType.ESafety;
                    }
                    else if (parser.C[i][0].StartsWith(StringTable.GetString61(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        extUserDataRef.Type = EExtUserDataType.EExtended;
                    }
                    else
                    {
                        extUserDataRef.Type = EExtUserDataType.EDefault;
                    }

                    gsdContent.ExtUserDataRef[i] = extUserDataRef;
                }

                gsdContent._modulesExtUserDataConst = parser.arr;
                gsdContent._modulesExtUserDataRef = parser.ars;

                //  fix module ids into PrmData
                gsdContent.fixModuleIds(parser);

                return true;
            }
            catch (Exception e)
            {
                LogManager.GlobalLogger.LogException(StringTable.GetString62(), e);
                gsdErrMsg = String.Format(StringTable.GetString63(), e.Message, parser.art);
            }
            return false;
        }

        static string createEnumValueString(SyvoLioGatewayEl6731Base.D parser, int textid)
        {
            string enumVal = string.Empty;
            foreach (var text in parser.B)
            {
                if (Convert.ToInt32(text[1]) == textid)
                {
                    for (int txtidx = 2; !text[txtidx].StartsWith(StringTable.GetString65()); txtidx++)
                    {
                        enumVal += text[txtidx].Replace(StringTable.GetString64(), StringTable.GetString58()) + StringTable.GetString64();
                    }
                }
            }
            return enumVal;
        }

        void fixModuleIds(SyvoLioGatewayEl6731Base.D parser)
        {
            foreach (var pair in parser.ars)
            {
                var rule = parser.C[pair.Key];
                if (rule.Count == 4)
                {
                    var pdata = this.PrmData.FirstOrDefault(x => x.Id.ToString().Equals(rule[2]));
                    if (pdata != null)
                    {
                        var modules = pdata.ModuleIds != null ? pdata.ModuleIds.ToList() : new List<int>();
                        modules.Add(pair.Value);
                        pdata.ModuleIds = modules.ToArray();
                    }
                }
            }
        }

        static EPrmDataType getTypeFrompDataType(string type)
        {
            if (type.Equals(StringTable.GetString66(), StringComparison.InvariantCultureIgnoreCase))
                return EPrmDataType.EUnsigned8;
            if (type.Equals(StringTable.GetString67(), StringComparison.InvariantCultureIgnoreCase))
                return EPrmDataType.EUnsigned16;
            if (type.Equals(StringTable.GetString68(), StringComparison.InvariantCultureIgnoreCase))
                return EPrmDataType.EUnsigned32;
            if (type.Equals(StringTable.GetString69(), StringComparison.InvariantCultureIgnoreCase))
                return EPrmDataType.ESigned8;
            if (type.Equals(StringTable.GetString70(), StringComparison.InvariantCultureIgnoreCase))
                return EPrmDataType.ESigned16;
            if (type.Equals(StringTable.GetString71(), StringComparison.InvariantCultureIgnoreCase))
                return EPrmDataType.ESigned32;
            if (type.Equals(StringTable.GetString72(), StringComparison.InvariantCultureIgnoreCase))
                return EPrmDataType.EBit;
            if (type.Equals(StringTable.GetString73(), StringComparison.InvariantCultureIgnoreCase))
                return EPrmDataType.EBitArea;

            return EPrmDataType.EUnknown;
        }

        /// <summary>
        /// Determines whether the specified idx is a PrmData related module.
        /// </summary>
        /// <param name="idx">The idx.</param>
        /// <returns>
        ///   <c>true</c> if the specified idx is PrmData related module; otherwise, <c>false</c>.
        /// </returns>
        public bool IsExtUserDataRefRelatedModules(int idx)
        {
            return _modulesExtUserDataRef.ContainsKey(idx);
        }

        /// <summary>
        /// Determines whether the specified idx is a PrmData related module.
        /// </summary>
        /// <param name="idx">The idx.</param>
        /// <param name="moduleIdx">Index of the module idx.</param>
        /// <returns>
        ///   <c>true</c> if the specified idx is PrmData related module; otherwise, <c>false</c>.
        /// </returns>
        public bool IsExtUserDataRefRelatedModule(int idx, int moduleIdx)
        {
            if (!_modulesExtUserDataRef.ContainsKey(idx))
            {
                return false;
            }
            if (_modulesExtUserDataRef[idx] != moduleIdx)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether the specified idx is a PrmData related module.
        /// </summary>
        /// <param name="idx">The idx.</param>
        /// <returns>
        ///   <c>true</c> if the specified idx is PrmData related module; otherwise, <c>false</c>.
        /// </returns>
        public bool IsExtUserDataConstRelatedModules(int idx)
        {
            return _modulesExtUserDataConst.ContainsKey(idx);
        }

        /// <summary>
        /// Determines whether the specified idx is a PrmData related module.
        /// </summary>
        /// <param name="idx">The idx.</param>
        /// <param name="moduleIdx">Index of the module idx.</param>
        /// <returns>
        ///   <c>true</c> if the specified idx is PrmData related module; otherwise, <c>false</c>.
        /// </returns>
        public bool IsExtUserDataConstRelatedModule(int idx, int moduleIdx)
        {
            if (!_modulesExtUserDataConst.ContainsKey(idx))
            {
                return false;
            }
            if (_modulesExtUserDataConst[idx] != moduleIdx)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets for a specific configuration string the pdos.
        /// </summary>
        /// <param name="moduleConfig">The module config.</param>
        /// <returns></returns>
        public static ModulePdo[] GetPdosOfModule(string moduleConfig)
        {
            var parser = new SyvoLioGatewayEl6731Base.b();
            if (!parser.A(moduleConfig))
                return null;

            var pdos = new List<ModulePdo>();
            foreach (var ipd in parser.A())
            {
                var pdo = new ModulePdo()
                {
                    Length = ipd.A(),
                    Words = ipd.a()
                };
                pdos.Add(pdo);
            }
            foreach (var ipd in parser.a())
            {
                var pdo = new ModulePdo()
                {
                    IsOutput = true,
                    Length = ipd.A(),
                    Words = ipd.a()
                };
                pdos.Add(pdo);
            }

            return pdos.ToArray();
        }

        /// <summary>
        /// Gets the default slot modules pairs.
        /// </summary>
        /// <returns></returns>
        public SlotModulePair[] GetDefaultSlotModulePairs()
        {
            var list = new List<SlotModulePair>();
            if (this.SlotDefinition.Length > 0)
            {
                foreach (var slot in this.SlotDefinition.OrderBy(x => x.Id))
                {
                    var pair = new SlotModulePair()
                    {
                        SlotNumber = slot.Id,
                        ModuleReference = ushort.Parse(slot.Value),
                    };
                    list.Add(pair);
                }
            }
            else if (Modules.Any(x => x != null && x.Preset != null && x.Preset.Value))
            {
                foreach (var mod in Modules)
                {
                    if (mod != null && mod.Preset != null && mod.Preset.Value)
                    {
                        var pair = new SlotModulePair()
                        {
                            SlotNumber = (byte)(list.Count + 1),
                            ModuleReference = ushort.Parse(mod.ModuleReference),
                        };
                        list.Add(pair);
                    }
                }
            }

            return list.ToArray();
        }
        #endregion #######################################################################################
        #region eventhandling #########################################################################
        #endregion #######################################################################################
    }
}

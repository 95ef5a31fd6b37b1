using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Common part of the PROFIBUS gateways (master terminal and slave terminal): settings,
    /// catalogue of slaves and modules, GSD based parameter data and the process image built from
    /// the sub-bus slaves.
    /// </summary>
    public class SyvoLioGatewayEl6731Base : SyvoLioGateway
    {
        #region Sub Classes

        public class El6731Settings
        {
            public bool Activated { get; set; }
        }

        /// <summary>
        /// Catalogue device: a slave (no Config) or a module with its configuration identifiers.
        /// </summary>
        public class El6731CatalogDevice : CatalogDevice
        {
            /// <summary>
            /// Configuration identifier bytes of a module, e.g. "0x13,0x23".
            /// </summary>
            public string Config { get; set; }

            /// <summary>
            /// 1-based index of the module in the GSD file, 0 for generated modules.
            /// </summary>
            public int ModuleIndex { get; set; }

            /// <summary>
            /// Slave whose GSD file describes the module, null for generated modules and slaves.
            /// </summary>
            public SyvoLioGatewayEl6731BaseSlave Slave { get; set; }
        }

        #endregion

        public El6731Settings Settings { get; set; }

        private readonly CatalogCache _catalog;

        public SyvoLioGatewayEl6731Base(SyvoLioSlave slave)
            : base(slave)
        {
            GatewayFeatures.AddRange(SubBusFeatures);

            Settings = new El6731Settings();
            _catalog = new CatalogCache(FillCatalog);
        }

        // the slave terminal (revision 10) has no PROFIBUS master
        private bool IsProfibusMaster
        {
            get { return !IsSlaveTerminal(Slave); }
        }

        public override bool GatewayIsActivated()
        {
            return Settings.Activated;
        }

        public virtual void AddModule(SyvoLioGatewayEl6731BaseModule module)
        {
            Children.Add(module);
        }

        public virtual void AddSlave(SyvoLioGatewayEl6731BaseSlave slave)
        {
            Children.Add(slave);
        }

        #region Catalog

        public override void ResetCatalog()
        {
            _catalog.Reset();
        }

        public override CatalogDeviceGroup[] GetCatalogDeviceGroups()
        {
            return _catalog.Groups;
        }

        public override CatalogDevice[] GetCatalogDevices()
        {
            return _catalog.Devices;
        }

        private void FillCatalog(List<CatalogDeviceGroup> groups, List<CatalogDevice> devices)
        {
            // slaves
            var slaveGroup = new CatalogDeviceGroup { Name = "Module" };
            groups.Add(slaveGroup);
            if (IsProfibusMaster)
            {
                devices.Add(new El6731CatalogDevice { Id = ECatalogDeviceId.EEl6731GsdSlave, Name = "GSD Slave", Group = slaveGroup });
            }
            devices.Add(new El6731CatalogDevice { Id = ECatalogDeviceId.EEl6731, Name = "EL6731-0010", Group = slaveGroup });

            // modules of the slave terminal
            var noGsdModules = new List<SyvoLioGatewayEl6731BaseSlave.El6731SlaveModule>();
            SyvoLioGatewayEl67310010.GenerateModulesOfNoGsdSlave("EL6731-0010", noGsdModules);
            foreach (var module in noGsdModules.OfType<SyvoLioGatewayEl6731BaseSlave.El6731SlaveModuleNoGsd>())
            {
                var device = module.ModuleEntryObject as El6731CatalogDevice;
                if (device == null) continue;
                if (!groups.Contains(device.Group)) groups.Add(device.Group);
                devices.Add(device);
            }

            // modules of the GSD files of the slaves
            foreach (var slave in Children.OfType<SyvoLioGatewayEl6731BaseSlave>())
            {
                if (slave.GsdContent == null || slave.GsdContent.Modules == null) continue;

                var group = new CatalogDeviceGroup { Name = string.Format("{0} ({1})", slave.Name, slave.GsdContent.ModelName ?? slave.Settings.GsdFile) };
                groups.Add(group);
                for (var i = 0; i < slave.GsdContent.Modules.Length; i++)
                {
                    var gsdModule = slave.GsdContent.Modules[i];
                    if (gsdModule == null) continue;
                    devices.Add(new El6731CatalogDevice
                    {
                        Id = gsdModule.ModuleReference,
                        Name = gsdModule.Name,
                        Description = gsdModule.Config,
                        Group = group,
                        Config = gsdModule.Config,
                        ModuleIndex = i + 1,
                        Slave = slave
                    });
                }
            }
        }

        public override bool IsCatalogDeviceAllowed(SyvoLioTreeDevice parent, CatalogDevice device, bool subModule)
        {
            var el6731Device = device as El6731CatalogDevice;
            if (el6731Device == null)
            {
                return false;
            }

            var isSlaveDevice = el6731Device.Config == null;
            if (parent is SyvoLioGatewayEl6731Base)
            {
                return isSlaveDevice;
            }
            if (isSlaveDevice)
            {
                return !subModule;
            }

            // a module must fit to the slave it is added to
            var slave = parent as SyvoLioGatewayEl6731BaseSlave;
            if (slave == null)
            {
                var entry = Tree.Entries.FirstOrDefault(e => e.Src == parent);
                slave = entry != null ? entry.Dst as SyvoLioGatewayEl6731BaseSlave : null;
            }
            if (slave == null)
            {
                return false;
            }
            return el6731Device.Slave != null ? el6731Device.Slave == slave : slave.IsNoGsdSlave;
        }

        #endregion

        #region Modules and parameter data

        /// <summary>
        /// Creates the PDOs of a module from its configuration identifiers.
        /// </summary>
        /// <param name="slave">EtherCAT slave of the gateway.</param>
        /// <param name="slaveName">Name of the PROFIBUS slave.</param>
        /// <param name="device">Catalogue device of the module.</param>
        public static List<SyvoLioSlavePdo.Pdo> GetPdosOfModule(SyvoLioSlave slave, string slaveName, El6731CatalogDevice device)
        {
            var pdos = new List<SyvoLioSlavePdo.Pdo>();
            if (InternalError.AssertArgument(slave != null && device != null))
            {
                return pdos;
            }

            var modulePdos = EcGsdFile.GetPdosOfModule(device.Config ?? "");
            if (modulePdos == null)
            {
                return pdos;
            }

            foreach (var modulePdo in modulePdos)
            {
                var direction = modulePdo.IsOutput ? "Output" : "Input";
                pdos.Add(CreateGatewayPdo(0, string.Format("{0} {1}", slaveName, device.Name), modulePdo.IsOutput, modulePdo.Length,
                    i => string.Format("{0} {1}", direction, i), modulePdo.Words ? "UINT" : "USINT", modulePdo.Words ? 16u : 8u));
            }
            return pdos;
        }

        /// <summary>
        /// Parameter data of the slave itself (entries that belong to no module).
        /// </summary>
        public static IEnumerable<SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData> GetPrmDataOfSlave(EcGsdFile gsd)
        {
            var result = new List<SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData>();
            if (InternalError.AssertArgument(gsd != null))
            {
                return result;
            }

            for (var i = 0; i < gsd.ExtUserDataConst.Length; i++)
            {
                if (!gsd.IsExtUserDataConstRelatedModules(i))
                {
                    result.Add(CreatePrmData(gsd.ExtUserDataConst[i]));
                }
            }
            for (var i = 0; i < gsd.ExtUserDataRef.Length; i++)
            {
                if (!gsd.IsExtUserDataRefRelatedModules(i))
                {
                    var prmData = CreatePrmData(gsd, gsd.ExtUserDataRef[i]);
                    if (prmData != null) result.Add(prmData);
                }
            }
            return result;
        }

        /// <summary>
        /// Parameter data of a module of the GSD file.
        /// </summary>
        public static IEnumerable<SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData> GetPrmDataOfModule(EcGsdFile gsd, El6731CatalogDevice device)
        {
            var result = new List<SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData>();
            if (InternalError.AssertArgument(gsd != null && device != null))
            {
                return result;
            }
            if (device.ModuleIndex <= 0)
            {
                return result;
            }

            for (var i = 0; i < gsd.ExtUserDataConst.Length; i++)
            {
                if (gsd.IsExtUserDataConstRelatedModule(i, device.ModuleIndex))
                {
                    result.Add(CreatePrmData(gsd.ExtUserDataConst[i]));
                }
            }
            for (var i = 0; i < gsd.ExtUserDataRef.Length; i++)
            {
                if (gsd.IsExtUserDataRefRelatedModule(i, device.ModuleIndex))
                {
                    var prmData = CreatePrmData(gsd, gsd.ExtUserDataRef[i]);
                    if (prmData != null) result.Add(prmData);
                }
            }
            return result;
        }

        /// <summary>
        /// Orders parameter data as the entries appear in the GSD file.
        /// </summary>
        public static List<SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData> SortPrmDataByPosition(List<SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData> prmData)
        {
            return prmData.OrderBy(p =>
            {
                int position;
                return int.TryParse(p.Position, out position) ? position : int.MaxValue;
            }).ToList();
        }

        private static SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData CreatePrmData(EcGsdFile.ExtUserDataConstEntry entry)
        {
            return new SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData
            {
                Id = -1,
                Name = string.Format("Const ({0})", entry.Offset),
                Type = EcGsdFile.EPrmDataType.ENone,
                Value = entry.PrmData,
                Offset = entry.Offset,
                Position = entry.Position
            };
        }

        private static SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData CreatePrmData(EcGsdFile gsd, EcGsdFile.ExtUserDataRefEntry entry)
        {
            var definition = gsd.PrmData.FirstOrDefault(x => x.Id.ToString().Equals(entry.Number));
            if (definition == null)
            {
                return null;
            }
            return new SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData
            {
                Id = definition.Id,
                Name = definition.Name,
                TextRef = definition.TextRef,
                Type = definition.Type,
                Value = definition.Value,
                BitStart = definition.BitStart,
                EnumValues = definition.EnumValues,
                Offset = entry.Offset,
                Position = entry.Position
            };
        }

        #endregion

        #region Process image

        public override void OnRebuildProcessImage(ProcessImageData piData, bool force)
        {
            if (ActivateProcessImage(piData))
            {
                AddSlavesToProcessImage<SyvoLioGatewayEl6731BaseSlave>(piData);
            }
        }

        #endregion

        #region OD entries

        public override List<OdEntry> ReadOdEntries()
        {
            return ReadActivationOdEntries(Settings.Activated);
        }

        public override bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
        {
            Settings.Activated = IsActivatedIn(entries);
            return OnActivationOdEntriesWritten(skipUpdateDependencies);
        }

        public override OdAction[] GetOdActions()
        {
            return CreateActivationActions();
        }

        #endregion

        #region GSD parser

        /// <summary>
        /// Reads the keywords of a GSD file (PROFIBUS device description): global keywords, PrmText
        /// blocks, ExtUserPrmData definitions, Ext_User_Prm_Data_Const/_Ref entries, Module blocks and
        /// SlotDefinition blocks. Comments (';') are removed and lines ending with '\' are joined.
        /// </summary>
        public class D
        {
            private enum EBlock
            {
                ENone,
                EPrmText,
                EExtUserPrmData,
                EModule,
                ESlotDefinition
            }

            private EBlock _block;
            private List<string> _blockLines;
            private c _prmDefinition;
            private int _position;

            /// <summary>
            /// Global keywords and their values.
            /// </summary>
            public List<KeyValuePair<string, string>> arn { get; private set; }

            /// <summary>
            /// ExtUserPrmData definitions.
            /// </summary>
            public List<c> aro { get; private set; }

            /// <summary>
            /// Module blocks: keyword, value ("name" config), then the lines of the block up to EndModule.
            /// </summary>
            public List<List<string>> arp { get; private set; }

            /// <summary>
            /// SlotDefinition blocks: keyword, then the lines of the block up to EndSlotDefinition.
            /// </summary>
            public List<List<string>> arq { get; private set; }

            /// <summary>
            /// Index of an Ext_User_Prm_Data_Const entry -> 1-based index of the module it belongs to.
            /// </summary>
            public IDictionary<int, int> arr { get; private set; }

            /// <summary>
            /// Index of an Ext_User_Prm_Data_Ref entry -> 1-based index of the module it belongs to.
            /// </summary>
            public IDictionary<int, int> ars { get; private set; }

            /// <summary>
            /// Number of the line being parsed.
            /// </summary>
            public int art { get; private set; }

            /// <summary>
            /// PrmText blocks: keyword, text id, "value=text" lines, EndPrmText.
            /// </summary>
            public List<List<string>> B { get; private set; }

            /// <summary>
            /// Ext_User_Prm_Data_Const entries: keyword, offset, data, position.
            /// </summary>
            public List<List<string>> b { get; private set; }

            /// <summary>
            /// Ext_User_Prm_Data_Ref entries: keyword, offset, ExtUserPrmData id, position.
            /// </summary>
            public List<List<string>> C { get; private set; }

            public D()
            {
                Reset();
            }

            private void Reset()
            {
                arn = new List<KeyValuePair<string, string>>();
                aro = new List<c>();
                arp = new List<List<string>>();
                arq = new List<List<string>>();
                arr = new Dictionary<int, int>();
                ars = new Dictionary<int, int>();
                art = 0;
                B = new List<List<string>>();
                b = new List<List<string>>();
                C = new List<List<string>>();
                _block = EBlock.ENone;
                _blockLines = null;
                _prmDefinition = null;
                _position = 0;
            }

            /// <summary>
            /// Parses the content of a GSD file.
            /// </summary>
            /// <returns>False if the content is empty or a block is not closed.</returns>
            public bool A(byte[] content)
            {
                Reset();
                if (content == null || content.Length == 0)
                {
                    return false;
                }

                var text = Encoding.GetEncoding(28591).GetString(content);
                var lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');

                string pending = null;
                var pendingLineNo = 0;
                for (var i = 0; i < lines.Length; i++)
                {
                    var line = StripComment(lines[i]).Trim();
                    if (pending != null)
                    {
                        line = pending + " " + line;
                    }
                    else
                    {
                        pendingLineNo = i + 1;
                    }

                    // continuation line
                    if (line.EndsWith("\\"))
                    {
                        pending = line.Substring(0, line.Length - 1).TrimEnd();
                        continue;
                    }
                    pending = null;

                    if (line.Length == 0)
                    {
                        continue;
                    }
                    art = pendingLineNo;
                    ParseLine(line);
                }
                if (pending != null && pending.Length > 0)
                {
                    art = pendingLineNo;
                    ParseLine(pending);
                }

                return _block == EBlock.ENone;
            }

            private void ParseLine(string line)
            {
                string key;
                string value;
                var idx = line.IndexOf('=');
                if (idx != -1)
                {
                    key = line.Substring(0, idx).Trim();
                    value = line.Substring(idx + 1).Trim();
                }
                else
                {
                    key = line;
                    value = null;
                }

                switch (_block)
                {
                    case EBlock.EPrmText:
                        if (Is(key, "EndPrmText"))
                        {
                            _blockLines.Add("EndPrmText");
                            EndBlock();
                        }
                        else if (key.StartsWith("Text(", StringComparison.InvariantCultureIgnoreCase) && value != null)
                        {
                            _blockLines.Add(NormalizeNumber(InParentheses(key)) + "=" + value.Trim('"').Trim());
                        }
                        return;

                    case EBlock.EExtUserPrmData:
                        if (Is(key, "EndExtUserPrmData"))
                        {
                            EndBlock();
                        }
                        else if (Is(key, "Prm_Text_Ref"))
                        {
                            _prmDefinition.a = (int)ParseNumber(value);
                        }
                        else if (value == null)
                        {
                            ParseDataType(_prmDefinition, line);
                        }
                        return;

                    case EBlock.EModule:
                        _blockLines.Add(line);
                        if (Is(key, "EndModule"))
                        {
                            EndBlock();
                        }
                        else
                        {
                            AddExtUserPrmData(key, value, arp.Count);
                        }
                        return;

                    case EBlock.ESlotDefinition:
                        _blockLines.Add(line);
                        if (Is(key, "EndSlotDefinition"))
                        {
                            EndBlock();
                        }
                        return;
                }

                // global scope
                if (Is(key, "PrmText"))
                {
                    StartBlock(EBlock.EPrmText, new List<string> { key, NormalizeNumber(value) });
                    B.Add(_blockLines);
                }
                else if (Is(key, "ExtUserPrmData"))
                {
                    _prmDefinition = new c();
                    var header = value ?? "";
                    var quote = header.IndexOf('"');
                    var id = quote != -1 ? header.Substring(0, quote) : header;
                    _prmDefinition.A = (int)ParseNumber(id.Trim());
                    _prmDefinition.ark = quote != -1 ? header.Substring(quote).Trim().Trim('"') : "";
                    aro.Add(_prmDefinition);
                    StartBlock(EBlock.EExtUserPrmData, null);
                }
                else if (Is(key, "Module"))
                {
                    StartBlock(EBlock.EModule, new List<string> { key, value ?? "" });
                    arp.Add(_blockLines);
                }
                else if (Is(key, "SlotDefinition"))
                {
                    StartBlock(EBlock.ESlotDefinition, new List<string> { key });
                    arq.Add(_blockLines);
                }
                else if (!AddExtUserPrmData(key, value, 0) && value != null)
                {
                    arn.Add(new KeyValuePair<string, string>(key, value));
                }
            }

            private void StartBlock(EBlock block, List<string> lines)
            {
                _block = block;
                _blockLines = lines;
            }

            private void EndBlock()
            {
                _block = EBlock.ENone;
                _blockLines = null;
                _prmDefinition = null;
            }

            // Ext_User_Prm_Data_Const(offset) = data / Ext_User_Prm_Data_Ref(offset) = id, also with
            // the prefixes of safety (F_) and extended (X_) entries
            private bool AddExtUserPrmData(string key, string value, int moduleIdx)
            {
                if (value == null)
                {
                    return false;
                }
                var keyword = key;
                var idx = key.IndexOf('(');
                if (idx != -1)
                {
                    keyword = key.Substring(0, idx).Trim();
                }

                List<List<string>> list;
                IDictionary<int, int> modules;
                string data;
                if (keyword.EndsWith("Ext_User_Prm_Data_Const", StringComparison.InvariantCultureIgnoreCase))
                {
                    list = b;
                    modules = arr;
                    data = value;
                }
                else if (keyword.EndsWith("Ext_User_Prm_Data_Ref", StringComparison.InvariantCultureIgnoreCase))
                {
                    list = C;
                    modules = ars;
                    data = NormalizeNumber(value);
                }
                else
                {
                    return false;
                }

                list.Add(new List<string> { keyword, NormalizeNumber(InParentheses(key)), data, (_position++).ToString() });
                if (moduleIdx > 0)
                {
                    modules[list.Count - 1] = moduleIdx;
                }
                return true;
            }

            // "Unsigned8 1 0-255", "Bit(3) 0 0-1", "BitArea(4-7) 1 1,2,4"
            private static void ParseDataType(c definition, string line)
            {
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    return;
                }

                var type = parts[0];
                var idx = type.IndexOf('(');
                if (idx != -1)
                {
                    var bits = InParentheses(type);
                    type = type.Substring(0, idx);
                    var dash = bits.IndexOf('-');
                    definition.b = NormalizeNumber(dash != -1 ? bits.Substring(0, dash) : bits);
                    definition.C = NormalizeNumber(dash != -1 ? bits.Substring(dash + 1) : bits);
                }
                definition.arl = type;
                if (parts.Length > 1)
                {
                    definition.B = NormalizeNumber(parts[1]);
                }
                if (parts.Length > 2)
                {
                    definition.arm = string.Join("", parts.Skip(2));
                }
            }

            private static bool Is(string key, string keyword)
            {
                return key.Equals(keyword, StringComparison.InvariantCultureIgnoreCase);
            }

            private static string InParentheses(string text)
            {
                var start = text.IndexOf('(');
                var end = text.LastIndexOf(')');
                if (start == -1 || end <= start)
                {
                    return "";
                }
                return text.Substring(start + 1, end - start - 1).Trim();
            }

            private static string StripComment(string line)
            {
                var inQuotes = false;
                for (var i = 0; i < line.Length; i++)
                {
                    if (line[i] == '"') inQuotes = !inQuotes;
                    else if (line[i] == ';' && !inQuotes) return line.Substring(0, i);
                }
                return line;
            }

            // decimal or hexadecimal (0x) number
            internal static long ParseNumber(string text)
            {
                text = (text ?? "").Trim();
                if (text.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
                {
                    return long.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                }
                return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }

            private static string NormalizeNumber(string text)
            {
                if (text == null)
                {
                    return null;
                }
                try
                {
                    return ParseNumber(text).ToString(CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    return text.Trim();
                }
                catch (OverflowException)
                {
                    return text.Trim();
                }
            }
        }

        /// <summary>
        /// An ExtUserPrmData definition of a GSD file.
        /// </summary>
        public class c
        {
            /// <summary>Reference number.</summary>
            public int A { get; set; }
            /// <summary>Name.</summary>
            public string ark { get; set; }
            /// <summary>PrmText reference, 0 if none.</summary>
            public int a { get; set; }
            /// <summary>Data type (Unsigned8, Bit, BitArea, ...).</summary>
            public string arl { get; set; }
            /// <summary>Default value.</summary>
            public string B { get; set; }
            /// <summary>First bit of Bit/BitArea.</summary>
            public string b { get; set; }
            /// <summary>Last bit of Bit/BitArea.</summary>
            public string C { get; set; }
            /// <summary>Allowed values (range or list).</summary>
            public string arm { get; set; }

            public c()
            {
                ark = "";
                arl = "";
            }
        }

        /// <summary>
        /// Reads the configuration identifier bytes of a module into its input and output data
        /// (general and special identifier format).
        /// </summary>
        public class b
        {
            private readonly List<d> _inputs = new List<d>();
            private readonly List<d> _outputs = new List<d>();

            /// <summary>
            /// Parses a configuration like "0x13,0x23" or "0xC1,0x07,0x07,0x00".
            /// </summary>
            /// <returns>False if the configuration can not be read.</returns>
            public bool A(string config)
            {
                _inputs.Clear();
                _outputs.Clear();
                if (config == null)
                {
                    return false;
                }

                var bytes = new List<byte>();
                foreach (var token in config.Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    long value;
                    try
                    {
                        value = D.ParseNumber(token);
                    }
                    catch (FormatException)
                    {
                        return false;
                    }
                    catch (OverflowException)
                    {
                        return false;
                    }
                    if (value < 0 || value > 0xFF)
                    {
                        return false;
                    }
                    bytes.Add((byte)value);
                }

                var i = 0;
                while (i < bytes.Count)
                {
                    var id = bytes[i++];
                    var io = (id >> 4) & 0x03;
                    if (io != 0)
                    {
                        // general identifier format: length in bits 0-3, words in bit 6
                        var length = (byte)((id & 0x0F) + 1);
                        var words = (id & 0x40) != 0;
                        if ((io & 0x01) != 0) _inputs.Add(new d(length, words));
                        if ((io & 0x02) != 0) _outputs.Add(new d(length, words));
                        continue;
                    }

                    // special identifier format: bits 6-7 tell which length bytes follow,
                    // bits 0-3 the number of manufacturer specific bytes
                    var kind = (id >> 6) & 0x03;
                    var specificBytes = id & 0x0F;
                    if (kind == 0x02 || kind == 0x03)
                    {
                        if (i >= bytes.Count) return false;
                        _outputs.Add(FromLengthByte(bytes[i++]));
                    }
                    if (kind == 0x01 || kind == 0x03)
                    {
                        if (i >= bytes.Count) return false;
                        _inputs.Add(FromLengthByte(bytes[i++]));
                    }
                    if (i + specificBytes > bytes.Count) return false;
                    i += specificBytes;
                }
                return true;
            }

            /// <summary>
            /// Input data of the module.
            /// </summary>
            public IEnumerable<d> A()
            {
                return _inputs;
            }

            /// <summary>
            /// Output data of the module.
            /// </summary>
            public IEnumerable<d> a()
            {
                return _outputs;
            }

            private static d FromLengthByte(byte lengthByte)
            {
                return new d((byte)((lengthByte & 0x3F) + 1), (lengthByte & 0x40) != 0);
            }

            /// <summary>
            /// Data of one identifier: length in bytes or words.
            /// </summary>
            public class d
            {
                private readonly byte _length;
                private readonly bool _words;

                public d(byte length, bool words)
                {
                    _length = length;
                    _words = words;
                }

                /// <summary>Length in units.</summary>
                public byte A()
                {
                    return _length;
                }

                /// <summary>True if the unit is a word, false if a byte.</summary>
                public bool a()
                {
                    return _words;
                }
            }
        }

        #endregion
    }
}

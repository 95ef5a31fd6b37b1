using System.Collections.ObjectModel;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Strings;
using Configuration;

namespace SolreDor
{
    /// <c>
    /// Class for accessing SoE configuration data of SoE master. The class can create
    /// its own OD that does not exist in ENI. <see cref="Create"/> returns null only
    /// if no slave is provided.
    /// </c>
    public class SyvoLioSlaveSoe
    {
        #region Types

        /// <c>
        /// Type to specify SoE element flags.
        /// </c>
        [System.Flags]
        public enum EcSoeElementFlags : byte
        {
            EDataState = 0x01, /* 1 */
            EName = 0x02, /* 2 */
            EAttribute = 0x04, /* 4 */
            EUnit = 0x08, /* 8 */
            EMin = 0x10, /* 16 */
            EMax = 0x20, /* 32 */
            EValue = 0x40, /* 64 */
            EDefaultValue = 0x80, /* 128 */
        }

        /// <c>
        /// SoE operation codes.
        /// </c>
        public enum EcSoeOpCode : byte
        {
            EReadReq = 0x01,
            EReadRsp = 0x02,
            EWriteReq = 0x03,
            EWriteRsp = 0x04,
        }

        /// <c>
        /// Basic class that contains SoE init commands.
        /// </c>
        public class InitCmd : SyvoLioSlaveInitCmd
        {
            /// <c>
            /// IDN of encapsulated service channel.
            /// </c>
            public uint Idn { get; set; }

            /// <c>
            /// Internal channel number.
            /// </c>
            public uint Chn { get; set; }

            /// <c>
            /// Reference to internal init commands.
            /// </c>
            internal Options2 EcInitCmd { get; set; }

            /// <c>
            /// It's not possible to change the init command if this is true.
            /// </c>
            public bool Fixed { get; set; }

            /// @copydoc SyvoLioSlaveInitCmd::ToListItem()
            public override string ToListItem()
            {
                return string.Format(StringTable.InitCmdListItemFormat(), Idn, Chn);
            }

            /// @copydoc SyvoLioSlaveInitCmd::ToHashItem()
            public override int ToHashItem()
            {
                return (StringTable.GetString58() + base.ToHashItem() + Idn + Chn + Fixed).GetHashCode();
            }
        }

        /// <c>
        /// Item list class for SoE init commands.
        /// </c>
        public class ItemListInitCmd : EcListHelper.IItemList
        {
            /// @copydoc EcListHelper.IItemList::Get()
            public EcListHelper.IItem Get(int idx)
            {
                return _list[idx];
            }

            /// @copydoc EcListHelper.IItemList::Size()
            public int Size()
            {
                return _list.Count;
            }

            private readonly ReadOnlyCollection<InitCmd> _list;

            /// <c>
            /// Create the item list.
            /// </c>
            public ItemListInitCmd(ReadOnlyCollection<InitCmd> list)
            {
                if ((DraneZa.Logger.InternalError.AssertListArgument(list, StringTable.ListArgumentMessage())))
                {
                    throw new System.ArgumentNullException(StringTable.ListArgumentName());
                }
                _list = list;
            }
        }

        /// <c>
        /// Class that represents a SoE subentry (specified by subindex).
        /// </c>
        public class SoeOdSubEntry
        {
            /// @copydoc SyvoLioOdEntry
            internal SyvoLioOdEntry SoeOdObject { get; set; }

            /// @copydoc SyvoLioOdEntry::Name
            public string Name { get; set; }

            /// @copydoc SyvoLioOdEntry::SubIndex
            public uint SubIndex { get; set; }

            /// @copydoc SyvoLioOdEntry::Value
            public object Value { get; set; }

            /// @copydoc SyvoLioOdEntry::ValueAsString
            public string ValueAsString { get; set; }

            /// @copydoc SyvoLioOdEntry::Type
            public SyvoLioOdDataType Type { get; set; }

            /// @copydoc SyvoLioOdEntry::TypeAsString
            public string TypeAsString { get; set; }

            /// @copydoc SyvoLioOdObject::EnumValues
            public System.Collections.Generic.IEnumerable<SyvoLioOdEnumConstant> EnumValues { get; set; }

            /// @copydoc SyvoLioOdEntry::BitSize
            public uint BitSize { get; set; }

            /// <c>
            /// "String" representation.
            /// </c>
            public override string ToString()
            {
                return string.Format(StringTable.SoeSubEntryFormat(), SubIndex, Name, TypeAsString);
            }

            /// <c>
            /// Converts provided value to a string based on the type of this subentry. The
            /// string is (hexadecimal) convertable to a byte array and provided in the same
            /// notation like in ENI. This is especially useful in case of strings to convert
            /// encoding into the unicode. See <see cref="SyvoLioOdEntry::ValueAsString"/> for
            /// more details. Please note that the values are checked to match the subentries
            /// type (e.g. a string value cannot be converted to an UINT32).
            /// </c>
            public string ValueToByteArrayString(object newValue)
            {
                return EcTypeConverter.ConvertOdEntryValueToByteArrayString(SoeOdObject, newValue);
            }

            /// <c>
            /// Converts a string (presented in hexadecimal notation) into a value based on the
            /// type of this subentry. This works like an inverse to <see cref="ValueToByteArrayString(object)"/>.
            /// See <see cref="SyvoLioOdEntry::ValueAsString"/> for more details.
            /// </c>
            public object ByteArrayStringToValue(string newValue)
            {
                return EcTypeConverter.ConvertOdEntryByteArrayStringToValue(SoeOdObject, newValue);
            }

            /// <c>
            /// Converts provided value to a string based on the type of this subentry. The
            /// string presents the value in string notation based on the assigned enum values,
            /// and allows also loading of files (see <see cref="SyvoLioOdEntry::ValueAsString"/>
            /// for more details). Use variant <see cref="ValueToFormattedString"/> to prepare
            /// the value for usage in GUIs.
            /// </c>
            public string ValueToString(object newValue)
            {
                return EcTypeConverter.ConvertOdEntryValueToString(SoeOdObject, newValue);
            }

            /// <c>
            /// Converts provided value to a string based on the type of this subentry. The
            /// string presents the value in string notation based on the assigned enum values,
            /// and allows also loading of files (see <see cref="SyvoLioOdEntry::ValueAsString"/>
            /// for more details). The resulting string is "formatted", this means it is
            /// converted to Pascal notation, so it can be displayed easily in GUIs. If it is
            /// need to get the original engineering string, use <see cref="ValueToString"/>,
            /// as this cannot be reconstructed later on (for strings this function of course
            /// returns the unconverted string, since no Pascal notation is done).
            /// </c>
            public string ValueToFormattedString(object newValue)
            {
                return EcTypeConverter.ConvertOdEntryValueToFormattedString(SoeOdObject, newValue);
            }
        }

        /// <c>
        /// Class that represents a SoE entry (specified by index).
        /// </c>
        public class SoeOdEntry
        {
            /// @copydoc SyvoLioOdEntry
            internal SyvoLioOdObject SoeOdObject { get; set; }

            /// @copydoc SyvoLioOdEntry::Name
            public string Name { get; set; }

            /// @copydoc SyvoLioOdEntry::SubIndex
            public uint Index { get; set; }

            /// @copydoc SyvoLioOdEntry::BitSize
            public uint BitSize { get; set; }

            /// @copydoc SyvoLioOdObject::SubEntries
            public System.Collections.Generic.List<SoeOdSubEntry> SubEntries { get; set; }

            /// <c>
            /// Create this object.
            /// </c>
            public SoeOdEntry()
            {
                SubEntries = new System.Collections.Generic.List<SoeOdSubEntry>();
            }

            /// <c>
            /// "String" representation.
            /// </c>
            public override string ToString()
            {
                return string.Format(StringTable.SoeEntryFormat(), Index, Name, SubEntries.Count);
            }
        }
        #endregion

        #region Constructors

        /// <c>
        /// Hidden to prevent direct instance creation.
        /// </c>
        private SyvoLioSlaveSoe(SyvoLioSlave slave)
        {
            Slave = slave;
            InitCmds = (new System.Collections.Generic.List<InitCmd>()).AsReadOnly();
        }

        /// <c>
        /// Factory function that creates an instance and registers the SoE features
        /// supported by the slave.
        /// </c>
        public static SyvoLioSlaveSoe Create(SyvoLioSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument((slave != null), StringTable.Text680()))
            {
                return null;
            }

            // an instance may be created even if SoE is not supported since it can be
            // used to create a pseudo OD (which may fail but that's up to the user)
            SyvoLioSlaveSoe newInstance = new SyvoLioSlaveSoe(slave);

            if (slave.SlaveConfig.daz().Mailbox == null)
            {
                return newInstance;
            }
            if (slave.SlaveConfig.daz().Mailbox.Soe == null)
            {
                return newInstance;
            }
            slave.Features.Add(SyvoLioSlave.EFeature.ESoe);

            if (slave.SlaveConfig.GetEsiSlave().Information.FirstProfile != null &&
                slave.SlaveConfig.GetEsiSlave().Information.FirstProfile.ObjectDictionary != null &&
                slave.SlaveConfig.GetEsiSlave().Information.FirstProfile.ObjectDictionary.Objects.Count > 0)
            {
                slave.Features.Add(SyvoLioSlave.EFeature.ESoeOfflineOd);
            }

            return newInstance;
        }
        #endregion

        #region Properties

        /// <c>
        /// Back reference to slave.
        /// </c>
        public SyvoLioSlave Slave { get; private set; }

        /// <c>
        /// Provides access to SoE init commands.
        /// </c>
        public System.Collections.ObjectModel.ReadOnlyCollection<InitCmd> InitCmds { get; set; }

        private System.Collections.Generic.List<SoeOdEntry> _odEntries;

        /// <c>
        /// Provides access to SoE OD objects. The list is created on first access and
        /// may be empty.
        /// </c>
        public System.Collections.Generic.List<SoeOdEntry> OdEntries
        {
            get { return _odEntries ?? (_odEntries = Permanent()); }
        }
        #endregion

        #region Functions

        /// <c>
        /// Read SoE related data from the ENI file (SoE is not supported if the ENI file
        /// does not contain necessary data). This function has to be called once before
        /// doing any settings in SoE related data.
        /// </c>
        public void Read()
        {
            if (Slave.SlaveConfig.daz().Mailbox.Soe.InitCommands != null)
            {
                System.Collections.Generic.List<InitCmd> newList = new System.Collections.Generic.List<InitCmd>();
                foreach (Options2 initCmd in Slave.SlaveConfig.daz().Mailbox.Soe.InitCommands)
                {
                    InitCmd newInitCmd = new InitCmd();
                    newInitCmd.Fixed = initCmd.GetEnabled();
                    newInitCmd.Data = ((IInitCmdData)initCmd).GetData();
                    newInitCmd.Comment = ((IInitCmdData)initCmd).GetComment();
                    newInitCmd.Idn = ((IInitCmdData)initCmd).GetIdn();
                    newInitCmd.Chn = ((IInitCmdData)initCmd).GetChannel();
                    newInitCmd.ManualValue = ((IInitCmdData)initCmd).GetManualValue();
                    newInitCmd.EcInitCmd = initCmd;
                    foreach (ResultCode trans in ((IInitCmdData)initCmd).GetTransitions())
                    {
                        newInitCmd.Transition.Add((SyvoLioSlaveInitCmd.ETransition)trans);
                    }
                    newList.Add(newInitCmd);
                }
                InitCmds = newList.AsReadOnly();
            }
            _odEntries = null;
        }

        /// <c>
        /// Returns the object entries of SoE, created from the SoE parameter data of the
        /// slave. This OD does not exist in reallity but is used in ENI and used for
        /// runtime programs to (de)serialize the service channel data. This function will
        /// return an empty list if SoE is not supported.
        /// </c>
        private System.Collections.Generic.List<SoeOdEntry> Permanent()
        {
            System.Collections.Generic.List<SoeOdEntry> newList = new System.Collections.Generic.List<SoeOdEntry>();

            if (!Slave.IsSupported(SyvoLioSlave.EFeature.ESoe))
            {
                return newList;
            }

            if (Slave.SlaveConfig.GetEsiSlave().Information.FirstProfile != null &&
                Slave.SlaveConfig.GetEsiSlave().Information.FirstProfile.ObjectDictionary != null &&
                Slave.SlaveConfig.GetEsiSlave().Information.FirstProfile.ObjectDictionary.Objects.Count > 0)
            {
                SyvoLioOdCreator ecOdCreator = new SyvoLioOdCreator(Slave);
                SyvoLioOd newOd = ecOdCreator.CreateOd(false);

                if (newOd != null)
                {
                    foreach (System.Collections.Generic.KeyValuePair<uint, SyvoLioOdObject> odObject in newOd.Objects)
                    {
                        SoeOdEntry newOdObject = new SoeOdEntry();
                        newOdObject.SoeOdObject = odObject.Value;
                        newOdObject.Name = odObject.Value.Name;
                        newOdObject.Index = odObject.Value.Index;
                        newOdObject.BitSize = odObject.Value.BitSize;
                        foreach (System.Collections.Generic.KeyValuePair<uint, SyvoLioOdEntry> subEntry in odObject.Value.Entries)
                        {
                            SyvoLioOdEntry ecOdEntry = subEntry.Value;
                            SoeOdSubEntry soeOdEntry = new SoeOdSubEntry();

                            soeOdEntry.Name = ecOdEntry.Name;
                            soeOdEntry.SubIndex = ecOdEntry.SubIndex;
                            soeOdEntry.Value = EcTypeConverter.ConvertOdEntryValue(ecOdEntry, ecOdEntry.Value);
                            soeOdEntry.EnumValues = EcTypeConverter.ConvertEnumConstants(ecOdEntry);
                            soeOdEntry.ValueAsString = EcTypeConverter.ConvertOdEntryToString(ecOdEntry);
                            soeOdEntry.Type = ecOdEntry.Value.Type;
                            soeOdEntry.TypeAsString = EcTypeConverter.ConvertOdEntryToType(ecOdEntry);
                            soeOdEntry.BitSize = ecOdEntry.BitSize;
                            soeOdEntry.SoeOdObject = ecOdEntry;

                            newOdObject.SubEntries.Add(soeOdEntry);
                        }
                        newList.Add(newOdObject);
                    }
                }
            }
            return newList;
        }

        /// <c>
        /// Add a new init cmd element after last element. This instance will be updated
        /// after changes to internal data has been done.
        /// </c>
        public bool AddInitCmd(InitCmd initCmd)
        {
            System.Collections.Generic.List<Options2> ecInitCmds = Slave.SlaveConfig.daz().Mailbox.Soe.InitCommands;
            if (ecInitCmds == null)
            {
                return false;
            }

            Options2 newInitCmd = new Options2();
            newInitCmd.SetEnabled(initCmd.Fixed);
            ((IInitCmdData)newInitCmd).SetChannel(initCmd.Chn);
            ((IInitCmdData)newInitCmd).SetIdn(initCmd.Idn);
            newInitCmd.SetFilter(initCmd.Data);
            newInitCmd.SetPolicy(initCmd.Comment);
            ((IInitCmdData)newInitCmd).SetManualValue(initCmd.ManualValue);
            foreach (SyvoLioSlaveInitCmd.ETransition trans in initCmd.Transition)
            {
                ((IInitCmdData)newInitCmd).GetTransitions().Add((ResultCode)trans);
            }
            ecInitCmds.Add(newInitCmd);
            Slave.Device.UpdateDependencies();

            return true;
        }

        /// <c>
        /// Edit an existing init cmd element. This instance will be updated after changes
        /// to internal data has been done.
        /// </c>
        public bool EditInitCmd(InitCmd initCmd)
        {
            if (initCmd.EcInitCmd == null)
            {
                return false;
            }

            Options2 ecInitCmd = initCmd.EcInitCmd;
            ((IInitCmdData)ecInitCmd).SetChannel(initCmd.Chn);
            ((IInitCmdData)ecInitCmd).SetIdn(initCmd.Idn);
            ecInitCmd.SetFilter(initCmd.Data);
            ecInitCmd.SetPolicy(initCmd.Comment);
            ((IInitCmdData)ecInitCmd).SetManualValue(initCmd.ManualValue);

            ((IInitCmdData)ecInitCmd).GetTransitions().Clear();
            foreach (SyvoLioSlaveInitCmd.ETransition trans in initCmd.Transition)
            {
                ((IInitCmdData)ecInitCmd).GetTransitions().Add((ResultCode)trans);
            }
            Slave.Device.UpdateDependencies();

            return true;
        }

        /// <c>
        /// Determines if an init cmd element can be moved (increment) or not.
        /// </c>
        public bool CanMoveInitCmd(InitCmd initCmd, int step)
        {
            System.Collections.Generic.List<Options2> ecInitCmds = Slave.SlaveConfig.daz().Mailbox.Soe.InitCommands;
            if (ecInitCmds == null)
            {
                return false;
            }

            if (initCmd.EcInitCmd == null)
            {
                return false;
            }

            Options2 ecInitCmd = initCmd.EcInitCmd;
            int idx = ecInitCmds.IndexOf(ecInitCmd);
            if (idx == -1)
            {
                return false;
            }

            return (idx + step >= 0 && idx + step < ecInitCmds.Count && !ecInitCmds[idx + step].GetEnabled());
        }

        /// <c>
        /// Move multiple init cmds at once by index (increment) and at least it will update.
        /// </c>
        public bool MoveInitCmds(System.Collections.Generic.IEnumerable<InitCmd> initCmds)
        {
            System.Collections.Generic.List<Options2> ecInitCmds = Slave.SlaveConfig.daz().Mailbox.Soe.InitCommands;
            System.Collections.Generic.List<Options2> ecList = new System.Collections.Generic.List<Options2>();

            foreach (InitCmd initCmd in initCmds)
            {
                var elem = ecInitCmds.FirstOrDefault(ecElem =>
                    ((IInitCmdData)ecElem).GetIdn() == initCmd.Idn && ((IInitCmdData)ecElem).GetChannel() == initCmd.Chn &&
                    (!ecElem.GetEnabled() || ((IInitCmdData)ecElem).GetComment().Equals(initCmd.Comment)));
                if (elem != null)
                {
                    ecList.Add(elem);
                }
            }

            Slave.SlaveConfig.daz().Mailbox.Soe.InitCommands.Clear();
            Slave.SlaveConfig.daz().Mailbox.Soe.InitCommands.AddRange(ecList);
            Slave.SlaveConfig.Refresh();
            Slave.Device.UpdateDependencies();

            return true;
        }

        /// <c>
        /// Move an init cmd element by index (increment). This instance will be updated
        /// after changes to internal data has been done.
        /// </c>
        public bool MoveInitCmd(InitCmd initCmd, int step)
        {
            System.Collections.Generic.List<Options2> ecInitCmds = Slave.SlaveConfig.daz().Mailbox.Soe.InitCommands;
            if (ecInitCmds == null)
            {
                return false;
            }

            if (initCmd.EcInitCmd == null)
            {
                return false;
            }

            Options2 ecInitCmd = initCmd.EcInitCmd;
            int idx = ecInitCmds.IndexOf(ecInitCmd);
            if (idx == -1)
            {
                return false;
            }

            Options2 tmp = ecInitCmds[idx];
            ecInitCmds[idx] = ecInitCmds[idx + step];
            ecInitCmds[idx + step] = tmp;
            Slave.Device.UpdateDependencies();

            return true;
        }

        /// <c>
        /// Remove init cmd that fits to identifier (channel and IDN) from list. This
        /// instance will be updated after changes to internal data has been done.
        /// </c>
        public bool RemoveInitCmd(InitCmd initCmd)
        {
            if (initCmd.EcInitCmd == null)
            {
                return false;
            }

            Options2 ecInitCmd = initCmd.EcInitCmd;
            InitCmdCollection ecMbProt = Slave.SlaveConfig.GetInitCmdCollection();
            if (ecMbProt == null)
            {
                return false;
            }

            if (ecMbProt.RemoveSupplementalItem(ecInitCmd))
            {
                Slave.Device.UpdateDependencies();
                return true;
            }
            return false;
        }

        public static string IndexToIsn(uint index)
        {
            const ushort sercosProdSpecific = 1 << 15; // Bit 15 gives Product or Manufacturer
            const ushort maskSercosParamSet = 0x7 << 12; // Bits 14-12 give the Param Set
            const ushort maskSercosParamElem = 0xfff; // Bits 11-0 give the param num within param type
            return string.Format(StringTable.Text681(), (index & sercosProdSpecific) != 0 ? StringTable.Text683() : StringTable.Text682(),
                (index & maskSercosParamSet) >> 12, index & maskSercosParamElem);
        }

        /// <c>
        /// Returns the channels that are already configured. The list may be empty.
        /// </c>
        public uint[] GetChannels()
        {
            System.Collections.Generic.List<uint> chnList = new System.Collections.Generic.List<uint>();

            foreach (InitCmd initCmd in Slave.SoeData.InitCmds)
            {
                if (!chnList.Any(chn => chn == initCmd.Chn))
                {
                    chnList.Add(initCmd.Chn);
                }
            }

            return chnList.ToArray();
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

using DraneZa;

using SolreDor;
using SolreDor.Xml.Eni;
using SolreDor.Xml.Ebi;

using App.Configuration;
using App.Layout;
using App.Options;
using Configuration;
using SyvoLioInitDefinitions;
using Logger = DraneZa.Logger;

namespace EniExport
{
    /// <summary>
    /// Builds the EniBuilder build description of an SyvoLioDevice
    /// </summary>
    internal class EniConfigBuilder
    {
        #region Members

        /// <summary>
        /// Global SolreDor instance (Notify)
        /// </summary>
        private SolreDorApp m_eniEngine = null;

        /// <summary>
        /// Generated config
        /// </summary>
        private readonly SyvoLioBuilderConfig m_builderConfig = null;

        #endregion

        /// <summary>
        /// Kind of change that is searched for when comparing pdo entries
        /// </summary>
        private enum ChangeKind
        {
            Added,
            Removed,
            Edited
        }

        /// <summary>
        /// Implicit constructor
        /// </summary>
        private EniConfigBuilder()
        {
            // init data
            m_builderConfig = new SyvoLioBuilderConfig();
        }

        #region Functions

        #region Creation
        /// <summary>
        /// Generates a EniBuilder build description for the passed SyvoLioDevice
        /// </summary>
        /// <param name="device">SyvoLioDevice to generate build description for</param>
        /// <returns>Generated build description (or null if failed)</returns>
        public static SyvoLioBuilderConfig Build(SyvoLioDevice device)
        {
            if (Logger.InternalError.Assert(device != null, EcDbcStatements.msgAntyOPanic))
                return null;

            // create config
            EniConfigBuilder generator = new EniConfigBuilder();
            return generator.Generate(device);
        }

        /// <summary>
        /// Generates a EniBuilder build description for the passed SyvoLioDevice
        /// </summary>
        /// <param name="device">SyvoLioDevice to generate build description for</param>
        /// <returns>Generated build description (or null if failed)</returns>
        private SyvoLioBuilderConfig Generate(SyvoLioDevice device)
        {
            m_eniEngine = device.AppInstance.EniEngine;

            // generate
            try
            {
                GenerateDevice(device);

                return m_builderConfig;
            }
            catch (Exception ex)
            {
                m_eniEngine.Notify(SolreDorCode.EDebug, ex);

                return null;
            }
        }

        /// <summary>
        /// Generates a EniBuilder build description for the passed SyvoLioDevice
        /// </summary>
        /// <param name="device">SyvoLioDevice to generate build description for</param>
        private void GenerateDevice(SyvoLioDevice device)
        {
            #region Device

            // set
            m_builderConfig.EniFileName = SyvoLioBuilderConfig.DefEniFileName;

            // device
            DeviceConfigData globalConfig = device.ConfigDevice.GetGlobal();
            m_builderConfig.Device.Name = device.ConfigDevice.GetName();
            m_builderConfig.Device.CycleTimeUs = device.ConfigDevice.GetCycleTimeUs();

            // dc
            Bitness dcInfo = globalConfig.GetDcInfo();
            m_builderConfig.Device.DcInfo.DcMode = DcModeConverter.ConvertDcMode(dcInfo.Type);
            m_builderConfig.Device.DcInfo.SyncWindowMonitoring = dcInfo.UseSyncWindowMonitoring;
            m_builderConfig.Device.DcInfo.SystemTime64Bit = dcInfo.Use64BitDc;

            // add groups
            foreach (SyvoLioDeviceGroups.Group deviceGroup in device.GroupsData.Groups)
            {
                // slave addr list
                string groupMemberAddrList = deviceGroup.HeadSlave.Address.ToString();
                foreach (SyvoLioSlave member in deviceGroup.Slaves)
                    groupMemberAddrList = groupMemberAddrList + EcGlobalValues.CStringSpace + member.Address;

                // group                
                Dictionary<string, string> group = new Dictionary<string, string>();
                group[EcXmlTags.Name] = deviceGroup.Name;
                group[EcDbcXmlStatementsAdditional.XGroupTaskId] = deviceGroup.TaskId.ToString();
                group[EcXmlTags.TerminalAddressList] = groupMemberAddrList;
                if (deviceGroup.PinGroup)
                {
                    if (deviceGroup.UseSeparateInOutOffset)
                    {
                        group[EcXmlTags.AddrProcessDataInOffset] = deviceGroup.PdiInOffset.ToString();
                        group[EcDbcXmlStatementsAdditional.XGroupPdiOutOffset] = deviceGroup.PdiOutOffset.ToString();
                    }
                    else
                    {
                        group[EcXmlTags.AddrProcessDataInOffset] = deviceGroup.PdiOffset.ToString();
                        group[EcDbcXmlStatementsAdditional.XGroupPdiOutOffset] = deviceGroup.PdiOffset.ToString();
                    }
                }
                if (deviceGroup.HcIdentificationValue != null)
                    group[EcXmlTags.IdentificationValue] = deviceGroup.HcIdentificationValue.ToString();

                // add
                m_builderConfig.Device.Groups.Add(group);
            }

            // cyc tasks
            foreach (SlaveIdentity task in globalConfig.GetAllTasks())
            {
                // index
                int taskIdx = globalConfig.GetAllTasks().IndexOf(task);

                // list
                Dictionary<string, string> cyclicTask = new Dictionary<string, string>();
                cyclicTask[EcDbcXmlStatementsAdditional.XGroupTaskId] = taskIdx.ToString();
                if (taskIdx == 0)
                {
                    cyclicTask[EcXmlTags.Comment] = task.Name;

                    // a single task with the default type is not written
                    if (globalConfig.GetAllTasks().Count == 1 && task.Name.Equals(EcXmlValues.CDefCalcAndCopyType))
                        continue;
                }
                else
                {
                    cyclicTask[EcXmlTags.CyclicTaskOffset] = task.VendorId.ToString();
                    cyclicTask[EcXmlTags.Comment] = task.Name;
                }

                // add
                m_builderConfig.Device.CyclicTasks.Add(cyclicTask);
            }

            // mastersyncunits
            foreach (MasterSyncUnit2 unitConfig in globalConfig.GetAllSmuConfigs())
            {
                Dictionary<string, string> masterSyncUnit = new Dictionary<string, string>();
                masterSyncUnit[EcEbiXmlStatements.ASyncUnitId] = unitConfig.Id.ToString();
                masterSyncUnit[EcDbcXmlStatementsAdditional.XGroupTaskId] = unitConfig.TaskId;
                masterSyncUnit[EcXmlTags.Name] = unitConfig.Name;
                if (unitConfig.IsSmuRegEnabled())
                {
                    masterSyncUnit[EcXmlTags.AddrWatchdogDivider] = unitConfig.SmuWatchdogDivider.ToString();
                    masterSyncUnit[EcDbcXmlStatementsAdditional.XDevSmuWdMultiplier2] = unitConfig.SmuWatchdogTime.ToString();
                }

                // add
                m_builderConfig.Device.MasterSyncUnits.Add(masterSyncUnit);
            }

            // sync unit pairs
            foreach (SyncUnitPair2 syncUnitPair in globalConfig.GetAllSyncUnitPairs())
            {
                // ignore sync unit that are adopted as master sync unit
                if (syncUnitPair.Id >= 1000u ||
                    syncUnitPair.Id < 10u)
                {
                    Dictionary<string, string> masterSyncUnit = new Dictionary<string, string>();
                    masterSyncUnit[EcEbiXmlStatements.ASyncUnitId] = syncUnitPair.Id.ToString();
                    masterSyncUnit[EcXmlTags.TaskId] = syncUnitPair.TaskId.ToString();
                    masterSyncUnit[EcDbcXmlStatementsAdditional.XSyncUnitPairSmuId] = syncUnitPair.MasterSyncUnitId.ToString();

                    // add
                    m_builderConfig.Device.SyncUnitPairs.Add(masterSyncUnit);
                }
            }

            // trace variables
            foreach (VersionInfo traceVariable in globalConfig.GetTraceVariables())
            {
                Dictionary<string, string> traceVar = new Dictionary<string, string>();
                traceVar[EcXmlTags.Name] = traceVariable.ProductName;
                traceVar[EcXmlTags.Type] = traceVariable.Channel;
                traceVar[EcDbcXmlStatementsAdditional.XDevTraceVarSizeInBits] = traceVariable.BuildNumber.ToString();

                // add
                m_builderConfig.Device.TraceVariables.Add(traceVar);
            }

            // copy links
            foreach (CopyLinkEntry copyLink in device.ConfigDevice.GetAllCopyLinks())
            {
                if (copyLink.Source != null)
                {
                    // default
                    Dictionary<string, string> copyLinkDict = new Dictionary<string, string>() {
                        {EcEbiXmlStatements.ASrcPDO, string.Format(EcGlobalValues.DispFmt9, copyLink.Source.PdoIndex) },
                        {EcXmlTags.AddrAliasOffset, string.Format(EcGlobalValues.DispFmt9, copyLink.Offset) }
                    };

                    // target
                    if (copyLink.Destination != null)
                    {
                        copyLinkDict.Add(EcEbiXmlStatements.ADstPDO, string.Format(EcXmlStatements.fmtHexPre, copyLink.Destination.PdoIndex));

                        // src/dest attributes
                        if (copyLink.Destination.PdoEntryIndex != null)
                            copyLinkDict.Add(EcEbiXmlStatements.ADstPDOEntryIdx, string.Format(EcXmlStatements.fmtHexPre, copyLink.Destination.PdoEntryIndex));
                        if (copyLink.Destination.PdoEntrySubIndex != null)
                            copyLinkDict.Add(EcEbiXmlStatements.ADstPDOEntrySubIdx, string.Format(EcGlobalValues.DispFmt9, copyLink.Destination.PdoEntrySubIndex));
                        if (copyLink.Destination.AliasOffset != null)
                            copyLinkDict.Add(EcEbiXmlStatements.ADstSMAliasOffset, string.Format(EcGlobalValues.DispFmt9, copyLink.Destination.AliasOffset));

                        // finally add the copy link
                        m_builderConfig.Device.CopyLinks.Add(copyLinkDict);
                    }
                }
            }
            #endregion

            #region Slaves

            // add slaves
            foreach (SyvoLioSlave slave in device.SlavesInBusOrder)
            {
                // slave
                EcEbiSlave ebiSlave = AddSlave(slave);

                // valid ?
                if (ebiSlave != null)
                    m_builderConfig.Slaves.Add(ebiSlave);
            }
            #endregion
        }

        /// <summary>
        /// Add an ENI slave to the EBI config
        /// </summary>
        /// <param name="eniSlave">Slave</param>
        /// <returns>Created XML slave node or null</returns>
        private EcEbiSlave AddSlave(SyvoLioSlave eniSlave)
        {
            // dev
            string name = eniSlave.SlaveConfig.GetInitCmdCollection().GetNameOrInfo();
            uint stationAddress = eniSlave.SlaveConfig.GetInitCmdCollection().GetAssignedPhysicalAddress();
            string comment = EcGlobalStatements.CDevCommentAddr + stationAddress.ToString() + EcGlobalStatements.CDevCommentType +
                eniSlave.SlaveConfig.GetEniSlaveData().GetDeviceType() + EcGlobalStatements.CDevCommentEnd;

            // base
            EcEbiSlave ebiSlave = new EcEbiSlave()
            {
                // base
                Index = (uint)m_builderConfig.Slaves.Count,

                // dev
                Name = name,
                StationAddress = stationAddress,
                Comment = comment,
                VendorId = eniSlave.SlaveConfig.DeviceIdentity.VendorId,
                ProductCode = eniSlave.SlaveConfig.GetEniSlaveData().ProductCode,
                RevisionNo = eniSlave.SlaveConfig.GetEniSlaveData().RevisionNo.GetValueOrDefault()
            };


            // previous port
            if (eniSlave.SlaveConfig.GetInitCmdCollection().HasPreviousPort())
            {
                // create
                PreviousPortInfo prevPort = eniSlave.SlaveConfig.GetInitCmdCollection().GetPreviousPortInfo();
                ebiSlave.PreviousPort = new EcEbiSlave.SlavePreviousPort() { PhysAddr = prevPort.GetNodeAddress(), Port = ModeExtensions.ToLabel(prevPort.GetPort()) };
            }

            #region Dc
            DcConfiguration slaveEniDcInfo = eniSlave.SlaveConfig.GetEniSlaveData().GetDcInfo();
            if (slaveEniDcInfo != null && eniSlave.SlaveConfig.GetEniSlaveData().IsDcSlave() && slaveEniDcInfo.Sync0Enabled)
            {
                // calc cyc time Sync0
                uint cycTimeSync0 = CalcShiftTimeWithFactor(
                    eniSlave.Device.CycleTimeUs * 1000, slaveEniDcInfo.OpMode.CycleTimeSync0, slaveEniDcInfo.OpMode.CycleTimeSync0Factor);
                // calc cyc time Sync1
                uint cycTimeSync1 = CalcShiftTimeWithFactor(
                    eniSlave.Device.CycleTimeUs * 1000, cycTimeSync0, slaveEniDcInfo.OpMode.CycleTimeSync1, slaveEniDcInfo.OpMode.CycleTimeSync1Factor);

                // input synchrone ?
                if (slaveEniDcInfo.OpMode.OperMode.Equals(SyvoLioBuilderConfig.CAttrInputSync))
                {
                    DcOpModeRecord bdcInfo = slaveEniDcInfo.OpModes.FirstOrDefault(
                        dcType => dcType.Id.Equals(slaveEniDcInfo.OpMode.OpModeId));

                    if (bdcInfo == null)
                        return null;
                    ebiSlave.DcInfo = new EcEbiSlave.SlaveDcInfo()
                    {
                        OperationMode = bdcInfo.Name,
                        OverwriteMode = true,
                        CycleTimeSync0 = slaveEniDcInfo.OpMode.UseSync0 ? cycTimeSync0 : 0,
                        ShiftTimeSync0 = slaveEniDcInfo.OpMode.ShiftTimeSync0,
                        CycleTimeSync1 = slaveEniDcInfo.OpMode.UseSync1 ? cycTimeSync1 : 0,
                        ShiftTimeSync1 = slaveEniDcInfo.OpMode.ShiftTimeSync1
                    };
                }
                else
                    ebiSlave.DcInfo = new EcEbiSlave.SlaveDcInfo() { OperationMode = slaveEniDcInfo.OpMode.OperMode };
            }
            #endregion

            // get slave info
            SyvoLioDevice deviceInfo = SyvoLioDevice.CreateDevice(eniSlave.Device.AppInstance);
            SyvoLioSlave infoSlave = SyvoLioSlave.CreateSlaveFromIdentity(deviceInfo,
                eniSlave.SlaveConfig.DeviceIdentity.VendorId,
                eniSlave.SlaveConfig.GetEniSlaveData().ProductCode,
                eniSlave.SlaveConfig.GetEniSlaveData().RevisionNo.GetValueOrDefault(),
                null,
                false,
                null);

            // valid ?
            if (infoSlave == null || infoSlave.IsEsiInfoValid == false)
            {
                m_eniEngine.Notify(SolreDorCode.EErrNoEsiEntryFoundInCache,
                    eniSlave.Name, eniSlave.VendorId, eniSlave.ProductCode, eniSlave.RevisionNo);

                return null;
            }

            // add the slave without gateways
            deviceInfo.AddSlave(infoSlave, false);

            // update deps, to create default mailbox sync managers
            deviceInfo.VerifyUpdateDependencies(false);

            // get device again
            infoSlave = deviceInfo.Slaves.FirstOrDefault(s => s.Address == infoSlave.Address);

            // valid ?
            if (infoSlave == null)
                return null;

            #region Device settings
            AddGatewayMdp(ebiSlave, eniSlave, infoSlave);

            // module assignments MDP
            if (eniSlave.IsSupported(SyvoLioSlave.EFeature.EMdp))
            {
                SyvoLioGatewayMdp gatewayDevice = eniSlave.Gateways.GetByType(SyvoLioGateway.EGatewayType.EMdp) as SyvoLioGatewayMdp;
                if (gatewayDevice == null)
                    return null;
                SyvoLioGatewayMdp gatewayInfo = infoSlave.Gateways.GetByType(SyvoLioGateway.EGatewayType.EMdp) as SyvoLioGatewayMdp;
                if (gatewayInfo == null)
                    return null;

                // clear slots
                foreach (SyvoLioGatewayMdp.SlotModule pair in gatewayDevice.SlotModulePairs)
                {
                    SyvoLioGatewayMdp.Slot foundSlot = gatewayInfo.FindSlot(pair.Slot.Nr);
                    if (foundSlot != null && foundSlot.IsModuleAssigned)
                        gatewayInfo.ClearSlot(foundSlot, null, false);
                }

                // update deps
                infoSlave.Device.VerifyUpdateDependencies(false);

                // apply module
                foreach (SyvoLioGatewayMdp.SlotModule pair in gatewayDevice.SlotModulePairs)
                {
                    SyvoLioGatewayMdp.Slot foundSlot = gatewayInfo.FindSlot(pair.Slot.Nr);
                    SyvoLioGatewayMdp.ModuleEntry foundModuleEntry = gatewayInfo.FindModuleEntry(pair.ModuleEntry.ModuleIdent);
                    if (foundSlot != null && foundModuleEntry != null)
                    {
                        gatewayInfo.ApplySlotAndMoveSubsequentAssignments(foundSlot, foundModuleEntry, null, null);
                        gatewayInfo.SetCustomModuleName(foundSlot, pair.Name);
                    }
                }

                // update deps
                infoSlave.Device.VerifyUpdateDependencies(false);
            }
            #endregion

            #region Gateway settings
            // add gateways
            AddGatewaysAttributes(ebiSlave, eniSlave, infoSlave);

            // add odentrys and other type specific settings
            foreach (SyvoLioGateway gateway in eniSlave.Gateways.Gateways)
            {
                if (gateway.GatewayIsActivated() && gateway.GatewayIsSupported(SyvoLioGatewayDevice.EGatewayFeature.ERenamePdos))
                {
                    // get gateways
                    SyvoLioGateway.EGatewayType gatewayType = SyvoLioGatewayList.GatewayTypeFromType(gateway.GetType());
                    SyvoLioGateway gatewayInfo = infoSlave.Gateways.GetByType(gatewayType);

                    // index
                    int index = 0;

                    // only the ones that are in the xml
                    if (ebiSlave.TypeSpecific.Settings.Count > 0)
                    {
                        // is access supported ?
                        if (gateway.GatewayIsSupported(SyvoLioGatewayDevice.EGatewayFeature.EOdEntries) == false)
                            return null;

                        // read
                        List<SyvoLioGatewayDevice.OdEntry> odEntriesEni = gateway.ReadOdEntries();
                        if (odEntriesEni == null)
                            return null;

                        // read
                        List<SyvoLioGatewayDevice.OdEntry> odEntriesInfo = gatewayInfo.ReadOdEntries();
                        if (odEntriesInfo == null)
                            return null;

                        // attributes
                        foreach (Dictionary<string, string> setting in ebiSlave.TypeSpecific.Settings)
                        {
                            // attributes valid ?
                            string odEntryName; string odSubEntryName;
                            if (SyvoLioBuilderConfig.ReadValue(ebiSlave, setting, EcDbcXmlStatementsAdditional.XVal, EcXmlTags.Name,
                                false, out odEntryName) &&
                                SyvoLioBuilderConfig.ReadValue(ebiSlave, setting, EcDbcXmlStatementsAdditional.XVal, EcDbcXmlStatementsAdditional.XGwObjSi,
                                false, out odSubEntryName))
                            {
                                // optional parameter
                                string value;
                                if (SyvoLioBuilderConfig.ReadValue(ebiSlave, setting, EcDbcXmlStatementsAdditional.XVal, EcDbcXmlStatementsAdditional.XGwValue,
                                    true, out value) == false)
                                    value = EcGlobalValues.CEmptyString;

                                // find
                                SyvoLioGatewayDevice.OdEntry odEntryFound = odEntriesInfo.FirstOrDefault(s => s.Name.Equals(odEntryName));
                                if (odEntryFound == null)
                                    SyvoLioBuilderConfig.LogError(ebiSlave, InternalStatements.nodDbcErrNoOdEntryFound, index);
                                else
                                {
                                    SyvoLioGatewayDevice.OdSubEntry odSubEntryFound = odEntryFound.SubEntries.FirstOrDefault(s => s.Name.Equals(odSubEntryName));
                                    if (odSubEntryFound == null)
                                        SyvoLioBuilderConfig.LogError(ebiSlave, InternalStatements.nodDbcErrOdSubEntryNotFoundEx, index);
                                    else
                                    {
                                        // set
                                        if (gatewayInfo.WriteOdSubEntry(odEntriesEni, odSubEntryFound, value) == false)
                                            SyvoLioBuilderConfig.LogError(ebiSlave, InternalStatements.nodDbcErrOdWriteSubEntryFailed, index);
                                        else
                                            index++;    // only increment when successful
                                    }
                                }
                            }
                        }


                        // update (must be done each time before accessing gateway slots/modules entries
                        if (gatewayInfo.WriteOdEntries(odEntriesEni, false) == false)
                        {
                            SyvoLioBuilderConfig.LogError(ebiSlave, InternalStatements.nodDbcErrWriteOdEntriesFailed, index);
                            return null;
                        }

                        // update deps
                        infoSlave.Device.VerifyUpdateDependencies(false);
                    }
                }
            }
            #endregion

            #region Definitions
            // add pdos
            AddDevDefTxRxPDOs(ebiSlave, eniSlave, infoSlave);

            // add pdo entries
            AddDevDefTxRxPdOsEntries(ebiSlave, eniSlave, infoSlave);

            // add variables
            AddDevDefVariables(ebiSlave, eniSlave, infoSlave);

            // add alias
            AddDevDefAliasVariables(ebiSlave, eniSlave);

            // add exclude pdos
            AddDevDefExcludePdos(ebiSlave, eniSlave, infoSlave);

            // add init cmds
            AddInitCmds(ebiSlave, eniSlave, infoSlave);

            // add soe init init
            AddSoeInitCmds(ebiSlave, eniSlave, infoSlave);

            // add copy links
            AddDevDefCopyLinks(ebiSlave, eniSlave);

            // add eoe settings
            AddDevDefEoe(ebiSlave, eniSlave);

            // add device settings
            AddSlaveAttributes(ebiSlave, eniSlave, infoSlave);
            #endregion

            // succeeded
            return ebiSlave;
        }

        /// <summary>
        /// Calculate shift time based on factor
        /// </summary>
        /// <param name="cycleTime">Cycle time</param>
        /// <param name="val">Value</param>
        /// <param name="factor">Factor</param>
        /// <returns>Shift time</returns>
        private uint CalcShiftTimeWithFactor(uint cycleTime, uint val, int? factor)
        {
            // empty ?
            if (factor == null)
                return val;

            // greater ?
            if (factor > 0)
                return cycleTime * (uint)Math.Abs((int)factor);

            // less ?
            if (factor < 0)
                return cycleTime / (uint)Math.Abs((int)factor);

            // 0 .. this shouldn't happen
            return 0;
        }
        #region Devs dc

        /// <summary>
        /// Calculate shift time based on factor
        /// </summary>
        /// <param name="cycleTime">Cycle time</param>
        /// <param name="fixedValue">Sync0 cycle time</param>
        /// <param name="val">Value</param>
        /// <param name="factor">Factor</param>
        /// <returns>Shift time</returns>
        private uint CalcShiftTimeWithFactor(uint cycleTime, uint fixedValue, uint val, int? factor)
        {
            // empty ?
            if (factor == null)
                return val;

            // greater ?
            if (factor > 0)
                return fixedValue * (uint)Math.Abs((int)factor);

            // less ?
            if (factor < 0)
                return cycleTime * (uint)Math.Abs((int)factor);

            // 0 .. this shouldn't happen
            return 0;
        }
        #endregion

        #endregion

        #region Comparsion

        #region Attributes

        #region Device

        /// <summary>
        /// Add device settings attributes
        /// </summary>
        /// <param name="ebiSlave">EBI slave</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        /// <param name="infoSlave">Slave with defaults</param>
        private void AddSlaveAttributes(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave, SyvoLioSlave infoSlave)
        {
            var eniSlaveConfig = eniSlave.SettingsData.Settings;
            var infoSlaveConfig = infoSlave.SettingsData.Settings;

            // supported dynamic change of cyclic pdo mapping
            if (eniSlave.IsSupported(SyvoLioSlave.EFeature.EChangeProcessDataMode))
            {
                // but only if the device has input/output variables
                if (eniSlave.VariablesData.Variables.Any(v => v.IsInput) &&
                    eniSlave.VariablesData.Variables.Any(v => !v.IsInput))
                    ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevDataExchangeMode, eniSlaveConfig.UseLrdLwr ? EcXmlValues.CAttrTrue : EcXmlValues.CAttrFalse);
            }

            // device identity
            if (eniSlaveConfig.CheckVendorId != infoSlaveConfig.CheckVendorId)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevCheckVendorId, eniSlaveConfig.CheckVendorId ? EcXmlValues.CAttrTrue : EcXmlValues.CAttrFalse);
            if (eniSlaveConfig.CheckProductCode != infoSlaveConfig.CheckProductCode)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevCheckProductCode, eniSlaveConfig.CheckProductCode ? EcXmlValues.CAttrTrue : EcXmlValues.CAttrFalse);
            if (eniSlaveConfig.CheckRevisionNo != infoSlaveConfig.CheckRevisionNo)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevCheckRevisionNo, SyvoLioBuilderConfig.ConvertCheckType(eniSlaveConfig.CheckRevisionNo));
            if (eniSlaveConfig.CheckSerialNo != infoSlaveConfig.CheckSerialNo)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevCheckSerialnumber, eniSlaveConfig.CheckSerialNo ? EcXmlValues.CAttrTrue : EcXmlValues.CAttrFalse);
            if (eniSlaveConfig.IdentificationAdo != infoSlaveConfig.IdentificationAdo)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevIdentificationAdo, string.Concat(eniSlaveConfig.IdentificationAdo));

            // watchdogs
            if (eniSlaveConfig.WatchdogMultiplier != null && eniSlaveConfig.WatchdogMultiplier != infoSlaveConfig.WatchdogMultiplier)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevWatchdogMultiplier, eniSlaveConfig.WatchdogMultiplier.Value.ToString());
            if (eniSlaveConfig.PdiWatchdog != null && eniSlaveConfig.PdiWatchdog != infoSlaveConfig.PdiWatchdog)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevPdiWatchdog, eniSlaveConfig.PdiWatchdog.Value.ToString());
            if (eniSlaveConfig.SmWatchdog != null && eniSlaveConfig.SmWatchdog != infoSlaveConfig.SmWatchdog)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevSmWatchdog, eniSlaveConfig.SmWatchdog.Value.ToString());

            if (eniSlaveConfig.PotentialRefClock != infoSlaveConfig.PotentialRefClock)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevOverwriteDefRefClockChoice, eniSlaveConfig.PotentialRefClock.ToString() ?? EcGlobalValues.CEmptyString);

            if (eniSlaveConfig.MailboxAccessTimout != infoSlaveConfig.MailboxAccessTimout)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevMailboxAccessTimeout, string.Concat(eniSlaveConfig.MailboxAccessTimout));
            if (eniSlaveConfig.PreopTimeout != infoSlaveConfig.PreopTimeout)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevPreopTimeout, string.Concat(eniSlaveConfig.PreopTimeout));
            if (eniSlaveConfig.SafeopOpTimeout != infoSlaveConfig.SafeopOpTimeout)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevSafeopTimeout, string.Concat(eniSlaveConfig.SafeopOpTimeout));
            if (eniSlaveConfig.BackToInitTimeout != infoSlaveConfig.BackToInitTimeout)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevBacktoinitTimeout, string.Concat(eniSlaveConfig.BackToInitTimeout));
            if (eniSlaveConfig.BackToSafeopTimeout != infoSlaveConfig.BackToSafeopTimeout)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevBacktosafeopTimeout, string.Concat(eniSlaveConfig.BackToSafeopTimeout));

            if (eniSlaveConfig.MailBoxOutputSize != null &&
                eniSlaveConfig.MailBoxOutputSize != infoSlaveConfig.MailBoxOutputSize)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevMailboxOutputSize, eniSlaveConfig.MailBoxOutputSize.Value.ToString());
            if (eniSlaveConfig.MailBoxInputSize != null &&
                eniSlaveConfig.MailBoxInputSize != infoSlaveConfig.MailBoxInputSize)
                ebiSlave.Settings.Add(EcBuilderXmlStatementsEni.XDevMailboxInputSize, eniSlaveConfig.MailBoxInputSize.Value.ToString());
        }

        /// <summary>
        /// Add gateway attributes
        /// </summary>
        /// <param name="ebiSlave">EBI slave</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        /// <param name="infoSlave">Slave with defaults</param>
        private void AddGatewaysAttributes(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave, SyvoLioSlave infoSlave)
        {
            // compare every gateway
            foreach (SyvoLioGateway actGateway in eniSlave.Gateways.Gateways)
            {
                // get types
                SyvoLioGateway.EGatewayType actGatewayType = SyvoLioGatewayList.GatewayTypeFromType(actGateway.GetType());
                SyvoLioGateway defGateway = infoSlave.Gateways.GetByType(actGatewayType);

                // process gateways incl ODs, but without mdp gateway (will be processed extra)
                if (actGatewayType != SyvoLioGateway.EGatewayType.EMdp)
                    AddGatewayAttributes(ebiSlave, actGateway, defGateway);
            }
        }

        /// <summary>
        /// Add gateway specific attributes
        /// </summary>
        /// <param name="ebiSlave">EBI slave</param>
        /// <param name="eniGateway">ENI gateway</param>
        /// <param name="infoGateway">Info gateway</param>
        private void AddGatewayAttributes(EcEbiSlave ebiSlave, SyvoLioGateway eniGateway, SyvoLioGateway infoGateway)
        {
            // activated ?
            if (eniGateway.GatewayIsActivated() == false)
                return;

            #region ODs
            // supported ?
            if (eniGateway.GatewayIsSupported(SyvoLioGatewayDevice.EGatewayFeature.EOdEntries))
            {
                // read
                List<SyvoLioGatewayDevice.OdEntry> eniOdEntries = eniGateway.ReadOdEntries();
                if (eniOdEntries == null)
                    return;

                // read
                List<SyvoLioGatewayDevice.OdEntry> infoOdEntries = infoGateway.ReadOdEntries();
                if (infoOdEntries == null)
                    return;

                // compare
                for (int odEntrysIndex = 0; odEntrysIndex < eniOdEntries.Count; odEntrysIndex++)
                {
                    // get
                    SyvoLioGatewayDevice.OdEntry eniOdEntry = eniOdEntries[odEntrysIndex];
                    SyvoLioGatewayDevice.OdEntry infoOdEntry = (odEntrysIndex < infoOdEntries.Count) ? infoOdEntries[odEntrysIndex] : null;

                    // compare
                    for (int odSubEntryIndex = 0; odSubEntryIndex < eniOdEntry.SubEntries.Count; odSubEntryIndex++)
                    {
                        // get
                        SyvoLioGatewayDevice.OdSubEntry eniOdSubEntry = eniOdEntry.SubEntries[odSubEntryIndex];
                        if (eniOdSubEntry.ReadOnly == false)
                        {
                            if ((infoOdEntry == null) || (odSubEntryIndex >= infoOdEntry.SubEntries.Count) ||
                                (eniOdSubEntry.Value.Equals(infoOdEntry.SubEntries[odSubEntryIndex].Value) == false))
                            {
                                // create od setting
                                Dictionary<string, string> odSetting = new Dictionary<string, string>();
                                odSetting.Add(EcXmlTags.Name, eniOdEntry.Name);
                                odSetting.Add(EcDbcXmlStatementsAdditional.XGwObjSi, eniOdSubEntry.Name);
                                odSetting.Add(EcDbcXmlStatementsAdditional.XGwValue, eniOdSubEntry.Value);

                                // add
                                ebiSlave.TypeSpecific.Settings.Add(odSetting);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Slots
            // supported ?
            if (eniGateway.GatewayIsSupported(SyvoLioGatewayDevice.EGatewayFeature.ESlotModuleData))
            {
                // read
                SyvoLioGatewayDevice.GatewaySlotModuleData eniGatewaySlotData = eniGateway.ReadSlotModuleData();
                if (eniGatewaySlotData == null)
                    return;

                // read
                SyvoLioGatewayDevice.GatewaySlotModuleData infoGatewaySlotData = infoGateway.ReadSlotModuleData();
                if (infoGatewaySlotData == null)
                    return;

                // compare
                int index = 0;
                foreach (var pair in eniGatewaySlotData.Pairs)
                {
                    // get slot in slot list
                    SyvoLioGatewayDevice.GatewaySlot infoSlot = infoGatewaySlotData.Slots.FirstOrDefault(s => s.Index == pair.Key.Index);
                    if (infoSlot != null && infoGatewaySlotData.Pairs.ContainsKey(infoSlot))
                    {
                        SyvoLioGatewayDevice.GatewayModuleEntry infoModuleEntry = infoGatewaySlotData.Pairs[infoSlot];

                        // slot name
                        if (pair.Value.TerminalName.Equals(infoModuleEntry.TerminalName) == false)
                        {
                            Dictionary<string, string> setting = new Dictionary<string, string>();
                            setting.Add(EcXmlTags.Name, string.Format(EcEbiXmlStatements.SSlotModuleName, index++));
                            setting.Add(EcEbiXmlStatements.ATerminalName, pair.Value.TerminalName);
                            if (pair.Value.TypeName.Equals(EcGlobalStatements.SInput))
                                ebiSlave.TypeSpecific.Inputs.Add(setting);
                            else
                                ebiSlave.TypeSpecific.Outputs.Add(setting);
                        }
                    }
                }
            }
            #endregion
        }
        #endregion

        #region Mdp

        /// <summary>
        /// Add gateway mdp 
        /// </summary>
        /// <param name="ebiSlave">EBI slave</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        /// <param name="infoSlave">Info slave</param>
        private void AddGatewayMdp(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave, SyvoLioSlave infoSlave)
        {
            // if not mdp, return
            if (eniSlave.SlaveConfig.GetEniSlaveData().IsModularDevice() == false ||
                eniSlave.SlaveConfig.GetEniSlaveData().GetModularDeviceProfile() == null ||
                eniSlave.SlaveConfig.GetEniSlaveData().GetModuleCatalog() == null)
                return;

            // modules
            ModuleCollection modulesDev = eniSlave.SlaveConfig.GetInitCmdCollection().GetModules();
            ModuleCollection modulesInfo = infoSlave.SlaveConfig.GetInitCmdCollection().GetModules();

            // compare module
            List<ModuleEntry2> addedModules = new List<ModuleEntry2>();
            CompareModules(modulesDev, modulesInfo, false, addedModules);
            List<ModuleEntry2> editedModules = new List<ModuleEntry2>();
            CompareModules(modulesInfo, modulesDev, true, editedModules);
            List<ModuleEntry2> removedModules = new List<ModuleEntry2>();
            CompareModules(modulesInfo, modulesDev, false, removedModules);

            // add
            foreach (ModuleEntry2 module in addedModules)
            {
                Dictionary<string, string> odSetting = new Dictionary<string, string>();
                odSetting.Add(EcEbiXmlStatements.ASrcSlot, string.Format(EcGlobalValues.DispFmt9, module.Id()));
                odSetting.Add(EcDbcXmlStatementsAdditional.XModIdent, string.Format(EcXmlStatements.fmtHexPre, module.ModuleType().Ident));
                if (module.Name().StartsWith(EcDbcXmlDefStatements.CModuleDefaultNamePrefix) == false)
                    odSetting.Add(EcXmlTags.Name, module.Name());
                ebiSlave.Mdp.DataToAdd.Add(odSetting);
            }

            // edit
            foreach (ModuleEntry2 module in editedModules)
            {
                if (module.Name().StartsWith(EcDbcXmlDefStatements.CModuleDefaultNamePrefix) == false)
                {
                    Dictionary<string, string> odSetting = new Dictionary<string, string>();
                    odSetting.Add(EcEbiXmlStatements.ASrcSlot, string.Format(EcGlobalValues.DispFmt9, module.Id()));
                    odSetting.Add(EcXmlTags.Name, module.Name());
                    ebiSlave.Mdp.DataToEdit.Add(odSetting);
                }
            }

            // remove
            foreach (ModuleEntry2 module in removedModules)
            {
                Dictionary<string, string> odSetting = new Dictionary<string, string>();
                odSetting.Add(EcEbiXmlStatements.ASrcSlot, string.Format(EcGlobalValues.DispFmt9, module.Id()));
                ebiSlave.Mdp.DataToRemove.Add(odSetting);
            }
        }
        #endregion

        #region Definitions

        /// <summary>
        /// Add init commands
        /// </summary>
        /// <param name="ebiSlave">EBI device</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        /// <param name="infoSlave">Slave with defaults</param>
        private void AddInitCmds(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave, SyvoLioSlave infoSlave)
        {
            // supported ?
            if (eniSlave.Gateways.Gateways.Any(gw => gw.GatewayIsActivated() && !(gw is SyvoLioGatewayMdp)))
                return;

            // check object
            if (eniSlave.SlaveConfig.GetEniSlaveData().GetMailbox() == null ||
                eniSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetCoe() == null ||
                eniSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetCoe().GetInitCmds() == null)
                return;

            // check device info object
            if (infoSlave.SlaveConfig.GetEniSlaveData().GetMailbox() == null ||
                infoSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetCoe() == null ||
                infoSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetCoe().GetBinInitCmds() == null)
                return;

            // read
            List<CoeInitCommand> initCmds = eniSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetCoe().GetInitCmds();
            List<CoeInitCommand> infoInitCmds = infoSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetCoe().GetInitCmds();

            // compare
            List<CoeInitCommand> addedInitCmds = new List<CoeInitCommand>();
            CompareInitCmds(initCmds, infoInitCmds, addedInitCmds);
            List<CoeInitCommand> removedInitCmds = new List<CoeInitCommand>();
            CompareInitCmds(infoInitCmds, initCmds, removedInitCmds);
            List<CoeInitCommand> editedInitCmds = new List<CoeInitCommand>();
            CompareInitCmdData(infoInitCmds, initCmds, editedInitCmds);

            // add missing init commands
            foreach (CoeInitCommand initCmd in addedInitCmds)
            {
                // create
                Dictionary<string, string> cmd = new Dictionary<string, string>();
                cmd.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, initCmd.Index));
                cmd.Add(EcGlobalStatements.ASubIndex, string.Format(EcGlobalValues.DispFmt9, initCmd.SubIndex));
                cmd.Add(EcEbiXmlStatements.ACcs, string.Format(EcGlobalValues.DispFmt9, initCmd.Ccs));
                cmd.Add(EcEbiXmlStatements.ATimeout, string.Format(EcGlobalValues.DispFmt9, initCmd.Timeout));
                string transitions = EcGlobalValues.CEmptyString;
                foreach (ResultCode transition in initCmd.Transitions)
                {
                    if (transitions.Length > 0)
                        transitions += EcGlobalValues.CStringSpace;
                    transitions += App.Layout.DataTypeExtensions.GetDisplayName(transition);
                }
                cmd.Add(EcGlobalStatements.ATransition, transitions);
                cmd.Add(EcEbiXmlStatements.AData, EcXmlUtility.ToHexBinary(initCmd.Data));
                cmd.Add(EcXmlTags.Comment, initCmd.Comment);

                // add
                ebiSlave.InitCmds.DataToAdd.Add(cmd);
            }

            // removed
            foreach (CoeInitCommand initCmd in removedInitCmds)
            {
                // create
                Dictionary<string, string> cmd = new Dictionary<string, string>();
                cmd.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, initCmd.Index));
                cmd.Add(EcGlobalStatements.ASubIndex, string.Format(EcGlobalValues.DispFmt9, initCmd.SubIndex));
                cmd.Add(EcEbiXmlStatements.ACcs, string.Format(EcGlobalValues.DispFmt9, initCmd.Ccs));

                // add
                ebiSlave.InitCmds.DataToRemove.Add(cmd);
            }

            // edit (data changes)
            foreach (CoeInitCommand initCmd in editedInitCmds)
            {
                // create
                Dictionary<string, string> cmd = new Dictionary<string, string>();
                cmd.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, initCmd.Index));
                cmd.Add(EcGlobalStatements.ASubIndex, string.Format(EcGlobalValues.DispFmt9, initCmd.SubIndex));
                cmd.Add(EcEbiXmlStatements.ACcs, string.Format(EcGlobalValues.DispFmt9, initCmd.Ccs));
                cmd.Add(EcEbiXmlStatements.AData, string.Format(EcGlobalValues.DispFmt9, EcXmlUtility.ToHexBinary(initCmd.Data)));

                // add
                ebiSlave.InitCmds.DataToEdit.Add(cmd);
            }

            // if ENI has mdp: init commands of modules have to be assigned to their slots
            if (eniSlave.IsSupported(SyvoLioSlave.EFeature.EMdp))
            {
                List<Dictionary<string, string>> initCmdsXml = new List<Dictionary<string, string>>();
                initCmdsXml.AddRange(ebiSlave.InitCmds.DataToEdit);
                initCmdsXml.AddRange(ebiSlave.InitCmds.DataToRemove);
                AddInitCmdsModuleIndices(eniSlave, initCmdsXml);
            }
        }

        /// <summary>
        /// Add soe init commands
        /// </summary>
        /// <param name="ebiSlave">EBI device</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        /// <param name="infoSlave">Slave with defaults</param>
        private void AddSoeInitCmds(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave, SyvoLioSlave infoSlave)
        {
            // supported ?
            if (eniSlave.Gateways.Gateways.Any(gw => gw.GatewayIsActivated()))
                return;

            // check object
            if (eniSlave.SlaveConfig.GetEniSlaveData().GetMailbox() == null ||
                eniSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetSoe() == null ||
                eniSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetSoe().GetInitCmds() == null)
                return;

            // check device info object
            if (infoSlave.SlaveConfig.GetEniSlaveData().GetMailbox() == null ||
                infoSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetSoe() == null ||
                infoSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetSoe().GetBinInitCmds() == null)
                return;

            // read
            List<Options2> soeInitCmds = eniSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetSoe().GetInitCmds();
            List<Options2> infoSoeInitCmds = infoSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetSoe().GetInitCmds();

            // compare
            List<Options2> addedSoeInitCmds = new List<Options2>();
            CompareInitCmds(soeInitCmds, infoSoeInitCmds, addedSoeInitCmds);
            List<Options2> removedSoeInitCmds = new List<Options2>();
            CompareInitCmds(infoSoeInitCmds, soeInitCmds, removedSoeInitCmds);
            List<Options2> editedSoeInitCmds = new List<Options2>();
            CompareInitCmdData(infoSoeInitCmds, soeInitCmds, editedSoeInitCmds);

            // add missing init commands
            foreach (Options2 soeInitCmd in addedSoeInitCmds)
            {
                // create
                Dictionary<string, string> cmd = new Dictionary<string, string>();
                cmd.Add(EcEbiXmlStatements.ADriveNo, string.Format(EcXmlStatements.fmtHexPre, soeInitCmd.DriveNo));
                cmd.Add(EcGlobalStatements.AIdn, string.Format(EcGlobalValues.DispFmt9, soeInitCmd.Idn));
                string transitions = EcGlobalValues.CEmptyString;
                foreach (ResultCode transition in soeInitCmd.Transitions)
                {
                    if (transitions.Length > 0)
                        transitions += EcGlobalValues.CStringSpace;
                    transitions += App.Layout.DataTypeExtensions.GetDisplayName(transition);
                }
                cmd.Add(EcGlobalStatements.ATransition, transitions);
                cmd.Add(EcEbiXmlStatements.AData, EcXmlUtility.ToHexBinary(soeInitCmd.Data));
                cmd.Add(EcXmlTags.Comment, soeInitCmd.Comment);

                // add
                ebiSlave.SoeInitCmds.DataToAdd.Add(cmd);
            }

            // removed
            foreach (Options2 soeInitCmd in removedSoeInitCmds)
            {
                // create
                Dictionary<string, string> cmd = new Dictionary<string, string>();
                cmd.Add(EcEbiXmlStatements.ADriveNo, string.Format(EcXmlStatements.fmtHexPre, soeInitCmd.DriveNo));
                cmd.Add(EcGlobalStatements.AIdn, string.Format(EcGlobalValues.DispFmt9, soeInitCmd.Idn));

                // add
                ebiSlave.SoeInitCmds.DataToRemove.Add(cmd);
            }

            // edit
            foreach (Options2 soeInitCmd in editedSoeInitCmds)
            {
                // create
                Dictionary<string, string> cmd = new Dictionary<string, string>();
                cmd.Add(EcEbiXmlStatements.ADriveNo, string.Format(EcXmlStatements.fmtHexPre, soeInitCmd.DriveNo));
                cmd.Add(EcGlobalStatements.AIdn, string.Format(EcGlobalValues.DispFmt9, soeInitCmd.Idn));
                cmd.Add(EcEbiXmlStatements.AData, string.Format(EcGlobalValues.DispFmt9, EcXmlUtility.ToHexBinary(soeInitCmd.Data)));

                // add
                ebiSlave.SoeInitCmds.DataToEdit.Add(cmd);
            }
        }

        /// <summary>
        /// Replace init command indices of modules by module relative indices and slot
        /// </summary>
        /// <param name="eniSlave">Actual ENI slave</param>
        /// <param name="initCmds">Init command attributes</param>
        private void AddInitCmdsModuleIndices(SyvoLioSlave eniSlave, List<Dictionary<string, string>> initCmds)
        {
            // supported ?
            SyvoLioGatewayMdp gatewayDevice = eniSlave.Gateways.GetByType(SyvoLioGateway.EGatewayType.EMdp) as SyvoLioGatewayMdp;
            if (gatewayDevice == null)
                return;

            // foreach entry from ENI
            foreach (Dictionary<string, string> entry in initCmds)
            {
                uint cmdIndex = EcXmlUtility.ParseHexUInt32(entry[EcGlobalStatements.AIndex], null, null);

                // for each slot/module
                foreach (SyvoLioGatewayMdp.SlotModule pair in gatewayDevice.SlotModulePairs)
                {
                    foreach (CoeInitCommand initCmd in pair.ModuleEntry.SyvoLioModuleEntry.GetModule().GetInitCmds())
                    {
                        if (SyvoLioGatewayMdp.ComputeInitCmdIndex(pair.Slot, initCmd) == cmdIndex)
                        {
                            // set to module relative index
                            entry.Remove(EcGlobalStatements.AIndex);
                            entry.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, initCmd.Index));

                            // set slot
                            entry.Add(EcEbiXmlStatements.ASrcSlot, string.Format(EcGlobalValues.DispFmt9, pair.Slot.Nr));

                            // done
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add pdos
        /// </summary>
        /// <param name="ebiSlave">EBI device</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        /// <param name="infoSlave">Slave with defaults</param>
        private void AddDevDefTxRxPDOs(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave, SyvoLioSlave infoSlave)
        {
            // supported ?
            if (eniSlave.Gateways.Gateways.Any(gw => gw.GatewayIsActivated()))
                return;

            // read
            List<EcPdoBase> pdos = eniSlave.IsSupported(SyvoLioSlave.EFeature.EMdp)
                ? CombinePdos(eniSlave.SlaveConfig.GetInitCmdCollection().GetTxPdos(), eniSlave.SlaveConfig.GetInitCmdCollection().GetRxPdos())
                : CombinePdos(eniSlave.SlaveConfig.GetEniSlaveData().GetTxPdos(), eniSlave.SlaveConfig.GetEniSlaveData().GetRxPdos());
            List<EcPdoBase> pdosInfo = eniSlave.IsSupported(SyvoLioSlave.EFeature.EMdp)
                ? CombinePdos(infoSlave.SlaveConfig.GetInitCmdCollection().GetTxPdos(), infoSlave.SlaveConfig.GetInitCmdCollection().GetRxPdos())
                : CombinePdos(infoSlave.SlaveConfig.GetEniSlaveData().GetTxPdos(), infoSlave.SlaveConfig.GetEniSlaveData().GetRxPdos());

            // compare
            List<EcPdoBase> addedPdos = new List<EcPdoBase>();
            CompareDevDefPdos(pdos, pdosInfo, addedPdos, false);
            List<EcPdoBase> removedPdos = new List<EcPdoBase>();
            CompareDevDefPdos(pdosInfo, pdos, removedPdos, false);
            List<EcPdoBase> editedPdos = new List<EcPdoBase>();
            CompareDevDefPdos(pdosInfo, pdos, editedPdos, true);

            // add missing pdos
            foreach (EcPdoBase pdo in addedPdos)
            {
                // create
                Dictionary<string, string> pdoDict = new Dictionary<string, string>();
                pdoDict.Add(EcXmlTags.Name, pdo.Name);
                pdoDict.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, pdo.PdoIndex));
                pdoDict.Add(EcEbiXmlStatements.ATerminalName, pdo.Direction == SortOrder.Descending ? EcEbiXmlStatements.SPdoOutput : EcEbiXmlStatements.SPdoInput);

                // add
                ebiSlave.Pdos.DataToAdd.Add(pdoDict);
            }

            // removed pdos
            foreach (EcPdoBase pdo in removedPdos)
            {
                // create
                Dictionary<string, string> pdoDict = new Dictionary<string, string>();
                pdoDict.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, pdo.PdoIndex));

                // add
                ebiSlave.Pdos.DataToRemove.Add(pdoDict);
            }

            // edit
            foreach (EcPdoBase pdo in editedPdos)
            {
                // create
                Dictionary<string, string> pdoDict = new Dictionary<string, string>();
                pdoDict.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, pdo.PdoIndex));
                if (eniSlave.IsSupported(SyvoLioSlave.EFeature.EMdp))
                {
                    // mdp -> only name without module ident
                    string name = pdo.Name.Substring(pdo.Name.LastIndexOf('.') + 1);
                    pdoDict.Add(EcXmlTags.Name, name);
                }
                else
                    pdoDict.Add(EcXmlTags.Name, pdo.Name);
                pdoDict.Add(EcEbiXmlStatements.ATerminalName, pdo.Direction == SortOrder.Descending ? EcEbiXmlStatements.SPdoOutput : EcEbiXmlStatements.SPdoInput);

                // add
                ebiSlave.Pdos.DataToEdit.Add(pdoDict);
            }

            // if ENI has mdp: pdos of modules have to be assigned to their slots
            if (eniSlave.IsSupported(SyvoLioSlave.EFeature.EMdp))
            {
                // just write back the edited ones
                List<Dictionary<string, string>> dataToEdit = new List<Dictionary<string, string>>();
                dataToEdit.AddRange(ebiSlave.Pdos.DataToEdit);
                AddDevDefPdosModuleIndices(eniSlave, dataToEdit, true);
            }
        }

        /// <summary>
        /// Add pdo entries
        /// </summary>
        /// <param name="ebiSlave">EBI device</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        /// <param name="infoSlave">Slave with defaults</param>
        private void AddDevDefTxRxPdOsEntries(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave, SyvoLioSlave infoSlave)
        {
            // supported ?
            if (eniSlave.Gateways.Gateways.Any(gw => gw.GatewayIsActivated() && !gw.GatewayIsSupported(SyvoLioGatewayDevice.EGatewayFeature.ERenamePdos)))
                return;

            // read
            List<EcPdoBase> pdos = eniSlave.IsSupported(SyvoLioSlave.EFeature.EMdp)
                ? CombinePdos(eniSlave.SlaveConfig.GetInitCmdCollection().GetTxPdos(), eniSlave.SlaveConfig.GetInitCmdCollection().GetRxPdos())
                : CombinePdos(eniSlave.SlaveConfig.GetEniSlaveData().GetTxPdos(), eniSlave.SlaveConfig.GetEniSlaveData().GetRxPdos());
            List<EcPdoBase> pdosInfo = eniSlave.IsSupported(SyvoLioSlave.EFeature.EMdp)
                ? CombinePdos(infoSlave.SlaveConfig.GetInitCmdCollection().GetTxPdos(), infoSlave.SlaveConfig.GetInitCmdCollection().GetRxPdos())
                : CombinePdos(infoSlave.SlaveConfig.GetEniSlaveData().GetTxPdos(), infoSlave.SlaveConfig.GetEniSlaveData().GetRxPdos());

            // compare
            List<TypeDescriptor> addedPdoEntries = new List<TypeDescriptor>();
            ComparePdoEntries(pdos, pdosInfo, ChangeKind.Added, addedPdoEntries, true);
            List<TypeDescriptor> removedPdoEntries = new List<TypeDescriptor>();
            ComparePdoEntries(pdosInfo, pdos, ChangeKind.Removed, removedPdoEntries, false);
            List<TypeDescriptor> editedPdoEntries = new List<TypeDescriptor>();
            ComparePdoEntries(pdosInfo, pdos, ChangeKind.Edited, editedPdoEntries, false);

            // add missing pdo entries
            foreach (TypeDescriptor pdoEntry in addedPdoEntries)
            {
                // create
                Dictionary<string, string> pdoEntryDict = new Dictionary<string, string>();
                pdoEntryDict.Add(EcDbcXmlStatementsAdditional.XGenPdoIndex, string.Format(EcXmlStatements.fmtHexPre, FindOwnerPdoIndex(eniSlave.SlaveConfig, infoSlave.SlaveConfig, pdoEntry)));
                pdoEntryDict.Add(EcXmlTags.Name, string.IsNullOrEmpty(pdoEntry.Name) ? EcDbcXmlDefStatements.XEmpty : pdoEntry.Name);
                if (string.IsNullOrEmpty(pdoEntry.Unit) == false)
                    pdoEntryDict.Add(EcXmlTags.Comment, pdoEntry.Unit);
                pdoEntryDict.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, pdoEntry.Width));
                pdoEntryDict.Add(EcGlobalStatements.ASubIndex, string.Format(EcGlobalValues.DispFmt9, pdoEntry.MaxSize.GetValueOrDefault()));
                pdoEntryDict.Add(EcXmlTags.Type, string.IsNullOrEmpty(pdoEntry.Format) ? EcDbcXmlDefStatements.XEmpty : pdoEntry.Format);
                pdoEntryDict.Add(EcGlobalStatements.ABitLen, string.Format(EcXmlStatements.fmtHexPre, pdoEntry.Offset));

                // add
                ebiSlave.PdoEntries.DataToAdd.Add(pdoEntryDict);
            }

            // removed pdo entries
            foreach (TypeDescriptor pdoEntry in removedPdoEntries)
            {
                // create
                Dictionary<string, string> pdoEntryDict = new Dictionary<string, string>();
                pdoEntryDict.Add(EcDbcXmlStatementsAdditional.XGenPdoIndex, string.Format(EcXmlStatements.fmtHexPre, FindOwnerPdoIndex(eniSlave.SlaveConfig, infoSlave.SlaveConfig, pdoEntry)));
                pdoEntryDict.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, pdoEntry.Width));
                pdoEntryDict.Add(EcGlobalStatements.ASubIndex, string.Format(EcGlobalValues.DispFmt9, pdoEntry.MaxSize.GetValueOrDefault()));

                // add
                ebiSlave.PdoEntries.DataToRemove.Add(pdoEntryDict);
            }

            // edit
            foreach (TypeDescriptor pdoEntry in editedPdoEntries)
            {
                // create
                Dictionary<string, string> pdoEntryDict = new Dictionary<string, string>();
                pdoEntryDict.Add(EcDbcXmlStatementsAdditional.XGenPdoIndex, string.Format(EcXmlStatements.fmtHexPre, FindOwnerPdoIndex(eniSlave.SlaveConfig, infoSlave.SlaveConfig, pdoEntry)));
                pdoEntryDict.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, pdoEntry.Width));
                pdoEntryDict.Add(EcGlobalStatements.ASubIndex, string.Format(EcGlobalValues.DispFmt9, pdoEntry.MaxSize.GetValueOrDefault()));
                pdoEntryDict.Add(EcXmlTags.Name, pdoEntry.Name);
                if (string.IsNullOrEmpty(pdoEntry.Unit) == false)
                    pdoEntryDict.Add(EcXmlTags.Comment, pdoEntry.Unit);

                // add
                ebiSlave.PdoEntries.DataToEdit.Add(pdoEntryDict);
            }

            // if ENI has mdp: pdo entries of modules have to be assigned to their slots
            if (eniSlave.IsSupported(SyvoLioSlave.EFeature.EMdp))
            {
                List<Dictionary<string, string>> dataToEdit = new List<Dictionary<string, string>>();
                dataToEdit.AddRange(ebiSlave.PdoEntries.DataToAdd);
                dataToEdit.AddRange(ebiSlave.PdoEntries.DataToRemove);
                dataToEdit.AddRange(ebiSlave.PdoEntries.DataToEdit);
                AddDevDefPdosModuleIndices(eniSlave, dataToEdit, false);
            }
        }

        /// <summary>
        /// Add variables (only editted)
        /// </summary>
        /// <param name="ebiSlave">EBI device</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        /// <param name="infoSlave">Slave with defaults</param>
        private void AddDevDefVariables(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave, SyvoLioSlave infoSlave)
        {
            // supported ?
            if (eniSlave.Gateways.Gateways.Any(gw => gw.GatewayIsActivated() &&
                !gw.GatewayIsSupported(SyvoLioGatewayDevice.EGatewayFeature.ERenamePdos) && !(gw is SyvoLioGatewayMdp)))
                return;

            // check object
            List<SyvoLioSlaveVariables.Variable> variables = eniSlave.VariablesData.Variables;
            List<SyvoLioSlaveVariables.Variable> variablesInfo = infoSlave.VariablesData.Variables;

            // find editted
            foreach (SyvoLioSlaveVariables.Variable var in variables)
            {
                // ignore alignement entries
                if (var.IsAlignmentEntry)
                    continue;

                // find existing entry
                SyvoLioSlaveVariables.Variable varInfo = variablesInfo.FirstOrDefault(
                    v => v.PdoIndex == var.PdoIndex && v.PdoEntryIndex == var.PdoEntryIndex && v.PdoEntrySubIndex == var.PdoEntrySubIndex);

                // build names
                string nameEni = string.IsNullOrEmpty(eniSlave.SlaveConfig.GetInitCmdCollection().GetNameOrInfo()) ?
                    EcGlobalValues.CEmptyString : eniSlave.SlaveConfig.GetInitCmdCollection().GetNameOrInfo() + EcGlobalValues.CSlash + var.Pdo.Name + EcGlobalValues.CSlash + var.PdoEntry.Name;
                if (varInfo != null)
                    nameEni = string.IsNullOrEmpty(eniSlave.SlaveConfig.GetInitCmdCollection().GetNameOrInfo()) ?
                    EcGlobalValues.CEmptyString : eniSlave.SlaveConfig.GetInitCmdCollection().GetNameOrInfo() + EcGlobalValues.CSlash + varInfo.Pdo.Name + EcGlobalValues.CSlash + varInfo.PdoEntry.Name;

                // identical name ? then nothing needed
                if (nameEni == var.FullName)
                    continue;

                // device has more than one instance of the pdo entry ?
                if (variablesInfo.Where(v => v.PdoIndex == var.PdoIndex && v.PdoEntryIndex == var.PdoEntryIndex && v.PdoEntrySubIndex == var.PdoEntrySubIndex).ToList().Count > 1)
                    continue;

                // different -> edit
                Dictionary<string, string> setting = new Dictionary<string, string>()
                {
                    { EcDbcXmlStatementsAdditional.XGenPdoIndex, string.Format(EcXmlStatements.fmtHexPre, var.PdoIndex) },
                    { EcDbcXmlStatementsAdditional.XPdoEntryIndex, string.Format(EcXmlStatements.fmtHexPre, var.PdoEntryIndex) },
                    { EcDbcXmlStatementsAdditional.XDevEntrySu, string.Format(EcGlobalValues.DispFmt9, var.PdoEntrySubIndex) },
                    { EcXmlTags.Name, var.FullName }
                };

                // add
                ebiSlave.Variables.DataToEdit.Add(setting);
            }
        }

        /// <summary>
        /// Add alias variables
        /// </summary>
        /// <param name="ebiSlave">EBI device</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        private void AddDevDefAliasVariables(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave)
        {
            // supported ?
            if (eniSlave.Gateways.Gateways.Any(gw => gw.GatewayIsActivated()))
                return;

            // alias variables
            foreach (AliasVariableSource var in eniSlave.SlaveConfig.GetInitCmdCollection().GetAliasVariables())
            {
                // create
                Dictionary<string, string> setting = new Dictionary<string, string>();
                setting.Add(EcDbcXmlStatementsAdditional.XGenPdoIndex, string.Format(EcXmlStatements.fmtHexPre, var.PdoIndex));
                setting.Add(EcDbcXmlStatementsAdditional.XPdoEntryIndex, string.Format(EcXmlStatements.fmtHexPre, var.PdoEntryIndex));
                setting.Add(EcDbcXmlStatementsAdditional.XDevEntrySu, string.Format(EcGlobalValues.DispFmt9, var.PdoEntrySubIndex));
                setting.Add(EcXmlTags.IsInput, var.IsInput ? EcXmlValues.CValueTrue : EcXmlValues.CValueFalse);
                setting.Add(EcDbcXmlStatementsAdditional.XDevEntrySu1, string.Format(EcGlobalValues.DispFmt9, var.SourcePdoEntrySubIndex));
                setting.Add(EcXmlTags.Name, var.Name);
                setting.Add(EcGlobalStatements.ABitLen, string.Format(EcGlobalValues.DispFmt9, var.BitLength));
                if (var.Comment != null)
                    setting.Add(EcXmlTags.Type, var.Comment);

                // add
                ebiSlave.AliasVariables.DataToAdd.Add(setting);
            }
        }

        /// <summary>
        /// Add copy links of a slave
        /// </summary>
        /// <param name="ebiSlave">EBI device</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        private void AddDevDefCopyLinks(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave)
        {
            foreach (CopyLinkEntry copyLink in eniSlave.SlaveConfig.GetInitCmdCollection().GetCopyLinks())
            {
                // default
                Dictionary<string, string> copyLinkDict = new Dictionary<string, string>() {
                    { EcXmlTags.TaskId, string.Format(EcGlobalValues.DispFmt9, copyLink.Offset) },
                    { EcDbcXmlStatementsAdditional.XDevTraceVarSizeInBits, string.Format(EcGlobalValues.DispFmt9, copyLink.Length) }
                };

                if (copyLink.Source != null && copyLink.Destination != null)
                {
                    // source
                    copyLinkDict.Add(EcEbiXmlStatements.ASrcPDOIdx, string.Format(EcXmlStatements.fmtHexPre, copyLink.Source.PdoIndex));
                    if (copyLink.Source.PdoEntryIndex != null)
                        copyLinkDict.Add(EcEbiXmlStatements.ASrcPDOEntryIdx, string.Format(EcXmlStatements.fmtHexPre, copyLink.Source.PdoEntryIndex));
                    if (copyLink.Source.PdoEntrySubIndex != null)
                        copyLinkDict.Add(EcEbiXmlStatements.ASrcPDOEntrySubIdx, string.Format(EcGlobalValues.DispFmt9, copyLink.Source.PdoEntrySubIndex));
                    if (copyLink.Source.AliasOffset != null)
                        copyLinkDict.Add(EcEbiXmlStatements.ASrcSMAliasOffset, string.Format(EcGlobalValues.DispFmt9, copyLink.Source.AliasOffset));

                    // destination
                    copyLinkDict.Add(EcEbiXmlStatements.ADstPDO, string.Format(EcXmlStatements.fmtHexPre, copyLink.Destination.PdoIndex));
                    if (copyLink.Destination.PdoEntryIndex != null)
                        copyLinkDict.Add(EcEbiXmlStatements.ADstPDOEntryIdx, string.Format(EcXmlStatements.fmtHexPre, copyLink.Destination.PdoEntryIndex));
                    if (copyLink.Destination.PdoEntrySubIndex != null)
                        copyLinkDict.Add(EcEbiXmlStatements.ADstPDOEntrySubIdx, string.Format(EcGlobalValues.DispFmt9, copyLink.Destination.PdoEntrySubIndex));
                    if (copyLink.Destination.AliasOffset != null)
                        copyLinkDict.Add(EcEbiXmlStatements.ADstSMAliasOffset, string.Format(EcGlobalValues.DispFmt9, copyLink.Destination.AliasOffset));

                    if (copyLink.IsBitwise)
                        copyLinkDict.Add(EcEbiXmlStatements.ABitCopy, string.Format(EcGlobalValues.DispFmt9, copyLink.IsBitwise));

                    // add
                    ebiSlave.CopyLinks.DataToAdd.Add(copyLinkDict);
                }
                else
                {
                    // plain offsets
                    copyLinkDict.Add(EcEbiXmlStatements.ASrcBitOffset, string.Format(EcGlobalValues.DispFmt9, copyLink.SourceOffset));
                    copyLinkDict.Add(EcEbiXmlStatements.ADstBitOffset, string.Format(EcGlobalValues.DispFmt9, copyLink.DestinationOffset));

                    // add
                    ebiSlave.CopyLinks.DataToAdd.Add(copyLinkDict);
                }
            }
        }

        /// <summary>
        /// Add eoe settings of a slave
        /// </summary>
        /// <param name="ebiSlave">EBI device</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        private void AddDevDefEoe(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave)
        {
            // check object
            if (eniSlave.SlaveConfig.GetEniSlaveData().GetMailbox() == null)
                return;
            if (eniSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetEoe() == null)
                return;

            // read
            EoeSettings2 eoeSettings = eniSlave.SlaveConfig.GetEniSlaveData().GetMailbox().GetEoe();

            // add
            ebiSlave.Eoe.Add(EcEbiXmlStatements.AEoeEnabled, eoeSettings.Enabled ? EcXmlValues.CAttrTrue : EcXmlValues.CAttrFalse);
            ebiSlave.Eoe.Add(EcEbiXmlStatements.AEoeMacAddress, !eoeSettings.HasMacAddress ? EcXmlValues.CNoMacAddress : SyvoLioSlaveEoe.MacAddressToString(eoeSettings.MacAddress));
            ebiSlave.Eoe.Add(EcEbiXmlStatements.AEoeDhcp, eoeSettings.UseDhcp ? EcXmlValues.CAttrTrue : EcXmlValues.CAttrFalse);
            ebiSlave.Eoe.Add(EcEbiXmlStatements.AEoeForwarding, eoeSettings.ForwardingEnabled ? EcXmlValues.CAttrTrue : EcXmlValues.CAttrFalse);
            ebiSlave.Eoe.Add(EcEbiXmlStatements.AEoeBroadcast, eoeSettings.BroadcastEnabled ? EcXmlValues.CAttrTrue : EcXmlValues.CAttrFalse);
            if (eoeSettings.IpAddress != null)
                ebiSlave.Eoe.Add(EcEbiXmlStatements.AEoeIpAddress, eoeSettings.IpAddress.ToString());
            if (eoeSettings.SubnetMask != null)
                ebiSlave.Eoe.Add(EcEbiXmlStatements.AEoeSubnetMask, eoeSettings.SubnetMask.ToString());
            if (eoeSettings.DefaultGateway != null)
                ebiSlave.Eoe.Add(EcEbiXmlStatements.AEoeDefaultGateway, eoeSettings.DefaultGateway.ToString());
            if (eoeSettings.DnsServer != null)
                ebiSlave.Eoe.Add(EcEbiXmlStatements.AEoeDnsServer, eoeSettings.DnsServer.ToString());
            if (string.IsNullOrEmpty(eoeSettings.DnsName) == false)
                ebiSlave.Eoe.Add(EcEbiXmlStatements.AEoeDnsName, eoeSettings.DnsName);
        }

        /// <summary>
        /// Add exclude pdos
        /// </summary>
        /// <param name="ebiSlave">EBI device</param>
        /// <param name="eniSlave">Actual ENI slave</param>
        /// <param name="infoSlave">Slave with defaults</param>
        private void AddDevDefExcludePdos(EcEbiSlave ebiSlave, SyvoLioSlave eniSlave, SyvoLioSlave infoSlave)
        {
            // supported ?
            if (eniSlave.Gateways.Gateways.Any(gw => gw.GatewayIsActivated()))
                return;

            // added pdos
            List<Pdo2> addedPdos = new List<Pdo2>();
            ComparePdoExcludes(eniSlave.SlaveConfig.GetInitCmdCollection().GetTxPdos(), infoSlave.SlaveConfig.GetEniSlaveData().GetTxPdos(), addedPdos, false);
            ComparePdoExcludes(eniSlave.SlaveConfig.GetInitCmdCollection().GetRxPdos(), infoSlave.SlaveConfig.GetEniSlaveData().GetRxPdos(), addedPdos, false);

            // removed pdos
            List<Pdo2> removedPdos = new List<Pdo2>();
            ComparePdoExcludes(infoSlave.SlaveConfig.GetEniSlaveData().GetTxPdos(), eniSlave.SlaveConfig.GetInitCmdCollection().GetTxPdos(), removedPdos, true);
            ComparePdoExcludes(infoSlave.SlaveConfig.GetEniSlaveData().GetRxPdos(), eniSlave.SlaveConfig.GetInitCmdCollection().GetRxPdos(), removedPdos, true);

            // number of sync managers per direction
            int txSyncManagerCount = eniSlave.SlaveConfig.GetEniSlaveData().GetSyncManagers().Count(sm => sm.Direction == LogLevel.Fatal);
            int rxSyncManagerCount = eniSlave.SlaveConfig.GetEniSlaveData().GetSyncManagers().Count(sm => sm.Direction == LogLevel.Warning);

            // add missing pdos
            foreach (Pdo2 pdo in addedPdos)
            {
                // create
                Dictionary<string, string> pdoDict = new Dictionary<string, string>();
                pdoDict.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, pdo.PdoIndex));

                // add
                ebiSlave.ExcludePdos.DataToAdd.Add(pdoDict);
            }

            // removed pdos
            foreach (Pdo2 pdo in removedPdos)
            {
                // create
                Dictionary<string, string> pdoDict = new Dictionary<string, string>();
                pdoDict.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, pdo.PdoIndex));
                if (pdo.ExcludeAlternativeIndex != null)
                {
                    if ((eniSlave.SlaveConfig.GetEniSlaveData().GetTxPdos().Contains(pdo) ? txSyncManagerCount : rxSyncManagerCount) > 1)
                        pdoDict.Add(EcDbcXmlStatementsAdditional.XPdoExclAlturnativeIndex, pdo.ExcludeAlternativeIndex.Value.ToString());
                }

                // add
                ebiSlave.ExcludePdos.DataToRemove.Add(pdoDict);
            }

            // if ENI has mdp: pdos of modules have to be assigned to their slots
            if (eniSlave.IsSupported(SyvoLioSlave.EFeature.EMdp))
            {
                List<Dictionary<string, string>> excludePdos = new List<Dictionary<string, string>>();
                excludePdos.AddRange(ebiSlave.ExcludePdos.DataToAdd);
                excludePdos.AddRange(ebiSlave.ExcludePdos.DataToRemove);
                AddDevDefPdosModuleIndices(eniSlave, excludePdos, true);
            }
        }

        /// <summary>
        /// Find the index of the pdo that contains the pdo entry
        /// </summary>
        /// <param name="pdos">Pdos to search in</param>
        /// <param name="pdoEntry">Pdo entry</param>
        /// <returns>Pdo index or 0</returns>
        private uint FindPdoIndex(IEnumerable<EcPdoBase> pdos, TypeDescriptor pdoEntry)
        {
            foreach (EcPdoBase pdo in pdos)
            {
                foreach (PdoEntry2 entry in pdo.Entries)
                {
                    if (object.ReferenceEquals(entry, pdoEntry))
                        return pdo.PdoIndex;
                }
            }
            return 0;
        }

        /// <summary>
        /// Find the index of the pdo that contains the pdo entry (ENI slave first, then info slave)
        /// </summary>
        /// <param name="eniConfig">Config of the ENI slave</param>
        /// <param name="infoConfig">Config of the info slave</param>
        /// <param name="pdoEntry">Pdo entry</param>
        /// <returns>Pdo index or 0</returns>
        private uint FindOwnerPdoIndex(LayoutItem eniConfig, LayoutItem infoConfig, TypeDescriptor pdoEntry)
        {
            uint pdoIndex = FindPdoIndex(eniConfig.GetInitCmdCollection().GetTxPdos(), pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;
            pdoIndex = FindPdoIndex(eniConfig.GetInitCmdCollection().GetRxPdos(), pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;
            pdoIndex = FindPdoIndex(eniConfig.GetEniSlaveData().GetTxPdos(), pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;
            pdoIndex = FindPdoIndex(eniConfig.GetEniSlaveData().GetRxPdos(), pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;
            pdoIndex = FindPdoIndex(infoConfig.GetInitCmdCollection().GetTxPdos(), pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;
            pdoIndex = FindPdoIndex(infoConfig.GetInitCmdCollection().GetRxPdos(), pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;
            pdoIndex = FindPdoIndex(infoConfig.GetEniSlaveData().GetTxPdos(), pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;
            pdoIndex = FindPdoIndex(infoConfig.GetEniSlaveData().GetRxPdos(), pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;
            return 0;
        }

        /// <summary>
        /// Replace pdo (entry) indices of modules by module relative indices and slot
        /// </summary>
        /// <param name="eniSlave">Actual ENI slave</param>
        /// <param name="entries">Pdo or pdo entry attributes</param>
        /// <param name="pdosInsteadOfPdoEntries">Entries are pdos</param>
        private void AddDevDefPdosModuleIndices(SyvoLioSlave eniSlave, List<Dictionary<string, string>> entries, bool pdosInsteadOfPdoEntries)
        {
            // supported ?
            SyvoLioGatewayMdp gatewayDevice = eniSlave.Gateways.GetByType(SyvoLioGateway.EGatewayType.EMdp) as SyvoLioGatewayMdp;
            if (gatewayDevice == null)
                return;

            // foreach entry from ENI
            foreach (var entry in entries)
            {
                // get key 
                string key = pdosInsteadOfPdoEntries ? EcGlobalStatements.AIndex : EcDbcXmlStatementsAdditional.XGenPdoIndex;
                uint pdoIndex = EcXmlUtility.ParseHexUInt32(entry[key], null, null);

                // for each slot/module
                foreach (var pair in gatewayDevice.SlotModulePairs)
                {
                    // pdos of the module
                    List<EcPdoBase> modulePdos = new List<EcPdoBase>();
                    modulePdos.AddRange(pair.ModuleEntry.SyvoLioModuleEntry.GetModule().GetTxPdos());
                    modulePdos.AddRange(pair.ModuleEntry.SyvoLioModuleEntry.GetModule().GetRxPdos());

                    // foreach pdo
                    foreach (EcPdoBase modulePdo in modulePdos)
                    {
                        if (SyvoLioGatewayMdp.ComputePdoIndex(pair.Slot, modulePdo) == pdoIndex)
                        {
                            // set to module relative index
                            entry.Remove(key);
                            entry.Add(key, string.Format(EcXmlStatements.fmtHexPre, modulePdo.PdoIndex));

                            // set slot
                            entry.Add(EcEbiXmlStatements.ASrcSlot, string.Format(EcGlobalValues.DispFmt9, pair.Slot.Nr));

                            // pdos done
                            if (pdosInsteadOfPdoEntries)
                                break;

                            // pdo entry index
                            uint entryIndex = EcXmlUtility.ParseHexUInt32(entry[EcGlobalStatements.AIndex], null, null);
                            foreach (PdoEntry2 moduleEntry in modulePdo.Entries)
                            {
                                if (SyvoLioGatewayMdp.ComputePdoEntryIndex(pair.Slot, pair.ModuleEntry, moduleEntry) == entryIndex)
                                {
                                    entry.Remove(EcGlobalStatements.AIndex);
                                    entry.Add(EcGlobalStatements.AIndex, string.Format(EcXmlStatements.fmtHexPre, moduleEntry.Width));
                                    break;
                                }
                            }

                            // done
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Compare two lists of modules
        /// </summary>
        /// <param name="modules">Modules to check</param>
        /// <param name="otherModules">Modules to compare with</param>
        /// <param name="addMatches">Add the matching module of the other list instead of the missing ones only</param>
        /// <param name="diffModules">Differences list</param>
        private void CompareModules(IEnumerable<ModuleEntry2> modules, ModuleCollection otherModules, bool addMatches, List<ModuleEntry2> diffModules)
        {
            // foreach module
            foreach (ModuleEntry2 module in modules)
            {
                bool found = false;
                foreach (ModuleEntry2 otherModule in otherModules)
                {
                    if (module.Id() == otherModule.Id() && module.ModuleType().Ident == otherModule.ModuleType().Ident)
                    {
                        found = true;
                        if (addMatches)
                            diffModules.Add(otherModule);
                        break;
                    }
                }

                // if not found, just add
                if (addMatches == false && found == false)
                    diffModules.Add(module);
            }
        }

        /// <summary>
        /// Collect init commands that have no counterpart (index, sub index, ccs) in the other list
        /// </summary>
        /// <param name="initCmds">Init commands to check</param>
        /// <param name="otherInitCmds">Init commands to compare with</param>
        /// <param name="diffInitCmds">Differences list</param>
        private void CompareInitCmds(IEnumerable<CoeInitCommand> initCmds, List<CoeInitCommand> otherInitCmds, List<CoeInitCommand> diffInitCmds)
        {
            foreach (CoeInitCommand initCmd in initCmds)
            {
                if (CmdFilterHelper.IsGenerated(initCmd))
                    continue;

                bool found = false;
                foreach (CoeInitCommand otherInitCmd in otherInitCmds)
                {
                    if (initCmd.Index == otherInitCmd.Index && initCmd.SubIndex == otherInitCmd.SubIndex && initCmd.Ccs == otherInitCmd.Ccs)
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                    diffInitCmds.Add(initCmd);
            }
        }

        /// <summary>
        /// Collect init commands of the other list whose data differs
        /// </summary>
        /// <param name="initCmds">Init commands to check</param>
        /// <param name="otherInitCmds">Init commands to compare with</param>
        /// <param name="diffInitCmds">Differences list</param>
        private void CompareInitCmdData(IEnumerable<CoeInitCommand> initCmds, List<CoeInitCommand> otherInitCmds, List<CoeInitCommand> diffInitCmds)
        {
            foreach (CoeInitCommand initCmd in initCmds)
            {
                if (CmdFilterHelper.IsGenerated(initCmd))
                    continue;

                foreach (CoeInitCommand otherInitCmd in otherInitCmds)
                {
                    if (initCmd.Index == otherInitCmd.Index && initCmd.SubIndex == otherInitCmd.SubIndex && initCmd.Ccs == otherInitCmd.Ccs)
                    {
                        byte[] data = initCmd.Data ?? new byte[0];
                        byte[] otherData = otherInitCmd.Data ?? new byte[0];
                        if (data.SequenceEqual(otherData) == false)
                            diffInitCmds.Add(otherInitCmd);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Collect soe init commands that have no counterpart (drive, idn) in the other list
        /// </summary>
        /// <param name="soeInitCmds">Init commands to check</param>
        /// <param name="otherSoeInitCmds">Init commands to compare with</param>
        /// <param name="diffSoeInitCmds">Differences list</param>
        private void CompareInitCmds(IEnumerable<Options2> soeInitCmds, List<Options2> otherSoeInitCmds, List<Options2> diffSoeInitCmds)
        {
            foreach (Options2 soeInitCmd in soeInitCmds)
            {
                if (soeInitCmd.GetEnabled())
                    continue;

                bool found = false;
                foreach (Options2 otherSoeInitCmd in otherSoeInitCmds)
                {
                    if (soeInitCmd.DriveNo == otherSoeInitCmd.DriveNo && soeInitCmd.Idn == otherSoeInitCmd.Idn)
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                    diffSoeInitCmds.Add(soeInitCmd);
            }
        }

        /// <summary>
        /// Collect soe init commands of the other list whose data differs
        /// </summary>
        /// <param name="soeInitCmds">Init commands to check</param>
        /// <param name="otherSoeInitCmds">Init commands to compare with</param>
        /// <param name="diffSoeInitCmds">Differences list</param>
        private void CompareInitCmdData(IEnumerable<Options2> soeInitCmds, List<Options2> otherSoeInitCmds, List<Options2> diffSoeInitCmds)
        {
            foreach (Options2 soeInitCmd in soeInitCmds)
            {
                if (soeInitCmd.GetEnabled())
                    continue;

                foreach (Options2 otherSoeInitCmd in otherSoeInitCmds)
                {
                    if (soeInitCmd.DriveNo == otherSoeInitCmd.DriveNo && soeInitCmd.Idn == otherSoeInitCmd.Idn)
                    {
                        byte[] data = soeInitCmd.Data ?? new byte[0];
                        byte[] otherData = otherSoeInitCmd.Data ?? new byte[0];
                        if (data.SequenceEqual(otherData) == false)
                            diffSoeInitCmds.Add(otherSoeInitCmd);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Compare exclude settings of two lists of pdos
        /// </summary>
        /// <param name="pdos">Pdos to check</param>
        /// <param name="otherPdos">Pdos to compare with</param>
        /// <param name="diffPdos">Differences list</param>
        /// <param name="checkChanged">Also add pdos whose alternative index changed</param>
        private void ComparePdoExcludes(IEnumerable<Pdo2> pdos, List<Pdo2> otherPdos, List<Pdo2> diffPdos, bool checkChanged)
        {
            foreach (Pdo2 pdo in pdos)
            {
                foreach (Pdo2 otherPdo in otherPdos)
                {
                    if (pdo.PdoIndex == otherPdo.PdoIndex)
                    {
                        if (pdo.ExcludeAlternativeIndex == null && otherPdo.ExcludeAlternativeIndex != null)
                        {
                            diffPdos.Add(otherPdo);
                            continue;
                        }
                        if (checkChanged && pdo.ExcludeAlternativeIndex != null && otherPdo.ExcludeAlternativeIndex != null &&
                            pdo.ExcludeAlternativeIndex.Value != otherPdo.ExcludeAlternativeIndex.Value)
                            diffPdos.Add(otherPdo);
                    }
                }
            }
        }

        /// <summary>
        /// Compare two lists of pdos
        /// </summary>
        /// <param name="pdosDev">Pdos to check</param>
        /// <param name="pdosInfo">Pdos to compare with</param>
        /// <param name="diffPdos">Differences list</param>
        /// <param name="namesOnly">Only add pdos of the other list whose name differs</param>
        private void CompareDevDefPdos(IEnumerable<EcPdoBase> pdosDev, List<EcPdoBase> pdosInfo, List<EcPdoBase> diffPdos, bool namesOnly = false)
        {
            // foreach dev object
            foreach (EcPdoBase pdoDev in pdosDev)
            {
                bool found = false;
                foreach (EcPdoBase pdoInfo in pdosInfo)
                {
                    if (pdoDev.PdoIndex == pdoInfo.PdoIndex)
                    {
                        found = true;
                        if (namesOnly && pdoDev.Name.Equals(pdoInfo.Name) == false)
                            diffPdos.Add(pdoInfo);
                        break;
                    }
                }

                // if none found -> add new
                if (namesOnly == false && found == false)
                    diffPdos.Add(pdoDev);
            }
        }

        /// <summary>
        /// Combine two lists of pdos
        /// </summary>
        /// <param name="pdos1">First pdos</param>
        /// <param name="pdos2">Second pdos</param>
        /// <returns>Combined list</returns>
        private List<EcPdoBase> CombinePdos(IEnumerable<EcPdoBase> pdos1, IEnumerable<EcPdoBase> pdos2)
        {
            List<EcPdoBase> pdos = new List<EcPdoBase>();
            pdos.AddRange(pdos1);
            pdos.AddRange(pdos2);
            return pdos;
        }

        /// <summary>
        /// Compare the pdo entries of two lists of pdos
        /// </summary>
        /// <param name="pdos">Pdos to check</param>
        /// <param name="otherPdos">Pdos to compare with</param>
        /// <param name="kind">Kind of change to search for</param>
        /// <param name="diffPdoEntries">Differences list</param>
        /// <param name="includeUnnamed">Also compare entries without name</param>
        private void ComparePdoEntries(IEnumerable<EcPdoBase> pdos, List<EcPdoBase> otherPdos, ChangeKind kind, List<TypeDescriptor> diffPdoEntries, bool includeUnnamed = false)
        {
            foreach (EcPdoBase pdo in pdos)
            {
                foreach (PdoEntry2 pdoEntry in pdo.Entries)
                {
                    if (includeUnnamed == false && string.IsNullOrEmpty(pdoEntry.Name))
                        continue;

                    string entryName = string.IsNullOrEmpty(pdoEntry.Name) ? EcDbcXmlDefStatements.XEmpty : pdoEntry.Name;
                    if (kind == ChangeKind.Edited && pdoEntry.Format == null)
                        continue;

                    bool found = false;
                    bool pdoFound = false;
                    foreach (EcPdoBase otherPdo in otherPdos)
                    {
                        if (pdo.PdoIndex != otherPdo.PdoIndex)
                            continue;

                        pdoFound = true;
                        foreach (PdoEntry2 otherPdoEntry in otherPdo.Entries)
                        {
                            if (includeUnnamed == false && string.IsNullOrEmpty(otherPdoEntry.Name))
                                continue;

                            string otherEntryName = string.IsNullOrEmpty(otherPdoEntry.Name) ? EcDbcXmlDefStatements.XEmpty : otherPdoEntry.Name;
                            if (pdoEntry.Width == otherPdoEntry.Width && pdoEntry.MaxSize == otherPdoEntry.MaxSize)
                            {
                                if (kind == ChangeKind.Edited)
                                {
                                    // name or comment changed ?
                                    if (entryName.Equals(otherEntryName) == false)
                                        diffPdoEntries.Add(otherPdoEntry);
                                    else if (otherPdoEntry.Unit != null &&
                                        (pdoEntry.Unit == null || pdoEntry.Unit.Equals(otherPdoEntry.Unit) == false))
                                        diffPdoEntries.Add(otherPdoEntry);
                                    break;
                                }

                                found = true;
                                break;
                            }
                        }
                    }

                    if (kind != ChangeKind.Edited)
                    {
                        // removed pdos are handled by the pdo list
                        if (kind == ChangeKind.Removed && found == false && pdoFound == false)
                            found = true;
                        if (found == false)
                            diffPdoEntries.Add(pdoEntry);
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}

/*
 * Loads a device configuration from an XML file or stream into the SyvoLioDevice held by the
 * class, and separately reads standalone CoE and SoE init command lists. GetImportFormat picks a
 * format by searching the raw file text for marker strings. ImportEni(file) opens the file and
 * hands the stream to ImportEni(stream), which parses it with an EsiLoader and then makes two
 * passes over the loaded slave entries. The first pass creates engine slaves and puts them into
 * the device tree. The second pass uses the entry-to-slave mapping built in the first to apply
 * PDOs, modular slots, init commands, mailbox, DC, peripheral and link settings. The Flags
 * property and SolreDorDefaults.ActivateInspectorHandling decide how slaves with invalid ESI info
 * are handled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using App.Configuration;
using App.Layout;
using App.Strings;
using Configuration;
using SyvoLioInitDefinitions;
using EniExport;
using SlaveInfo = EniExport.SlaveInfo;

namespace SolreDor.Xml.Eni
{
  /// <summary>
  /// Provides import functionality for ENI data
  /// </summary>
  public class SyvoLioImport
  {
    #region Private Data Members
    /// <summary>
    /// Target of every ImportEni call; assigned once in the constructor and never replaced.
    /// </summary>
    private readonly SyvoLioDevice _device; 
    #endregion
    #region Construction and Destruction
    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="device">To import into</param>
    public SyvoLioImport(SyvoLioDevice device)
    {
      // validate
      if (DraneZa.Logger.InternalError.Assert(
            null != device, StringTable.GetString1189()))
      {
        // This branch runs when the assertion that device is not null fails, so an instance can
        // never be built without a device.
        throw new ArgumentNullException(StringTable.Text617());
      }
      // init
      _device = device;
    }
    #endregion
    #region Flags
    /// <summary>
    /// Flags for detailed handling 
    /// </summary>
    [Flags]
    public enum EFlags
    {
      /// <summary>
      /// Nothing
      /// </summary>
      ENone = 0,
      /// <summary>
      /// All Mdp Slaves will be set as safety
      /// </summary>
      EMdpSlavesAsSafety = 1,
      /// <summary>
      /// Reserved Flag
      /// </summary>
      EReserved = 2,
      /// <summary>
      /// Allow invalid ESI info
      /// </summary>
      EAllowInvalidEsiInfo = 4
    }
    /// <summary>
    /// Flags property
    /// </summary>
    public EFlags Flags { get; set; }
    /// <summary>
    /// Has flag
    /// </summary>
    /// <param name="option">Test for</param>
    /// <returns>On match</returns>
    private bool HasFlag(EFlags option)
    {
      // True when any bit of option is also set in Flags. Asking for ENone (0) is always false.
      // Example: with Flags = EMdpSlavesAsSafety | EAllowInvalidEsiInfo (1 | 4 = 5),
      // HasFlag(EAllowInvalidEsiInfo) gives 5 & 4 = 4, which is not 0, so true.
      return ((Flags & option) != 0);
    }

    #endregion
    #region Public Functionality

    /// <summary>
    /// Import Formats
    /// </summary>
    public enum EFormat
    {
      /// <summary>
      /// Not recognized format
      /// </summary>
      EUnknown = 0,
      /// <summary>
      /// Eni Xml 
      /// </summary>
      EEni,
      /// <summary>
      /// Beckhoff Slave Xml Description
      /// </summary>
      EBeckhoffXmlSlaveDescription,
      /// <summary>
      /// Beckhoff InitCmdDescription
      /// </summary>
      EBeckhoffXmlInitCmdDescription
    }

    /// <summary>
    /// Import ENI from file
    /// </summary>
    public bool ImportEni(string eniFileName, EFormat format)
    {
      // The stream overload does not catch exceptions itself, so this is where failures while
      // opening or importing a file are logged and turned into false.
      try
      {
        using (Stream stream = File.OpenRead(eniFileName))
        {
          return ImportEni(stream, format);
        }
      }
      catch (Exception ex)
      {
        DraneZa.Logger.LogManager.GlobalLogger.LogException(StringTable.GetString1190(), ex);
        return false;
      }
    }

    /// <summary>
    /// Return Detected File Type
    /// </summary>
    public static EFormat GetImportFormat(string eniFileName)
    {
      // A path that fails the argument check returns EUnknown without touching the file.
      if (DraneZa.Logger.InternalError.AssertPathArgument(
            eniFileName, StringTable.GetString1191()))
      { // form error
        return EFormat.EUnknown;
      }

      try
      {
        using(var sr = new StreamReader(eniFileName))
        { // init
          // The whole file is read as plain text and searched for markers, with no XML parsing.
          // The checks run in order and the first marker found wins. A file containing both the
          // ENI marker and the slave-description marker is therefore reported as EEni.
          var inputString = sr.ReadToEnd();

          if (inputString.IndexOf(StringTable.Text444()) != -1)
          {
            return EFormat.EEni;
          }
          if (inputString.IndexOf(StringTable.GetString1192()) != -1)
          {
            return EFormat.EBeckhoffXmlSlaveDescription;
          }
          if (inputString.IndexOf(StringTable.GetString1193()) != -1)
          {
            return EFormat.EBeckhoffXmlInitCmdDescription;
          }
          return EFormat.EUnknown;
        }
      }
      catch (Exception ex)
      {
        // A read failure is logged and reported as EUnknown, the same result as a file with no
        // known marker.
        DraneZa.Logger.LogManager.GlobalLogger.LogException(StringTable.GetString1194(), ex);
        return EFormat.EUnknown;
      }
    }

    /// <summary>
    /// Import Beckhoff XML Init Cmds from file
    /// </summary>
    public static bool ImportInitCmdsFromBeckhoff(string fileName, List<SyvoLioSlaveCoe.InitCmd> coeInitCmds, List<SyvoLioSlaveSoe.InitCmd> soeInitCmds)
    {
      if (DraneZa.Logger.InternalError.AssertPathArgument(
            fileName, StringTable.GetString1195()))
      { // form error
        return false;
      }
      try
      { 
        // The stream is disposed once the stream overload returns, whether it succeeds or not.
        using (Stream stream = File.OpenRead(fileName))
        {
          return ImportInitCmdsFromBeckhoff(stream, coeInitCmds, soeInitCmds);
        }
      }
      catch (Exception ex)
      {
        DraneZa.Logger.LogManager.GlobalLogger.LogException(StringTable.GetString1196(), ex);
        return false;
      }
    }

    /// <summary>
    /// Import Beckhoff XML Init Cmds from Stream
    /// </summary>
    public static bool ImportInitCmdsFromBeckhoff(Stream stream, List<SyvoLioSlaveCoe.InitCmd> coeInitCmds, List<SyvoLioSlaveSoe.InitCmd> soeInitCmds)
    {
      // validate
      if (DraneZa.Logger.InternalError.AssertStreamArgument(
            stream, false, StringTable.GetString1197()))
      { // form error
        return false;
      }
      if (DraneZa.Logger.InternalError.AssertListArgument(
            coeInitCmds, StringTable.GetString1198()))
      { // form error
        return false;
      }
      if (DraneZa.Logger.InternalError.AssertListArgument(
            soeInitCmds, StringTable.GetString1199()))
      { // form error
        return false;
      }

      try
      { // recreate results
        // Both output lists are emptied before parsing. A false return after this point (missing
        // root node, or an exception part way through) leaves them empty, or leaves only the CoE
        // commands filled.
        coeInitCmds.Clear();
        soeInitCmds.Clear();
        // init
        var settings = new XmlReaderSettings { ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings, IgnoreWhitespace = true, IgnoreComments = true };
        // Marks the content as ENI file type with a fixed language tag for the ESI deserializers.
        var serializeInfo = new SolreDor.Xml.Esi.EcEsiSerializationInfo() { FileType = SolreDor.Xml.Esi.EcEsiSerializationInfo.EFileType.EEni, LanguageTag = StringTable.GetString58() };
        
        // Prepare the stream.
        var xmlReader = System.Xml.XmlReader.Create(stream, settings);
        // Positions the reader on the root element, past any declaration, before the XPathDocument
        // loads it.
        xmlReader.MoveToContent();

        var xmlDocument = new System.Xml.XPath.XPathDocument(xmlReader);
        // If the XPath finds no root node, the method returns false and both lists stay empty.
        var iterator = xmlDocument.CreateNavigator().SelectSingleNode(StringTable.GetString1200());

        if (iterator == null)
        {
          return false;
        }
        // Deserialize Init Command Collection for Coe
        var cmds = iterator.Select(StringTable.GetString1201());
        var initcmds = SolreDor.Xml.Esi.EcEsiSerializeableList<SolreDor.Xml.Esi.EcEsiInfoCoeInitCommand>.DeserializeXml(serializeInfo, cmds);
        // Each deserialized CoE command is converted with ToCoeInitCmd before it is added. The SoE
        // commands below follow the same path with ToSoeInitCmd.
        coeInitCmds.AddRange(initcmds.Select(ToCoeInitCmd).ToList());
        // Deserialize Init Command Collection for Soe
        var cmdsSoe = iterator.Select(StringTable.GetString1202());
        var initCmdsSoe = SolreDor.Xml.Esi.EcEsiSerializeableList<SolreDor.Xml.Esi.EcEsiInfoSoeInitCommand>.DeserializeXml(serializeInfo, cmdsSoe);
        soeInitCmds.AddRange(initCmdsSoe.Select(ToSoeInitCmd).ToList());

        // finished
        return true;
      }
      catch (Exception ex)
      { // internal error
        // Parse or conversion errors are logged and fall through to the false return.
        DraneZa.Logger.LogManager.GlobalLogger.LogException(StringTable.GetString1196(), ex);
      }
      return false;
    }

    /// <summary>
    /// Convert deserialized CoE init command
    /// </summary>
    internal static SyvoLioSlaveCoe.InitCmd ToCoeInitCmd(SolreDor.Xml.Esi.EcEsiInfoCoeInitCommand initCmd)
    {
      // Copies the fields one to one. Fixed ends up true only when the source value compares equal
      // to true.
      var coeInitCmd = new SyvoLioSlaveCoe.InitCmd
      {
        Fixed = initCmd.Fixed == true,
        Index = initCmd.Index,
        SubIndex = initCmd.SubIndex,
        Ccs = initCmd.Ccs,
        Data = initCmd.Data,
        Comment = initCmd.Comment,
        CompleteAccess = initCmd.CompleteAccess
      };
      // Each transition is cast by its numeric value into ETransition. The two enums must
      // therefore use the same numbers for the same transitions, and a value with no matching
      // member is kept as an unnamed number.
      foreach (SolreDor.Xml.Esi.EcEsiTransitionType trans in initCmd.Transition)
      {
        coeInitCmd.Transition.Add((SyvoLioSlaveInitCmd.ETransition)trans);
      }
      return coeInitCmd;
    }

    /// <summary>
    /// Convert deserialized SoE init command
    /// </summary>
    internal static SyvoLioSlaveSoe.InitCmd ToSoeInitCmd(SolreDor.Xml.Esi.EcEsiInfoSoeInitCommand initCmd)
    {
      var soeInitCmd = new SyvoLioSlaveSoe.InitCmd
      {
        Fixed = initCmd.Fixed == true,
        Idn = initCmd.Idn,
        Chn = initCmd.Chn,
        Data = initCmd.Data,
        Comment = initCmd.Comment
      };
      // Same numeric cast of transitions as in the CoE conversion.
      foreach (SolreDor.Xml.Esi.EcEsiTransitionType trans in initCmd.Transition)
      {
        soeInitCmd.Transition.Add((SyvoLioSlaveInitCmd.ETransition)trans);
      }
      return soeInitCmd;
    }
    #endregion
    #region Private Functionality

    /// <summary>
    /// Import Into Device
    /// </summary>
    public bool ImportEni(Stream stream, EFormat format)
    {
      // validate
      if (DraneZa.Logger.InternalError.AssertStreamArgument(
            stream, false, StringTable.GetString1203()))
      { // form error
        return false;
      }
      // Init-command description files are rejected here; they are read through
      // ImportInitCmdsFromBeckhoff instead.
      if (format == EFormat.EBeckhoffXmlInitCmdDescription)
      { // invalid usage
        return false;
      }

      // create eni
      var eni = new EsiLoader(_device.AppInstance);
      // The loader is told the format before Read so it parses the stream accordingly.
      eni.SetImportFormat(format);

      // allow error handling for slave descriptions
      if (format == EFormat.EBeckhoffXmlSlaveDescription)
      {
        // Slave-description input and inspector mode both turn on the same error handling, so
        // either condition alone is enough.
        eni.SetErrorEsiInfoHandling(true);
      }

      // after import do error handling
      if (SolreDorDefaults.ActivateInspectorHandling)
      {
        eni.SetErrorEsiInfoHandling(true);
      }

      // use the stream as input source
      if (false == eni.Read(stream))
      { // invalid contents
        // A failed read returns before the device is changed in any way.
        return false;
      }

      // init
      var refreshedSlaves = new List<uint>();
      var createdSlaves = new List<SyvoLioSlave>();
      // Maps each loaded entry to the engine slave created for it. The first pass fills it, and
      // the second pass and the peripheral count look slaves up in it, so every entry of
      // eni.Slaves() must be added.
      var slavesMapping = new Dictionary<SlaveInfo, SyvoLioSlave>();

      // create all slaves
      foreach (SlaveInfo slave in eni.Slaves())
      { // create slave type
        // The engine slave is created from product code, revision and serial number.
        var engineSlave = SyvoLioSlave.CreateSlaveFromIdentity(_device, slave.ProductCode, slave.RevisionNumber, slave.SerialNumber, null, false, null);
        // In inspector mode or with EAllowInvalidEsiInfo set, port and physics come from the
        // entry's description. An entry with VendorId 0 is additionally made invisible and given
        // one of two fixed types, chosen by whether it has ProcessData.
        if (SolreDorDefaults.ActivateInspectorHandling ||
            HasFlag(EFlags.EAllowInvalidEsiInfo))
        { // info invalid, create by id
          engineSlave.Port.LoadFromCode(slave.Description);
          engineSlave.SlaveConfig.GetInitCommandBuilder().Physics = slave.Description;
          if (slave.VendorId == 0)
          { // set as obsolete slave
            engineSlave.SlaveConfig.GetInitCommandBuilder().SetInvisible(true);
            engineSlave.SettingsData.Settings.Invisible = true;
            if (slave.ProcessData == null)
            { // set type
              engineSlave.Port.LoadFromCode(StringTable.GetString1204());
              engineSlave.SlaveConfig.GetInitCommandBuilder().Physics = StringTable.GetString1204();
            }
            else
            { // set type
              engineSlave.Port.LoadFromCode(StringTable.GetString1205());
              engineSlave.SlaveConfig.GetInitCommandBuilder().Physics = StringTable.GetString1205();
            }
          }
        }

        // Without either override, a slave with invalid ESI info stops the whole import with a
        // notification. This happens before UpdateTreeNodes runs, so the tree keeps its previous
        // content.
        if (false == engineSlave.IsEsiInfoValid &&
            false == SolreDorDefaults.ActivateInspectorHandling &&
            HasFlag(EFlags.EAllowInvalidEsiInfo) == false)
        { // not valid unknown slave..abort
          _device.AppInstance.EniEngine.Notify(SolreDorCode.EErrNoEsiEntryFoundInCache, 
            new object[] { slave.Name, slave.ProductCode, slave.RevisionNumber, slave.SerialNumber });
          return false;
        }
        var slaveConfig = engineSlave.SlaveConfig.GetInitCmdCollection();
        var mdpConfig = engineSlave.SlaveConfig.GetInitCommandBuilder();
        // The entry's VendorId is stored as the collection's Address.
        slaveConfig.Address = slave.VendorId;
        if (slave.ProcessData != null &&
            eni.Slaves().Count > 1)
        { // set virtual ports
          // Virtual-port metadata is set only when the entry has process data and the file holds
          // more than one slave.
          slaveConfig.IsInitialized(true);
          slaveConfig.Metadata().Port = slave.ProcessData.Mode;
          slaveConfig.Metadata().Value = slave.ProcessData.Value;
        }

        // set wd usage as default
        slaveConfig.SetWatchdog(InitCmdCollection.EWatchdogState.EDisabled);
        // The watchdog is disabled by default. Invisible slaves, and safety-enabled slaves when
        // EMdpSlavesAsSafety is set, get it enabled: by station alias when the entry has no inputs
        // and no outputs, otherwise by MDP slave. Example: 0 inputs and 2 outputs gives
        // EEnabledByMdpSlave.
        if (mdpConfig.IsInvisible() || 
            (HasFlag(EFlags.EMdpSlavesAsSafety) && mdpConfig.SafetyEnabled))
        { // use wd on mdp in safety-only slaves
          slaveConfig.SetWatchdog((slave.Inputs.Count == 0 && slave.Outputs.Count == 0) 
                               ?  InitCmdCollection.EWatchdogState.EEnabledByStationAlias
                               :  InitCmdCollection.EWatchdogState.EEnabledByMdpSlave);
        }
        // collect new slave
        createdSlaves.Add(engineSlave);
        // keep mapping
        slavesMapping.Add(slave, engineSlave);
      }

      // set new slaves to device
      UpdateTreeNodes(createdSlaves);
      // force all IO tasks
      _device.VerifyUpdateDependencies(true);

      // set properties
      foreach (SlaveInfo slave in eni.Slaves())
      { // resolve engine slave
        // Second pass over the same entries. The indexer throws if an entry was not mapped in the
        // first pass.
        var engineSlave = slavesMapping[slave];
        // link my object
        var slaveConfig = engineSlave.SlaveConfig.GetInitCmdCollection();
        var mdpConfig = engineSlave.SlaveConfig.GetInitCommandBuilder();
        // check for an mdp slave of vendor 2 and emulate read only structure
        var isEthercatMdpSlave = engineSlave.VendorId == 2u 
                              && engineSlave.Type.StartsWith(StringTable.GetString1206());
        // The PDO path is taken for read or read-write configurations and for vendor-2 slaves
        // whose type starts with the fixed prefix.
        if (slaveConfig.IsRead() || 
            isEthercatMdpSlave ||
            slaveConfig.IsReadWrite())
        { // read only configuration
          // Only configurations that are not read-write have their existing input list cleared and
          // the structure refreshed before the PDOs are applied.
          if (!slaveConfig.IsReadWrite())
          {
            slaveConfig.I().Clear();
            // update complete structure
            _device.VerifyUpdateDependencies(true);
          }
          // apply slave settings
          ImportSlavePdo(engineSlave, slave, App.Options.SortOrder.Ascending);
          // Ascending imports the input PDOs and Descending the output PDOs, following how
          // ImportSlavePdo picks its lists.
          ImportSlavePdo(engineSlave, slave, App.Options.SortOrder.Descending);
          // update complete structure
          _device.VerifyUpdateDependencies(true);
        }
        else if (slave.Parameters != null)
        { // obtain mdp
          // Otherwise each parameter maps a slot index to a module value. Parameters whose slot or
          // module is not found are skipped without notice.
          var modularDp = engineSlave.Gateways.GetByType(SyvoLioGateway.EGatewayType.EMdp) as SyvoLioGatewayMdp;
          if (null != modularDp)
          {
            foreach (SlaveInfo.ParameterEntry config in slave.Parameters)
            { // find slot
              var slot = modularDp.FindSlot(config.Index);
              if (null != slot)
              { // try find module
                var module = modularDp.FindModuleEntry(config.Value);
                if (null != module)
                { // apply
                  modularDp.ApplySlot(slot, module, null);
                }
              }
            }
          }
        }
        else
        { // ENI error
          // An entry that matched neither path only produces a warning, and none at all in
          // inspector mode.
          if (!SolreDorDefaults.ActivateInspectorHandling)
          { // inform user
            _device.AppInstance.EniEngine.Notify(SolreDorCode.EWrnEniImportCheckSettings, 
              new object[] { StringTable.GetString1207(), slave.Name });
          }
        }
        // CoE init commands
        if (mdpConfig.Mailbox != null &&
            mdpConfig.Mailbox.Coe != null)
        { // clean
          // The CoE init command list is rebuilt from the file. A fixed command whose index and
          // subindex match an ESI command is dropped, and every other command is kept. Example: a
          // fixed command at index 10, subindex 0, with an ESI command at 10/0, is skipped; the
          // same command not fixed is kept.
          mdpConfig.Mailbox.Coe.InitCommands().Clear();
          // apply
          foreach (CoeInitCommand initCmd in slave.CoeInitCommands)
          { // skip fixed commands already known from the device
            if (false == initCmd.IsFixed ||
                false == mdpConfig.Mailbox.Coe.EsiCommands()
                           .Any(esiCmd => esiCmd.Index == initCmd.Index
                                       && esiCmd.SubIndex == initCmd.SubIndex))
            { // keep
              mdpConfig.Mailbox.Coe.InitCommands().Add(initCmd);
            }
          }
        }
        // SoE init commands
        if (mdpConfig.Mailbox != null &&
            mdpConfig.Mailbox.Soe != null)
        { // clean
          ((EntryCollection)mdpConfig.Mailbox.Soe).InitCommands.Clear();
          // apply
          foreach (Options2 initCmd in slave.SoeInitCommands)
          { // skip enabled commands already known from the device
            // Same rebuild for SoE: an enabled command whose IDN and channel match an ESI entry is
            // dropped, and all others are kept.
            if (false == initCmd.GetEnabled() ||
                false == mdpConfig.Mailbox.Soe.EsiEntries()
                           .Any(esiCmd => ((IInitCmdData)esiCmd).GetIdn() == ((IInitCmdData)initCmd).GetIdn()
                                       && ((IInitCmdData)esiCmd).GetChannel() == ((IInitCmdData)initCmd).GetChannel()))
            { // keep
              ((EntryCollection)mdpConfig.Mailbox.Soe).InitCommands.Add(initCmd);
            }
          }
        }
        // apply mailbox kind
        slaveConfig.SetMailboxExtRequest(slave.HasCoe);
        ((App.Options.SlaveInfo)mdpConfig).SetUseLrdLwr(slave.HasSoe);
        ((App.Options.SlaveInfo)mdpConfig).SetCheckRevisionNo(slave.Kind);
        ((App.Options.SlaveInfo)mdpConfig).SetModulePdoGroup(slave.HasDistributedClock);
        // dc op modes
        if (mdpConfig.Dc != null &&
            false == SolreDorDefaults.ActivateInspectorHandling)
        {
          // The DC mode is chosen in up to three steps, each later match overriding the earlier
          // one: a default or preferred mode, or the first non-hidden one, then the mode named by
          // ImagePath. Example: modes A (hidden), B, C, no PDI config and ImagePath "C" gives B
          // first, then C.
          if (slave.HasPdiConfig)
          { // select default mode
            var demand = ((DcConfiguration)mdpConfig.Dc).OpModes
                           .FirstOrDefault(d => d.IsDefault() || d.IsPreferred());
            if (null != demand)
            { // activate
              mdpConfig.Dc.SetActiveOpMode(demand);
            }
          }
          else
          { // select first visible mode
            var demand = ((DcConfiguration)mdpConfig.Dc).OpModes
                           .FirstOrDefault(d => !d.IsHidden());
            if (null != demand)
            { // activate
              mdpConfig.Dc.SetActiveOpMode(demand);
            }
          }
          // lookup for configured mode
          if (null != slave.ImagePath)
          { // found
            var demand = ((DcConfiguration)mdpConfig.Dc).OpModes
                           .FirstOrDefault(d => d.GetName().Equals(slave.ImagePath));
            if (null != demand)
            { // activate
              mdpConfig.Dc.SetActiveOpMode(demand);
            }
          }
          else
          { // not found
            // A null ImagePath only warns; the mode picked in the earlier steps stays active.
            _device.AppInstance.EniEngine.Notify(SolreDorCode.EWrnEniImportCheckSettings, 
              new object[] { StringTable.GetString1208(), slave.Name });
          }
        }
        // init cmds peripherie
        if (null != slave.Profile)
        { // patch value
          var slavePeripheral = slaveConfig.ViewModel();
          // enable
          slavePeripheral.Set(slave.Profile.GetAddressOffset());
          // patch offset number
          int offsetCount = (int)slave.Profile.GetTotalAddressOffset();
          // offsetCount starts as the total address offset but is recounted whenever the entry is
          // found in the loaded list.
          int slaveIdx = eni.Slaves().IndexOf(slave);
          if (slaveIdx != -1)
          {
            offsetCount = 0;
            // Walks forward from this slave, skipping invisible slaves and stopping once count
            // reaches the total offset; offsetCount ends as the number of entries walked,
            // invisible ones included. Trace with total 2 and entries visible (self), invisible,
            // visible, visible: count becomes 1 at step 0, step 1 is skipped, count becomes 2 at
            // step 2, and step 3 breaks, so offsetCount = 3. If the end of the list comes first,
            // it equals the remaining entries.
            for (int count = 0;
                 slaveIdx + offsetCount < eni.Slaves().Count;
                 ++offsetCount)
            {
              var peripheralObject = eni.Slaves()[slaveIdx + offsetCount];
              if (((App.Options.SlaveInfo)slavesMapping[peripheralObject].SlaveConfig.GetInitCommandBuilder()).IsInvisible())
              {
                continue;
              }
              if (count >= slave.Profile.GetTotalAddressOffset())
              {
                break;
              }
              ++count;
            }
          }
          // set slave range
          slavePeripheral.SetRange(new SyncEntryBuilder(slaveConfig.ViewModel()));
          // The range count uses the walked entry count, not the raw offset from the profile.
          slavePeripheral.SetCount((uint)offsetCount);
          // set comment
          slavePeripheral.Comment().SetText(slave.Profile.GetComment());
          ((App.Options.SlaveInfo)mdpConfig).SetCycleTimeCompensationComment(slave.Profile.GetDescription());
        }
        slaveConfig.Name = slave.Name;
        // iterate links
        foreach (SlaveInfo.SlaveLink link in slave.Links)
        {
          // Links without an Other side are skipped. Each remaining link adds one channel entry,
          // and both addresses are collected at most once each.
          if (null != link.Other)
          { // manage channel info
            var channelInfo = new CopyLinkEntry(engineSlave.SlaveConfig);
            channelInfo.SetSlaveAddress(link.Slave.GetAddress());
            channelInfo.SetTargetAddress(link.Other.GetAddress());
            channelInfo.SetTargetOffset(link.Other.GetOffset());
            channelInfo.SetSize(link.Other.GetSize());
            // link to list
            slaveConfig.ChannelInfos().Add(channelInfo);
            // set used addresses
            if (refreshedSlaves.All(otherSlave => otherSlave != engineSlave.Address))
            { // collect
              refreshedSlaves.Add(engineSlave.Address);
            }
            if (refreshedSlaves.All(otherPort => otherPort != link.Slave.GetAddress()))
            { // collect
              refreshedSlaves.Add(link.Slave.GetAddress());
            }
          }
        }
        // overwrite partially deserialized properties
        if (slave.AliasAddress.HasValue)
        {
          ((App.Options.SlaveInfo)mdpConfig).SetCycleTimeCompensation(true);
          // The alias address overrides values that were partially set during deserialization.
          mdpConfig.SetIdentificationAdo(slave.AliasAddress.Value);
          ((App.Options.SlaveInfo)mdpConfig).SetCycleTimeCompensationComment(slave.ProfileNo);
        }
      }

      if (!SolreDorDefaults.ActivateInspectorHandling)
      { // feedback for used slaves 
        _device.AppInstance.EniEngine.Notify(SolreDorCode.EWrnEniImportCheckSlaves);
      }
      _device.UpdateDependencies();

      if (SolreDorDefaults.EnableAutoRenamingDuplicateVariables)
      { // Note: correct double variables in Designer
        // Errors are hidden only during this verification; the previous HideErrors state is
        // restored right after it.
        var hideErrorState = _device.AppInstance.HideErrors;
        _device.AppInstance.HideErrors = true;
        _device.VerifyUpdateDependencies(false);
        _device.AppInstance.HideErrors = hideErrorState;
        _device.VerifyUniquePdoEntries(_device.Slaves, false);
        _device.VerifyUniqueVariableNames(_device.Slaves, false);
        _device.UpdateDependencies();
      }
      // A final verification runs whether or not auto-renaming is enabled, and the import reports
      // success.
      _device.VerifyUpdateDependencies(false);
      return true;
    }

    /// <summary>
    /// Update Tree Node Content
    /// </summary>
    private void UpdateTreeNodes(List<SyvoLioSlave> slaves)
    { // validate
      // A null list leaves the tree untouched.
      if (null == slaves)
      {
        return;
      }
      // update node tree
      var rootNode = (SlaveSequencer)(object)_device.RootSlave.PhysicalTreeNode;
      ((TreeNode<SyvoLioSlave>)rootNode).GetChildren().Clear();
      // The root's children are cleared first, so the imported slaves replace whatever was in the
      // tree rather than being appended.
      PhysicalSlaveTreeNode.AddSlaves(slaves, rootNode);
      rootNode.ArrangeSlaves();
    }

    /// <summary>
    /// Import Pdo Entries To Slave
    /// </summary>
    private void ImportSlavePdo(SyvoLioSlave slave, SlaveInfo slaveConfig, App.Options.SortOrder channels)
    {
      var builder = slave.SlaveConfig.GetInitCommandBuilder();
      var collection = slave.SlaveConfig.GetInitCmdCollection();
      List<Pdo2> slaveList, otherList, portList;
      // Ascending selects the input lists and any other value selects the output lists.
      if (channels == App.Options.SortOrder.Ascending)
      {
        slaveList = builder.GetInputPdos();
        otherList = collection.I();
        portList = slaveConfig.Inputs;
      }
      else
      {
        slaveList = builder.GetOutputPdos();
        otherList = collection.h();
        portList = slaveConfig.Outputs;
      }
      var missingPdos = new List<Pdo2>();
      // Entries from the file are marked dirty and kept. On safety-enabled slaves, an entry whose
      // name matches a fixed existing entry is dropped. This check must run before otherList is
      // cleared.
      foreach (Pdo2 pdoEntry in portList)
      { // skip entries already fixed on safety slaves
        if (!builder.SafetyEnabled ||
            otherList.FirstOrDefault(other => other.IsFixed && other.Name == pdoEntry.Name) == null)
        { // adopt changed values
          pdoEntry.IsDirty = true;
          missingPdos.Add(pdoEntry);
        }
      }
      // cleanup pdo lists
      otherList.Clear();
      // The collection's list is left empty, and the builder's list is refilled with only the kept
      // entries.
      slaveList.Clear();
      slaveList.AddRange(missingPdos); 
    }

    #endregion
  }
}

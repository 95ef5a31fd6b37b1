using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor
{
  public class SyvoLioSlaveMdp
  {
    #region public member
    /// <summary>
    /// Get the related slave object
    /// </summary>
    public SyvoLioSlave Slave { get; private set; }

    /// <summary>
    /// Get the slot list of the slave
    /// </summary>
    public ReadOnlyCollection<Slot> Slots { get; set; }

    /// <summary>
    /// Get the module list of the slave
    /// </summary>
    public ReadOnlyCollection<Module> Modules { get; set; }

    /// <summary>
    /// Get the slot module pair list of the slave
    /// </summary>
    public ReadOnlyCollection<SlotModule> SlotModulePairs { get; set; }

    /// <summary>
    /// Get a flag whether the slot configuration is downloaded
    /// </summary>
    public bool DownloadSlotConfiguration { get; set; }
    #endregion

    #region private and internal
    /// <summary>
    /// Get an internally used property for the slave object, which contains the mdp gateway
    /// </summary>
    internal SyvoLioGatewayMdp Gateway
    {
      get
      {
        return Slave.Gateways.GetByType(SyvoLioGateway.EGatewayType.EMdp) as SyvoLioGatewayMdp;
      }
    }

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="g">The SyvoLioSlave object.</param>
    private SyvoLioSlaveMdp(SyvoLioSlave g)
    {
      Slave = g;

      Slots = new List<Slot>().AsReadOnly();
      Modules = new List<Module>().AsReadOnly();
      SlotModulePairs = new List<SlotModule>().AsReadOnly();
    }
    #endregion

    #region public methods

    /// <summary>
    /// Creates a new instance of the class.
    /// </summary>
    /// <param name="slave">The SyvoLioSlave object.</param>
    /// <returns>A new instance of the object</returns>
    public static SyvoLioSlaveMdp Create(SyvoLioSlave slave)
    {
      if (Logger.InternalError.AssertArgument(slave != null, CommonStr.debugSlaveMissing))
        return null;

      SyvoLioSlaveMdp g = new SyvoLioSlaveMdp(slave);
      List<Module> tmpModules = new List<Module>();
      List<Slot> tmpSlots = new List<Slot>();

      if (g.Gateway == null)
      {
        g.Modules = tmpModules.AsReadOnly();
        g.Slots = tmpSlots.AsReadOnly();
        return g;
      }

      // create MDP modules
      foreach (SyvoLioGatewayMdp.Module m in g.Gateway.Modules)
      {
        Module module = new Module()
        {
          Parent = g,
          ImageData = m.ImageData,
          Name = m.Name,
        };

        List<ModuleEntry> tmpModuleEntrys = new List<ModuleEntry>();

        // create module entries
        foreach (SyvoLioGatewayDevice.GatewayModuleEntry e in m.ModuleEntries)
        {
          SyvoLioGatewayMdp.ModuleEntry entry = e as SyvoLioGatewayMdp.ModuleEntry;
          if (entry != null)
          {
            ModuleEntry moduleEntry = new ModuleEntry()
            {
              Parent = module,
              ImageData = entry.ImageData,
              ModuleClassImageData = entry.ModuleClassImageData,
              Name = entry.Name,
              ModuleIdent = entry.ModuleIdent,
              ModuleName = entry.ModuleName,
              ModuleType = entry.ModuleType,
              ModuleClass = entry.ModuleClass,
              Description = entry.Description,
              SyvoLioModuleEntry = entry,
              SafetyParaMapping = entry.SafetyParaMapping
            };
            tmpModuleEntrys.Add(moduleEntry);
          }
        }

        module.ModuleEntries = tmpModuleEntrys.AsReadOnly();
        tmpModules.Add(module);
      }

      g.Modules = tmpModules.AsReadOnly();

      // create MDP slots
      foreach (SyvoLioGatewayMdp.Slot s in g.Gateway.Slots)
      {
        Slot slot = new Slot()
        {
          Parent = g,
          ImageData = s.ImageData,
          Nr = s.Nr,
          Name = s.Name,
          EcSlot = s
        };

        tmpSlots.Add(slot);
      }

      g.Slots = tmpSlots.AsReadOnly();

      return g;
    }

    /// <summary>
    /// Get the underlying impl object
    /// </summary>
    /// <returns></returns>
    public SyvoLioGatewayMdp GetImpl()
    {
      return Gateway;
    }

    /// <summary>
    /// Read the data from the slave 
    /// </summary>
    public void Read()
    {
      List<SlotModule> slotModulePairs = new List<SlotModule>();

      if (Gateway == null)
      {
        SlotModulePairs = slotModulePairs.AsReadOnly();
        DownloadSlotConfiguration = false;
        return;
      }

      // convert the gateway slots into generic ones
      foreach (var p in Gateway.SlotModulePairs)
      {
        var s = FindSlot(p.Slot.Nr);
        if (s != null)
        {
          var m = FindModuleEntry(p.ModuleEntry.ModuleIdent);
          if (m != null)
          {
            var generic = new SlotModule()
            {
              EcSlotModulePair = p,
              Slot = s,
              ModuleEntry = m,
              Name = p.Name,
              RelatedOdEntries = p.RelatedOdEntries,
            };
            slotModulePairs.Add(generic);
          }
        }
      }

      SlotModulePairs = slotModulePairs.AsReadOnly();
      DownloadSlotConfiguration = Gateway.DownloadSlotConfiguration;
    }

    /// <summary>
    /// Find a module entry by module ident (unique)
    /// </summary>
    /// <param name="moduleIdent">The module ident.</param>
    /// <returns>The found module entry or null</returns>
    public ModuleEntry FindModuleEntry(uint moduleIdent)
    {
      foreach (Module module in Modules)
      {
        foreach (ModuleEntry moduleEntry in module.ModuleEntries)
        {
          if (moduleEntry.ModuleIdent == moduleIdent)
            return moduleEntry;
        }
      }
      return null;
    }

    /// <summary>
    /// Find a module entry by module type (not unique)
    /// </summary>
    /// <param name="moduleType">The module type.</param>
    /// <returns>The found module entry or null</returns>
    public ModuleEntry FindModuleEntry(string moduleType)
    {
      foreach (Module module in Modules)
      {
        foreach (ModuleEntry moduleEntry in module.ModuleEntries)
        {
          if (moduleEntry.ModuleType.Equals(moduleType))
            return moduleEntry;
        }
      }
      return null;
    }

    /// <summary>
    /// Find a slot by number
    /// </summary>
    /// <param name="slotNr">The slot number.</param>
    /// <returns>The found slot or null</returns>
    public Slot FindSlot(uint slotNr)
    {
      return Slots.FirstOrDefault(g => g.Nr == slotNr);
    }

    /// <summary>
    /// Get the related module assigned for a slot
    /// </summary>
    /// <param name="slot">The slot.</param>
    /// <returns>The module.</returns>
    public ModuleEntry GetAssignedModuleOfSlot(Slot slot)
    {
      foreach (SyvoLioSlaveMdp.SlotModule sm in SlotModulePairs)
      {
        if (sm.Slot == slot)
          return sm.ModuleEntry;
      }
      return null;
    }

    /// <summary>
    /// Get the the custom module name for a slot
    /// </summary>
    /// <param name="slot">The slot.</param>
    /// <returns>The name.</returns>
    public string GetCustomModuleNameOfSlot(Slot slot)
    {
      foreach (SyvoLioSlaveMdp.SlotModule sm in SlotModulePairs)
      {
        if (sm.Slot == slot)
          return sm.Name;
      }
      return CommonStr.empty;
    }

    /// <summary>
    /// Get the last Index in the Slot List which has a ModuleAssigned to the Slot.
    /// </summary>
    /// <returns>The index or -1.</returns>
    public int GetLastUsedSlotIdx()
    {
      int i = 0;
      int index = -1;

      foreach (Slot slot in this.Slots)
      {
        if (true == slot.IsModuleAssigned)
          index = i;
        i++;
      }

      return index;
    }

    /// <summary>
    /// Apply a slot (slot and subsequent assignments).
    /// </summary>
    /// <param name="slot">The slot object.</param>
    /// <param name="moduleEntry">The module entry object</param>
    /// <param name="name">The custom name or null</param>
    /// <param name="movedAssignments">If not null, the source and destination of moved assignments are added. DstSlotNr -> SrcSlotNr</param>
    /// <returns>True if the call was successfull, false otherwise</returns>
    public bool ApplySlotAndMoveSubsequentAssignments(Slot slot, ModuleEntry moduleEntry, string name = null, Dictionary<uint, uint> movedAssignments = null)
    {
      if (Gateway == null)
        return false;

      return Gateway.ApplySlotAndMoveSubsequentAssignments(slot.EcSlot, moduleEntry.SyvoLioModuleEntry, name, movedAssignments);
    }

    /// <summary>
    /// Apply a slot.
    /// </summary>
    /// <param name="slot">The slot object.</param>
    /// <param name="moduleEntry">The module entry object</param>
    /// <param name="name">The custom name or null</param>
    /// <returns>True if the call was successfull, false otherwise</returns>
    public bool ApplySlot(Slot slot, ModuleEntry moduleEntry, string name)
    {
      if (Gateway == null)
        return false;

      return Gateway.ApplySlot(slot.EcSlot, moduleEntry.SyvoLioModuleEntry, name);
    }
    
    /// <summary>
    /// Clear a slot (slot and subsequent assignments).
    /// </summary>
    /// <param name="slot">The slot object.</param>
    /// <param name="movedAssignments">If not null, the source and destination of moved assignments are added. DstSlotNr -> SrcSlotNr</param>
    /// <param name="moveSubsequentAssignments">True to move the subsequent assignments, false to delete them. </param>
    /// <returns>True if the call was successfull, false otherwise</returns>
    public bool ClearSlot(Slot slot, Dictionary<uint, uint> movedAssignments = null, bool moveSubsequentAssignments = false)
    {
      if (Gateway == null)
        return false;

      return Gateway.ClearSlot(slot.EcSlot, movedAssignments, moveSubsequentAssignments);
    }

    /// <summary>
    /// Move a module assignment from A to B. Needs B to be free.
    /// </summary>
    /// <param name="src">The src slot.</param>
    /// <param name="dst">The dst slot.</param>
    /// <returns>True if the call was successfull, false otherwise</returns>
    public bool MoveModule(Slot src, Slot dst)
    {
      if (Gateway == null)
        return false;

      return Gateway.MoveModule(src.EcSlot, dst.EcSlot);
    }

    /// <summary>
    /// Copy a module assignment from A to B. Needs B to be free. This operation is usefull for reuse.
    /// </summary>
    /// <param name="src">The src slot.</param>
    /// <param name="dst">The dst slot.</param>
    /// <returns>True if the call was successfull, false otherwise</returns>
    public bool CopyModule(Slot src, Slot dst)
    {
      if (Gateway == null)
        return false;

      return Gateway.CopyModule(src.EcSlot, dst.EcSlot);
    }

    /// <summary>
    /// Check if a slot is allowed for a module.
    /// </summary>
    /// <param name="slot">The slot object.</param>
    /// <param name="moduleEntry">The module entry object.</param>
    /// <returns>True if the call was successfull, false otherwise</returns>
    public bool IsModuleAllowed(Slot slot, ModuleEntry moduleEntry)
    {
      if (Gateway == null)
        return false;

      return Gateway.IsModuleAllowed(slot.EcSlot, moduleEntry.SyvoLioModuleEntry);
    }

    /// <summary>
    /// Set the custom module name for a slot
    /// </summary>
    /// <param name="slot">The slot.</param>
    /// <param name="name">The name.</param>
    public void SetCustomModuleName(Slot slot, string name)
    {
      if (Gateway == null)
        return;

      Gateway.SetCustomModuleName(slot.EcSlot, name);
    }

    /// <summary>
    /// Set the download slot configuration flag
    /// </summary>
    /// <param name="value">True or false.</param>
    public void SetDownloadSlotConfiguration(bool value)
    {
      if (Gateway == null)
        return;

      Gateway.SetDownloadSlotConfiguration(value);
    }

    public static List<uint> CreatePdoIndexList(Slot slot, ModuleEntry module)
    {
      return SyvoLioGatewayMdp.CreatePdoIndexList(slot.EcSlot, module.SyvoLioModuleEntry);
    }

    public static uint RelocatePdoEntryIndex(Slot slot, ModuleEntry module, uint pdoIndex, uint pdoEntryIndex)
    {
      return SyvoLioGatewayMdp.RelocatePdoEntryIndex(slot.EcSlot, module.SyvoLioModuleEntry, pdoIndex, pdoEntryIndex);
    }

    internal static uint RelocatePdoEntry(Slot slot, ModuleEntry module, TypeDescriptor pdoEntry)
    {
      return SyvoLioGatewayMdp.ComputePdoEntryIndex(slot.EcSlot, module.SyvoLioModuleEntry, pdoEntry);
    }

    public static uint RelocatePdoIndex(Slot slot, ModuleEntry module, uint pdoIndex)
    {
      return SyvoLioGatewayMdp.RelocatePdoIndex(slot.EcSlot, module.SyvoLioModuleEntry, pdoIndex);
    }

    internal static uint RelocateOdEntry(Slot slot, EcPdoBase pdo)
    {
      return SyvoLioGatewayMdp.ComputePdoIndex(slot.EcSlot, pdo);
    }

    public static uint RelocateInitCmdIndex(Slot slot, ModuleEntry module, uint initCmdIndex)
    {
      return SyvoLioGatewayMdp.RelocateInitCmdIndex(slot.EcSlot, module.SyvoLioModuleEntry, initCmdIndex);
    }

    internal static uint RelocateConfigItem(Slot slot, CoeInitCommand initCmd)
    {
      return SyvoLioGatewayMdp.ComputeInitCmdIndex(slot.EcSlot, initCmd);
    }

    public uint? GetSlotNumberForPdoIndex(uint pdoIndex, bool isInput, bool skipDependOn = false)
    {
      foreach (var slotModule in SlotModulePairs)
      {
        var pdos = isInput ? slotModule.EcSlotModulePair.EcSlotModulePair.Profile().InputPdos : slotModule.EcSlotModulePair.EcSlotModulePair.Profile().OutputPdos;
        foreach (var pdo in pdos)
        {
          if (pdo != null && pdoIndex == pdo.PdoIndex)
          {
            if (skipDependOn || pdo.DependOnSlot || pdo.DependOnSlotGroup)
            {
              return slotModule.EcSlotModulePair.EcSlotModulePair.Id();
            }
          }
        }
      }
      return null;
    }

    public uint? GetModuleIdentForPdoIndex(uint pdoIndex, bool isInput, bool skipDependOn = false)
    {
      uint? slot = GetSlotNumberForPdoIndex(pdoIndex, isInput, skipDependOn);
      if (!slot.HasValue)
        return null;
      return GetModuleIdentOfSlotNumber(slot.Value);
    }

    public uint? GetSlotNumberForCoeIndex(uint coeObjectIndex, bool skipDependOn = false)
    {
      foreach(var slotModule in SlotModulePairs)
      {
        var deviceDescription = slotModule.EcSlotModulePair.EcSlotModulePair.Profile().EsiInfo;
        if(deviceDescription != null && deviceDescription.ObjectDictionary != null && deviceDescription.ObjectDictionary.Objects != null && deviceDescription.ObjectDictionary.Objects.ContainsKey(coeObjectIndex))
        {
          var obj = deviceDescription.ObjectDictionary.Objects[coeObjectIndex];
          if (skipDependOn || obj.DependOnSlot || obj.DependOnSlotGroup)
          {
            return slotModule.EcSlotModulePair.EcSlotModulePair.Id();
          }
        }
      }
      return null;
    }

    public uint? GetModuleIdentForCoeIndex(uint coeObjectIndex, bool skipDependOn = false)
    {
      uint? slot = GetSlotNumberForCoeIndex(coeObjectIndex, skipDependOn);
      if(!slot.HasValue)
        return null;
      return GetModuleIdentOfSlotNumber(slot.Value);
    }

    public uint? GetModuleIdentOfSlotNumber(uint slotNr)
    {
      var slotModule = SlotModulePairs.FirstOrDefault(pair => pair.Slot.Nr == slotNr);
      if (slotModule == null)
        return null;
      return slotModule.EcSlotModulePair.EcSlotModulePair.ModuleType().Ident;
    }

    public uint? GetPdoIndexIncrement(uint pdoIndex, UInt16 slotNb, bool isInput)
    {
      var slaveConfig = Slave.SlaveConfig;
      var pdoList = isInput ? slaveConfig.Description.InputPdos : slaveConfig.Description.OutputPdos;

      var pdo = pdoList.FirstOrDefault(p => p.PdoIndex == pdoIndex);

      if (pdo == null)
        return null;

      if ((pdo.DependOnSlot || pdo.DependOnSlotGroup) && slaveConfig.ExtendedInfo != null && slaveConfig.ExtendedInfo.Pdos != null)
      {
        uint sgPdoIndex = slaveConfig.ExtendedInfo.Pdos.StartIndex;
        uint lowestOrHighestIndexedSlotNb = 1;
        foreach (SlaveDevice entry in slaveConfig.ExtendedInfo.Pdos)
        {
          if ((lowestOrHighestIndexedSlotNb + entry.Slots) > slotNb)
          {
            if (pdo.DependOnSlot)
            {
              sgPdoIndex = entry.IndexIncrement;
              break;
            }
            else if (pdo.DependOnSlotGroup)
            {
              sgPdoIndex = entry.SgIndexIncrement;
              break;
            }
          }
          lowestOrHighestIndexedSlotNb += entry.Slots;
        }
        return sgPdoIndex;
      }
      return null;
    }

    public static uint RelocateCoeIndex(Slot slot, uint coeIndex)
    {
      if (Logger.InternalError.AssertArgument(slot != null, CommonStr.debugXmlNonEmpty))
        return 0;

      if (Logger.InternalError.AssertArgument(slot.Parent != null, CommonStr.debugXmlNonEmpty))
        return 0;

      uint? coeIndexIncrement = slot.Parent.GetCoeIndexIncrement(coeIndex, (ushort)slot.Nr);
      if (coeIndexIncrement.HasValue)
      {
        return coeIndex + (uint)coeIndexIncrement.Value * (slot.Nr - 1);
      }
      else
      {
        return coeIndex;
      }
    }

    public uint? GetCoeIndexIncrement(uint coeIndex, UInt16 slotNb)
    {
      var slaveConfig = Slave.SlaveConfig;
      if (slaveConfig == null || slaveConfig.Description == null || slaveConfig.Description.ObjectDictionary == null || slaveConfig.ExtendedInfo == null || slaveConfig.ExtendedInfo.Pdos == null)
        return null;

      OdMap odMap = slaveConfig.Description.ObjectDictionary.Map;
      if (odMap == null)
        return null;

      if (!odMap.Objects.ContainsKey(coeIndex))
        return null;

      OdIndexEntry mObj = odMap.Objects[coeIndex];

      bool isIndexed = mObj.DependOnSlot;
      bool isIndexedSG = mObj.DependOnSlotGroup;

      if (!isIndexed && !isIndexedSG)
        return null;

      int moduleCoeIndexIncrement = isIndexed ? (int)slaveConfig.ExtendedInfo.Pdos.CoeStartIndex : (int)slaveConfig.ExtendedInfo.Pdos.CoeSgStartIndex;
      List<EcPdoBase> rxPdos = new List<EcPdoBase>();
      foreach (ModuleEntry2 device in Slave.SlaveConfig.Description.Modules)
      {
        rxPdos.AddRange(device.Profile().InputPdos);
        rxPdos.AddRange(device.Profile().OutputPdos);
      }

      bool hasDefaultRxPdoAssignment = rxPdos.Any(pdo => pdo.PdoIndex == coeIndex);

      uint lowestOrHighestIndexedSlotNb = 1;
      foreach (SlaveDevice entry in slaveConfig.ExtendedInfo.Pdos)
      {
        if ((lowestOrHighestIndexedSlotNb + entry.Slots) > slotNb)
        {
          if (isIndexed)
          {
            moduleCoeIndexIncrement = hasDefaultRxPdoAssignment ? (int)entry.IndexIncrement : (int)entry.IndexIncrementNoDefAssign;
            break;
          }
          else if (isIndexedSG)
          {
            moduleCoeIndexIncrement = hasDefaultRxPdoAssignment ? (int)entry.SgIndexIncrement : (int)entry.SgIndexIncrementNoDefAssign;
            break;
          }
        }
        lowestOrHighestIndexedSlotNb += entry.Slots;
      }
      return (uint)moduleCoeIndexIncrement;
    }

    #region init commands
    /// <summary>
    /// Get the module default init command list
    /// </summary>
    /// <returns>The list.</returns>
    public List<SyvoLioSlaveCoe.InitCmd> GetModuleDefaultInitCommands()
    {
      var slaveConfig = Slave.SlaveConfig;
      var initCmds = new List<SyvoLioSlaveCoe.InitCmd>();
      foreach (CoeInitCommand cmd in slaveConfig.ExtendedInfo.CoeDetails.InitCmds)
      {
        initCmds.Add(RemoveEcInitCmdImpl(cmd));
      }
      return initCmds;
    }

    /// <summary>
    /// Get the init command list
    /// </summary>
    /// <param name="slotModule">The slotmodule.</param>
    /// <returns>The list.</returns>
    public List<SyvoLioSlaveCoe.InitCmd> GetInitCommandsOfSlotModule(SlotModule slotModule)
    {
      var initCmds = new List<SyvoLioSlaveCoe.InitCmd>();
      if (slotModule.EcSlotModulePair != null)
      {
        List<CoeInitCommand> cmds = slotModule.EcSlotModulePair.EcSlotModulePair.Profile().InitCmds;
        if (cmds != null)
        {
          initCmds.AddRange(cmds.Select(cmd => RemoveEcInitCmdImpl(cmd)));
        }
      }
      return initCmds;
    }

    /// <summary>
    /// Remove ec init cmd impl
    /// </summary>
    /// <param name="initCmd">The init cmd.</param>
    /// <returns>A copy without the impl</returns>
    private static SyvoLioSlaveCoe.InitCmd RemoveEcInitCmdImpl(CoeInitCommand initCmd)
    {
      SyvoLioSlaveCoe.InitCmd clone = SyvoLioSlaveCoe.CreateInitCmd(initCmd);
      clone.EcInitCmd = null;
      return clone;
    }
    #endregion
    #endregion

    #region utility members
    /// <summary>
    /// Get a list item impl for the slot module pair list
    /// </summary>
    public class ItemListSlotModule : EcListHelper.IItemList
    {
      private readonly ReadOnlyCollection<SlotModule> _list;

      /// <summary>
      /// Initializes a new instance of the class.
      /// </summary>
      /// <param name="list">The list.</param>
      /// <exception cref="ArgumentNullException">list is null</exception>
      public ItemListSlotModule(ReadOnlyCollection<SlotModule> list)
      {
        if (Logger.InternalError.AssertListArgument(list, CommonStr.debugDataMissing))
          throw new ArgumentNullException(CommonStr.debugDataMissing);

        _list = list;
      }
      
      /// <summary>
      /// Get an item from the list
      /// </summary>
      /// <param name="idx">The index.</param>
      /// <returns>The item.</returns>
      public EcListHelper.IItem Get(int idx)
      {
        return _list[idx];
      }

      /// <summary>
      /// Return the number of items
      /// </summary>
      /// <returns>The number.</returns>
      public int Size()
      {
        return _list.Count;
      }
    }
    #endregion

    #region sub classes
    /// <summary>
    /// Generic mdp slot
    /// </summary>
    public class Slot
    {
      internal SyvoLioSlaveMdp Parent { get; set; }
      internal SyvoLioGatewayMdp.Slot EcSlot { get; set; }
      public SyvoLioGatewayMdp.Slot GatewaySlot { get { return EcSlot; } }
      public uint Nr { get; set; }
      public string Name { get; set; }
      public byte[] ImageData { get; set; }
      public bool IsModuleAssigned
      {
        get { return ModuleEntry != null; }
      }
      public ModuleEntry ModuleEntry
      {
        get
        {
          if (Parent == null)
            return null;

          return Parent.GetAssignedModuleOfSlot(this);
        }
      }
    }
    
    /// <summary>
    /// Generic mdp module
    /// </summary>
    public class Module
    {
      internal SyvoLioSlaveMdp Parent { get; set; }
      public string Name { get; set; }
      public byte[] ImageData { get; set; }
      public ReadOnlyCollection<ModuleEntry> ModuleEntries { get; set; }

      public Module()
      {
        ModuleEntries = new List<ModuleEntry>().AsReadOnly();
      }
    }
    
    /// <summary>
    /// Generic mdp module entry
    /// </summary>
    public class ModuleEntry
    {
      internal Module Parent { get; set; }
      internal SyvoLioGatewayMdp.ModuleEntry SyvoLioModuleEntry { get; set; }
      public SyvoLioGatewayMdp.ModuleEntry GatewayModuleEntry { get { return SyvoLioModuleEntry; } }
      public string Name { get; set; }
      public uint ModuleIdent { get; set; }
      public string ModuleName { get; set; }
      public string ModuleType { get; set; }
      public string ModuleClass { get; set; }
      public string Description { get; set; }
      public byte[] ImageData { get; set; }
      public byte[] ModuleClassImageData { get; set; }
      public List<SyvoLioSlavePdo.Pdo> SafetyParaMapping { get; set; }

      public ModuleEntry()
      {
        SafetyParaMapping = new List<SyvoLioSlavePdo.Pdo>();
      }
    }

    /// <summary>
    /// Generic mdp slot module pair
    /// </summary>
    public class SlotModule : EcListHelper.IItem
    {
      #region public member
      internal SyvoLioGatewayMdp.SlotModule EcSlotModulePair { get; set; }
      public string Name { get; set; }
      public Slot Slot { get; set; }
      public ModuleEntry ModuleEntry { get; set; }
      public List<uint> RelatedOdEntries { get; set; }
      #endregion

      /// <summary>
      /// Return the slot module pair as string
      /// </summary>
      /// <returns>The string - Slot:[nr], Module:[ident]</returns>
      public string ToListItem()
      {
        return String.Format(CommonStr.listSlotModulePair, (Slot != null ? Slot.Nr : 0), (ModuleEntry != null ? ModuleEntry.ModuleIdent : 0));
      }

      /// <summary>
      /// Return the slot module pair as int hash
      /// </summary>
      /// <returns>The hash</returns>
      public int ToHashItem()
      {
        return (CommonStr.empty + (String.IsNullOrEmpty(Name) ? CommonStr.empty : Name) + (Slot != null ? Slot.Nr : 0) + (ModuleEntry != null ? ModuleEntry.ModuleIdent : 0)).GetHashCode();
      }
    }
    #endregion
  }
}

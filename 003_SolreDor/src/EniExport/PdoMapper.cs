/*
 * Builds the synchronization-unit layout of a network and checks slave-to-slave copies against it.
 * BuildMappings makes one MasterSyncUnit2 per group and adds units read from the network.
 * AssignPdoEntries then adds units from frame anchors, and AddPairSyncUnit adds a unit from copy
 * pairs. BuildMappings then assigns every EntryRef a Position and a unit, sorts the units with
 * CompareUnits, and writes one PdoMapper and one FrameGroup per unit back into network.C().
 * CollectPdoPairs turns copy links into PdoPair objects, which ValidateCycle checks in several
 * passes, using PdoBinding to resolve each end to a slave, a Pdo2 and a bit offset.
 */
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using SolreDor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EniExport
{
    /// <summary>
    /// An instance ties one MasterSyncUnit2 to the FrameGroup built for it; BuildMappings creates
    /// one per unit and stores it in network.C().E(), in the same order as the frame groups.
    /// </summary>
    internal class PdoMapper
    {
      private MasterSyncUnit2 source;
      private LayoutContext network;
      private FrameGroup syncUnitRef;
      private List<SyncLink> links;
      private uint vendorId;
      private uint productCode;
      /// <summary>
      /// Private, so the unit can only be set by the constructor.
      /// </summary>
      private void SetSource(MasterSyncUnit2 value)
      {
        this.source = value;
      }
      public MasterSyncUnit2 GetSource()
      {
        return this.source;
      }
      public LayoutContext GetNetwork()
      {
        return this.network;
      }
      public void SetNetwork(LayoutContext value)
      {
        this.network = value;
      }
      public FrameGroup GetSyncUnitRef()
      {
        return this.syncUnitRef;
      }
      public void SetSyncUnitRef(FrameGroup value)
      {
        this.syncUnitRef = value;
      }
      public List<SyncLink> GetLinks()
      {
        return this.links;
      }
      public void SetLinks(List<SyncLink> value)
      {
        this.links = value;
      }
      /// <summary>
      /// The process data report reads a mapper as a task group: the unit is its task and the
      /// links are its entries.
      /// </summary>
      public MasterSyncUnit2 GetTask()
      {
        return this.GetSource();
      }
      public List<SyncLink> GetEntries()
      {
        return this.GetLinks();
      }
      /// <summary>Bit sizes of the unit's input and output data, set when the unit is laid out.</summary>
      public uint InBitSize { get; set; }
      public uint OutBitSize { get; set; }
      /// <summary>Logical offsets of the complete-access commands serving the unit.</summary>
      public List<uint> CompleteAccessOffsets { get; } = new List<uint>();
      public uint GetVendorId()
      {
        return this.vendorId;
      }
      public void SetVendorId(uint value)
      {
        this.vendorId = value;
      }
      public uint GetProductCode()
      {
        return this.productCode;
      }
      public void SetProductCode(uint value)
      {
        this.productCode = value;
      }
      /// <summary>
      /// Links start as an empty list, so a newly built mapper never returns null from GetLinks
      /// unless SetLinks(null) is called.
      /// </summary>
      public PdoMapper(LayoutContext network, MasterSyncUnit2 connAcs)
      {
        this.SetNetwork(network);
        this.SetSource(connAcs);
        this.SetLinks(new List<SyncLink>());
      }
      /// <summary>
      /// Comparison used to sort units before they get their FrameGroup keys. Units are ordered by
      /// the number parsed from a(), then by whether A() is below 10, then by the larger of b() and
      /// C() when both have B(), and last by D(). Parsing gives numeric order, so "9" sorts before
      /// "10". Every unit's a() must parse as a uint, or uint.Parse throws during the sort.
      /// </summary>
      private static int CompareUnits(MasterSyncUnit2 Left, MasterSyncUnit2 Right)
      {
        uint leftPdoIndex = uint.Parse(Left.a());
        uint rightPdoIndex = uint.Parse(Right.a());
        if (leftPdoIndex > rightPdoIndex)
        {
          return 1;
        }
        if (leftPdoIndex < rightPdoIndex)
        {
          return -1;
        }
        // When the parsed values tie, a unit with A() under 10 always comes before one at 10 or
        // above.
        if (Left.A() >= 10 && Right.A() < 10)
        {
          return 1;
        }
        if (Left.A() < 10 && Right.A() >= 10)
        {
          return -1;
        }
        // This tier applies only when both units have B(); if only one has it, the comparison
        // falls straight through to D().
        if (Left.B() && Right.B())
        {
          uint leftType1 = Math.Max(Left.b(), Left.C());
          uint rightType1 = Math.Max(Right.b(), Right.C());
          if (leftType1 > rightType1)
          {
            return 1;
          }
          if (leftType1 < rightType1)
          {
            return -1;
          }
        }
        if (Left.D() > Right.D())
        {
          return 1;
        }
        if (Left.D() < Right.D())
        {
          return -1;
        }
        // Equal on every key. List.Sort is not stable, so such units may end up in either order.
        return 0;
      }
      /// <summary>
      /// Rebuilds network.C().E(), the frame groups and network.C().F() from scratch. The steps
      /// must run in this order because each one reads the lists the earlier ones filled.
      /// </summary>
      public static void BuildMappings(LayoutContext network)
      {
        // With no group defined, one default group is added, so group.Count is never zero and
        // every later step has a group to assign to.
        List<SlaveIdentity> group = network.c().G().ToList();
        if (group.Count == 0)
        {
          SlaveIdentity defaultGroup = new SlaveIdentity();
          defaultGroup.Description = StringTable.GetString22();
          defaultGroup.Name = StringTable.GetString23();
          group.Add(defaultGroup);
        }
        List<MasterSyncUnit2> ConnAcsList = new List<MasterSyncUnit2>();
        // Sorting by Description fixes the order in which groups receive indexes 0, 1, 2 and the
        // Position values later written into EntryRef objects.
        group = group.OrderBy(G => G.Description).ToList();
        foreach (SlaveIdentity g in group)
        {
          string groupName = StringTable.GetString1396() + g.Description;
          if (!string.IsNullOrEmpty(g.Name))
          {
            groupName = g.Name;
          }
          // The next index is one above the highest A() under 1000 already in the list. Only group
          // units exist at this point, so three groups get 0, 1 and 2.
          int ConnAcsIndex = ConnAcsList.Count > 0 ? ConnAcsList.Where(G => G.A() < 1000).Max(G => G.A()) + 1 : 0;
          MasterSyncUnit2 connAcsNew = new MasterSyncUnit2();
          connAcsNew.A((ushort)ConnAcsIndex);
          connAcsNew.A(g.Description);
          connAcsNew.a(groupName);
          ConnAcsList.Add(connAcsNew);
        }
        // ToList copies the network's pair list; all pruning and additions work on this copy until
        // it replaces network.C().F() at the end.
        List<SyncUnitPair2> SlavePdosList = network.c().H().ToList();
        if (network.c().g().Count > 0)
        {
          foreach (MasterSyncUnit2 connAcs in network.c().g())
          {
            // Units read from the network are kept only if A() is 1000 or more. Lower values are
            // reported through ShowAssertion and skipped, because that range is where this method
            // and AddPairSyncUnit number their own units.
            if (connAcs.A() < 1000)
            {
              DraneZa.Logger.InternalError.ShowAssertion(string.Format(StringTable.GetString1397(), connAcs.A()));
              continue;
            }
            ConnAcsList.Add(connAcs);
          }
        }
        // rebuildConnAcsList collects the units added by the two helpers. connAcsdic maps an A()
        // value to the anchor DcConfig that the matching unit's new DcConfig copies from later.
        List<MasterSyncUnit2> rebuildConnAcsList = new List<MasterSyncUnit2>();
        Dictionary<ushort, DcConfig> connAcsdic = new Dictionary<ushort, DcConfig>();
        // AssignPdoEntries runs first so that AddPairSyncUnit, which numbers its unit above the
        // highest A() in 10..999, sees the units AssignPdoEntries added.
        PdoMapper.AssignPdoEntries(network, group, ConnAcsList, SlavePdosList, rebuildConnAcsList, connAcsdic);
        PdoMapper.AddPairSyncUnit(network, ConnAcsList, SlavePdosList, rebuildConnAcsList);
        // Iterating a ToArray copy allows removal inside the loop. A pair is dropped when no slave
        // has its a() as b().a(), or when no unit in ConnAcsList has its A().
        foreach (SyncUnitPair2 pdop in SlavePdosList.ToArray())
        {
          if (network.b().All(slave => slave.b().a() != pdop.a()))
          {
            SlavePdosList.Remove(pdop);
            continue;
          }
          if (ConnAcsList.All(Conn => Conn.A() != pdop.A()))
          {
            SlavePdosList.Remove(pdop);
          }
        }
        foreach (LayoutItem slave in network.b())
        {
          List<EntryRef> pdoList = slave.daz().ab();
          foreach (EntryRef pdo in pdoList)
          {
            // Every Position is reset to 0 first, so an entry with no matching pair, unit or group
            // ends up in group 0.
            pdo.set_Position(0u);
            // A pair matches an entry by the slave's b().a() and by the entry's index in that
            // slave's own list.
            SyncUnitPair2 p_VirtualPdos = SlavePdosList.FirstOrDefault(Pos => Pos.a() == slave.b().a() && Pos.B() == pdoList.IndexOf(pdo));
            if (p_VirtualPdos == null)
            {
              continue;
            }
            MasterSyncUnit2 conn = ConnAcsList.FirstOrDefault(gr => gr.A() == p_VirtualPdos.A());
            if (conn == null)
            {
              continue;
            }
            SlaveIdentity fType1 = group.FirstOrDefault(g => g.Description.Equals(conn.a()));
            if (fType1 != null)
            {
              // Position becomes the group's index in the sorted list; a unit whose a() equals the
              // second group's Description gives Position 1.
              pdo.set_Position((uint)group.IndexOf(fType1));
            }
          }
        }
        List<EntryRef> group2Pdos = new List<EntryRef>();
        foreach (LayoutItem item2 in network.b())
        {
          group2Pdos.AddRange(item2.daz().ab());
        }
        // pdoP2PIndex maps each EntryRef to the A() of its pair, or to 0 when there is none.
        // pdoDevAlias keeps one value per slave b().a(): the one from that slave's first entry,
        // because the ContainsKey guard blocks later entries.
        Dictionary<EntryRef, int> pdoP2PIndex = new Dictionary<EntryRef, int>();
        Dictionary<uint, int> pdoDevAlias = new Dictionary<uint, int>();
        foreach (EntryRef Pno in group2Pdos)
        {
          int pChId = 0;
          // The owning slave is found by reference, so equal-looking entries of different slaves
          // stay apart.
          LayoutItem sDevice = network.b().FirstOrDefault(Pd => Pd.daz().ab().Any(PF => object.ReferenceEquals(PF, Pno)));
          if (sDevice != null)
          {
            int pdoPosition = sDevice.daz().ab().IndexOf(Pno);
            SyncUnitPair2 s_EnPdo = SlavePdosList.FirstOrDefault(L => L.a() == sDevice.b().a() && L.B() == pdoPosition);
            if (s_EnPdo != null)
            {
              pChId = (int)s_EnPdo.A();
            }
            pdoP2PIndex.Add(Pno, pChId);
            if (!pdoDevAlias.ContainsKey(sDevice.b().a()))
            {
              pdoDevAlias.Add(sDevice.b().a(), pChId);
            }
          }
        }
        List<MasterSyncUnit2> deviceConnAcsList = new List<MasterSyncUnit2>();
        // With more than one group, each unit gets B(uint) set from pdoDevAlias and the list is
        // sorted. With a single group, units keep their insertion order and are not parsed or
        // compared.
        if (group.Count > 1)
        {
          foreach (MasterSyncUnit2 PreConnAcsX in ConnAcsList)
          {
            PreConnAcsX.B(uint.MaxValue);
            uint LrwPositionTemp = 0u;
            foreach (KeyValuePair<uint, int> LrwPositionPair in pdoDevAlias)
            {
              if (LrwPositionPair.Value == PreConnAcsX.A())
              {
                // A value of 0 means no match yet, so the first matching key is taken and a
                // smaller one replaces it. For example, matching keys 1003 then 1001 leave 1001;
                // with no match the unit gets 0.
                if (LrwPositionTemp == 0u || LrwPositionTemp > LrwPositionPair.Key)
                {
                  LrwPositionTemp = LrwPositionPair.Key;
                }
              }
            }
            PreConnAcsX.B(LrwPositionTemp);
          }
          deviceConnAcsList.AddRange(ConnAcsList);
          deviceConnAcsList.Sort(new Comparison<MasterSyncUnit2>(PdoMapper.CompareUnits));
        }
        else
        {
          deviceConnAcsList.AddRange(ConnAcsList);
        }
        // index numbers the new FrameGroups 0, 1, 2 in the order of deviceConnAcsList. The mapper
        // list is cleared so that mappers from an earlier run do not remain.
        uint index = 0u;
        // Starting at the default name means a unit carrying that name does not set the B/b flags
        // below.
        string pChIdMatchGroupName = StringTable.GetString22();
        network.C().E().Clear();
        List<FrameGroup> frameGroups = new List<FrameGroup>();
        foreach (MasterSyncUnit2 connAcsLoop in deviceConnAcsList)
        {
          List<KeyValuePair<EntryRef, int>> pP2P = pdoP2PIndex.Where(p => p.Value == connAcsLoop.A()).ToList();
          DcConfig pChId_SyncUnit = new DcConfig(null);
          pChId_SyncUnit.A(connAcsLoop.A());
          pChId_SyncUnit.A(connAcsLoop.c());
          // B(true) and b(true) are set when a unit has entries and its a() differs from the last
          // flagged unit's a(). For units named X, X and Y, all with entries, only the first X and
          // Y are flagged.
          if (pP2P.Count > 0 && !connAcsLoop.a().Equals(pChIdMatchGroupName))
          {
            pChId_SyncUnit.B(true);
            pChId_SyncUnit.b(true);
            pChIdMatchGroupName = connAcsLoop.a();
          }
          if (connAcsLoop.B())
          {
            pChId_SyncUnit.A(true);
            // When b() equals C(), one value is copied with a(false); otherwise both values are
            // copied separately with a(true).
            if (connAcsLoop.b() == connAcsLoop.C())
            {
              pChId_SyncUnit.a(false);
              pChId_SyncUnit.a(connAcsLoop.b());
            }
            else
            {
              pChId_SyncUnit.a(true);
              pChId_SyncUnit.A(new uint?(connAcsLoop.b()));
              pChId_SyncUnit.a(new uint?(connAcsLoop.C()));
            }
          }
          // C(true) is set only for units below 1000 whose c() matches one of the two names tested
          // by HasReservedName.
          if (connAcsLoop.A() < 1000 && PdoMapper.HasReservedName(connAcsLoop))
          {
            pChId_SyncUnit.C(true);
          }
          // A unit with a stored anchor in connAcsdic takes that anchor's a(), a new
          // SyncEntryBuilder, and the a() of the anchor's e(). The cast requires that e() to be a
          // HcIdentitySetting, or an InvalidCastException is thrown.
          if (connAcsdic.ContainsKey(connAcsLoop.A()))
          {
            DcConfig existing = connAcsdic[connAcsLoop.A()];
            pChId_SyncUnit.A(existing.a());
            pChId_SyncUnit.A(new SyncEntryBuilder(pChId_SyncUnit));
            pChId_SyncUnit.e().A(((HcIdentitySetting)existing.e()).a());
          }
          FrameGroup frameGroup = new FrameGroup();
          frameGroup.Anchor = pChId_SyncUnit;
          frameGroup.Key = index++;
          // Links are the EntryRefs whose pair A() equals this unit's A(); a unit with no entries
          // still gets a group with an empty Links list.
          frameGroup.Links = pP2P.Select(p => p.Key).ToList();
          PdoMapper mapper = new PdoMapper(network, connAcsLoop);
          mapper.SetSyncUnitRef(frameGroup);
          network.C().E().Add(mapper);
          frameGroups.Add(frameGroup);
        }
        // The frame groups and the pruned and extended pair list are written into network.C() only
        // after every unit has been processed.
        network.C().A(frameGroups);
        network.C().F().Clear();
        network.C().F().AddRange(SlavePdosList);
      }
      /// <summary>
      /// Checks copy pairs in four passes and stops at the first failure, returning false with msg
      /// built by FormatMessage. msg stays null when the method returns true. Placeholder pairs are
      /// never used as sources of a check.
      /// </summary>
      public static bool ValidateCycle(LayoutContext network, FrameGroup syncUnit, List<PdoPair> pdoList, out string msg)
      {
        msg = null;
        foreach (PdoPair p2p in pdoList)
        {
          if (!p2p.IsPlaceholder())
          {
            int siIn = network.b().IndexOf(p2p.Input().Slave());
            int siOut = network.b().IndexOf(p2p.Output().Slave());
            // The input slave must come strictly before the output slave in network.b(). Input at
            // 2 and output at 5 passes; 5 and 2 fail, and so does a pair on a single slave (3 and
            // 3).
            if (siIn >= siOut)
            {
              msg = PdoMapper.FormatMessage(SyvoLioDeviceSlaveToSlave.EInCycleCode.EInputBeforeOutputSlave, new object[] { p2p.Input().SlaveAddress(), p2p.Output().SlaveAddress() });
              return false;
            }
          }
        }
        foreach (PdoPair p2p2 in pdoList)
        {
          if (!p2p2.IsPlaceholder())
          {
            // Both slaves of a real pair must have b().C() set. The input slave is tested first,
            // so its address is the one reported when both fail.
            if (!p2p2.IsPlaceholder() && !p2p2.Input().Slave().b().C())
            {
              msg = PdoMapper.FormatMessage(SyvoLioDeviceSlaveToSlave.EInCycleCode.ESlaveNoDisableLrw, new object[] { p2p2.Input().SlaveAddress() });
              return false;
            }
            if (!p2p2.Output().Slave().b().C())
            {
              msg = PdoMapper.FormatMessage(SyvoLioDeviceSlaveToSlave.EInCycleCode.ESlaveNoDisableLrw, new object[] { p2p2.Output().SlaveAddress() });
              return false;
            }
          }
        }
        // Runs once for input ends (Ascending) and once for output ends (Descending). For each
        // matched Pdo2, either one binding names the whole PDO, with no entry index or sub-index,
        // or every entry must be bound by index and sub-index. Otherwise the first missing entry
        // is reported.
        foreach (SortOrder DirFlag in new SortOrder[] { SortOrder.Ascending, SortOrder.Descending })
        {
          List<PdoBinding> Lrws = pdoList.Where(L => !L.IsPlaceholder()).Select(L => DirFlag == SortOrder.Ascending ? L.Input() : L.Output()).ToList();
          List<Pdo2> eSlave = Lrws.Select(binding => binding.MatchedPdo()).Where(pdo => pdo != null).Distinct().ToList();
          foreach (Pdo2 es in eSlave)
          {
            List<PdoBinding> enSlave = Lrws.Where(binding => object.ReferenceEquals(binding.MatchedPdo(), es)).ToList();
            if (!enSlave.Any(binding => binding.Info().PdoIndex == es.H() && !binding.Info().PdoEntryIndex.HasValue && !binding.Info().PdoEntrySubIndex.HasValue))
            {
              foreach (PdoEntry2 n in ((EcPdoBase)es).A())
              {
                if (!enSlave.Any(binding => binding.Info().PdoIndex == es.H() && binding.Info().PdoEntryIndex == n.d() && binding.Info().PdoEntrySubIndex == n.E()))
                {
                  msg = PdoMapper.FormatMessage(SyvoLioDeviceSlaveToSlave.EInCycleCode.EPdoIncomplete, new object[]
                  {
                    enSlave.Count > 0 ? enSlave[0].SlaveAddress() : 0u,
                    es.i(),
                    n.b()
                  });
                  return false;
                }
              }
            }
          }
        }
        // Again per direction: collects each SlotRange in syncUnit.Records whose d() or E() has
        // this direction and whose A() is the pair end's BoundPdo. Every Pdo2 in such a range must
        // be matched by some pair on that side.
        foreach (SortOrder DirFlag2 in new SortOrder[] { SortOrder.Ascending, SortOrder.Descending })
        {
          List<SlotRange> LrwRegInUse = new List<SlotRange>();
          foreach (PdoPair lrw in pdoList)
          {
            if (!lrw.IsPlaceholder())
            {
              PdoBinding lrwTemp = DirFlag2 == SortOrder.Ascending ? lrw.Input() : lrw.Output();
              foreach (CategoryEntry entry in syncUnit.Records)
              {
                // The reference test adds each SlotRange at most once, even when several records
                // or pairs point to it. The list grows across pairs, so earlier ranges are checked
                // again after each pair.
                if (entry.d().C() == DirFlag2 && object.ReferenceEquals(entry.d().A(), lrwTemp.BoundPdo()) && LrwRegInUse.All(f => !object.ReferenceEquals(f, entry.d())))
                {
                  LrwRegInUse.Add(entry.d());
                }
                if (entry.E() != null && entry.E().C() == DirFlag2 && object.ReferenceEquals(entry.E().A(), lrwTemp.BoundPdo()) && LrwRegInUse.All(f => !object.ReferenceEquals(f, entry.E())))
                {
                  LrwRegInUse.Add(entry.E());
                }
              }
              foreach (SlotRange reg2 in LrwRegInUse)
              {
                // Unlike the sources, this list includes placeholder pairs, so a placeholder's PDO
                // counts as present.
                List<Pdo2> pdos = DirFlag2 == SortOrder.Ascending ? pdoList.Select(p => p.Input().MatchedPdo()).ToList() : pdoList.Select(p => p.Output().MatchedPdo()).ToList();
                foreach (Pdo2 variable in reg2.a())
                {
                  if (!pdos.Any(p => object.ReferenceEquals(p, variable)))
                  {
                    msg = PdoMapper.FormatMessage(SyvoLioDeviceSlaveToSlave.EInCycleCode.ESyncUnitIncomplete, new object[]
                    {
                      reg2.B().b().a(),
                      variable.i()
                    });
                    return false;
                  }
                }
              }
            }
          }
        }
        return true;
      }

      /// <summary>
      /// Pairs come from two sources. Copy links on each slave with E() set become real pairs.
      /// Links in network.D() with E() set become placeholders. The result is ordered by the output
      /// end's EntryIndex().
      /// </summary>
      internal static List<PdoPair> CollectPdoPairs(LayoutContext network)
      {
        List<PdoPair> list = new List<PdoPair>();
        foreach (LayoutItem slave in network.b())
        {
          foreach (CopyLinkEntry terminal in slave.b().l())
          {
            if (terminal.E())
            {
              // Both ends use terminal.D() as the offset. The input slave is terminal.A(), and the
              // output slave is the one whose b().a() equals terminal.a().
              PdoBinding pdoInfoInput = new PdoBinding();
              pdoInfoInput.SetSlave(terminal.A());
              pdoInfoInput.SetInfo(terminal.C());
              pdoInfoInput.SetOffset(terminal.D());
              PdoBinding pdoInfoOutput = new PdoBinding();
              pdoInfoOutput.SetSlave(network.b().FirstOrDefault(Item => Item.b().a() == terminal.a()));
              pdoInfoOutput.SetInfo(terminal.c());
              pdoInfoOutput.SetOffset(terminal.D());
              // A link is left out when either info is null or no slave matches terminal.a().
              if (pdoInfoInput.Info() != null && pdoInfoOutput.Info() != null && pdoInfoOutput.Slave() != null)
              {
                PdoPair item = new PdoPair();
                item.SetInput(pdoInfoInput);
                item.SetOutput(pdoInfoOutput);
                list.Add(item);
              }
            }
          }
        }
        foreach (CopyLinkEntry terminal in network.D())
        {
          if (terminal.E())
          {
            PdoBinding binding = new PdoBinding();
            binding.SetSlave(network.b().FirstOrDefault(Item => Item.b().a() == terminal.a()));
            binding.SetInfo(terminal.c());
            binding.SetOffset(terminal.D());
            // A placeholder starts with one binding at both ends. The first placeholder keeps it;
            // every later one takes the first placeholder's input, so all placeholders share one
            // input binding and keep their own outputs.
            PdoPair placeholder = new PdoPair();
            placeholder.SetInput(binding);
            placeholder.SetOutput(binding);
            placeholder.SetPlaceholder(true);
            PdoPair first = list.FirstOrDefault(T => T.IsPlaceholder());
            if (first != null)
            {
              placeholder.SetInput(first.Input());
            }
            if (binding.Info() != null && binding.Slave() != null)
            {
              list.Add(placeholder);
            }
          }
        }
        // OrderBy is stable, so pairs with equal EntryIndex keep their collection order, with
        // slave pairs ahead of placeholders.
        return list.OrderBy(T => T.Output().EntryIndex()).ToList();
      }

      public static bool IsMapped(LayoutContext network, VersionInfo variable)
      {
        return PdoMapper.FindMatchingPdo(network, variable) != null;
      }

      /// <summary>
      /// Matching is by position: the variable's index in network.c().h() is compared with each
      /// link's C().PdoIndex, and the first link in network.D() with that index is returned.
      /// Reordering h() changes which link matches.
      /// </summary>
      public static CopyLinkEntry FindMatchingPdo(LayoutContext network, VersionInfo variable)
      {
        int variableIndex = network.c().h().IndexOf(variable);
        foreach (CopyLinkEntry entry in network.D())
        {
          if (entry.C() != null && entry.C().PdoIndex == variableIndex)
          {
            return entry;
          }
        }
        return null;
      }

      /// <summary>
      /// The two names tested here are the same strings AddPairSyncUnit gives its unit through
      /// a(string).
      /// </summary>
      public static bool HasReservedName(MasterSyncUnit2 ost)
      {
        bool result;
        if (ost.c().Equals(StringTable.GetString1398()))
        {
          result = true;
        }
        else if (ost.c().Equals(StringTable.GetString1399()))
        {
          result = true;
        }
        else
        {
          result = false;
        }
        return result;
      }

      /// <summary>
      /// Puts all copy pairs into one new unit numbered one above the highest A() in 10..999, or 10
      /// when there is none; units 10 and 12 give 13. When there are no pairs, the method returns
      /// without adding anything.
      /// </summary>
      private static void AddPairSyncUnit(LayoutContext network, List<MasterSyncUnit2> ConnAcsList, List<SyncUnitPair2> SlavePdosList, List<MasterSyncUnit2> rebuildConnAcsList)
      {
        List<PdoPair> pOutListComparison = PdoMapper.CollectPdoPairs(network);
        if (pOutListComparison.Count == 0) return;

        List<MasterSyncUnit2> fType3 = ConnAcsList.Where(G => G.A() >= 10 && G.A() < 1000).ToList();
        int pChId = fType3.Count > 0 ? fType3.Max(G => G.A()) + 1 : 10;
        MasterSyncUnit2 pYMain = new MasterSyncUnit2();
        pYMain.A((ushort)pChId);
        pYMain.A(StringTable.GetString22());
        pYMain.a(StringTable.GetString1398());
        MasterSyncUnit2 fType2 = pYMain;
        // A single placeholder pair is enough to switch the unit's a() to the second name.
        if (pOutListComparison.Any(TieLrw => TieLrw.IsPlaceholder()))
        {
          fType2.a(StringTable.GetString1399());
        }
        foreach (PdoPair p2p in pOutListComparison)
        {
          // For each end, an existing pair with the same slave address and entry position moves to
          // the new unit only if its A() is below 10; one already in a unit at 10 or more keeps
          // it. A missing pair is created in the new unit.
          SyncUnitPair2 pInFirstOrDefault = SlavePdosList.FirstOrDefault(PP => PP.a() == p2p.Input().SlaveAddress() && PP.B() == p2p.Input().EntryPosition());
          if (pInFirstOrDefault == null)
          {
            SyncUnitPair2 inputPair = new SyncUnitPair2();
            inputPair.A((uint)fType2.A());
            inputPair.a(p2p.Input().SlaveAddress());
            inputPair.A(p2p.Input().EntryPosition());
            SlavePdosList.Add(inputPair);
          }
          else if (pInFirstOrDefault.A() < 10u)
          {
            pInFirstOrDefault.A((uint)fType2.A());
          }
          SyncUnitPair2 firstOrDefault2 = SlavePdosList.FirstOrDefault(PP => PP.a() == p2p.Output().SlaveAddress() && PP.B() == p2p.Output().EntryPosition());
          if (firstOrDefault2 == null)
          {
            SyncUnitPair2 outputPair = new SyncUnitPair2();
            outputPair.A((uint)fType2.A());
            outputPair.a(p2p.Output().SlaveAddress());
            outputPair.A(p2p.Output().EntryPosition());
            SlavePdosList.Add(outputPair);
          }
          else if (firstOrDefault2.A() < 10u)
          {
            firstOrDefault2.A((uint)fType2.A());
          }
        }
        if (!ConnAcsList.Contains(fType2))
        {
          ConnAcsList.Add(fType2);
        }
        rebuildConnAcsList.Add(fType2);
      }

      public static void AssignPdoEntries(LayoutContext network, List<SlaveIdentity> group, List<MasterSyncUnit2> ConnAcsList, List<SyncUnitPair2> SlavePdosList, List<MasterSyncUnit2> rebuildConnAcsList, Dictionary<ushort, DcConfig> connAcsdic)
      {
        // Slaves are grouped by daz().D(). Each group's Anchor comes from its first slave only,
        // and the other slaves contribute just their EntryRefs to Links. Only groups whose anchor
        // has F() > 0 and a() not zero are kept.
        List<FrameGroup> frames = network.b()
          .GroupBy(slave => new NumericKey<uint>(slave.daz().D()))
          .Select(grouping => new GroupWithFirst<IGrouping<NumericKey<uint>, LayoutItem>, LayoutItem>(grouping, grouping.FirstOrDefault()))
          .Where(pair => pair.akm() != null)
          .Select(pair =>
          {
            FrameGroup frame = new FrameGroup();
            frame.Anchor = pair.akm().b().D();
            frame.Key = pair.A().Key.akj();
            frame.Links = pair.A().SelectMany(slave => slave.daz().ab()).ToList();
            return frame;
          })
          .ToList()
          .Where(frame => frame.Anchor.F() > 0 && frame.Anchor.a() != 0u)
          .ToList();
        foreach (FrameGroup frame in frames)
        {
          MasterSyncUnit2 entry = new MasterSyncUnit2();
          entry.A(frame.Anchor.F());
          entry.A(frame.Anchor.f().ToString());
          entry.a(string.IsNullOrEmpty(frame.Anchor.G()) ? StringTable.GetString106() : frame.Anchor.G());
          // When B() is set, b() chooses between two separate values, with missing ones becoming
          // 0, and a single C() used for both.
          if (frame.Anchor.B())
          {
            entry.A(true);
            if (frame.Anchor.b())
            {
              uint? offset = frame.Anchor.c();
              entry.A(offset.HasValue ? offset.Value : 0u);
              offset = frame.Anchor.D();
              entry.a(offset.HasValue ? offset.Value : 0u);
            }
            else
            {
              entry.A(frame.Anchor.C());
              entry.a(frame.Anchor.C());
            }
          }
          // Only the first anchor with a non-null e() is stored for each A(); BuildMappings copies
          // from it later.
          if (frame.Anchor.e() != null && !connAcsdic.ContainsKey(entry.A()))
          {
            connAcsdic.Add(entry.A(), frame.Anchor);
          }
          // For an anchor with d() set, a non-default name, no B() and no e(), the new entry is
          // replaced by the first unit in ConnAcsList with the same a(), when one exists.
          if (frame.Anchor.d() && !entry.a().Equals(StringTable.GetString22()) && !frame.Anchor.B() && frame.Anchor.e() == null)
          {
            entry = ConnAcsList.FirstOrDefault(conn => conn.a().Equals(entry.a())) ?? entry;
          }
          // The Contains check stops a reused unit from being added to either list a second time.
          if (!ConnAcsList.Contains(entry))
          {
            ConnAcsList.Add(entry);
            rebuildConnAcsList.Add(entry);
          }
        }
      }

      /// <summary>
      /// Every failure text in ValidateCycle goes through FormatCodeMessage with its code and
      /// arguments.
      /// </summary>
      private static string FormatMessage(SyvoLioDeviceSlaveToSlave.EInCycleCode EInCycleCode, params object[] args)
      {
        return SyvoLioDeviceSlaveToSlave.FormatCodeMessage(EInCycleCode, args);
      }

    /// <summary>
    /// Holds a CyclicFrameSource and a SlaveInfo; it only stores them.
    /// </summary>
    public class SyncLink
    {
      private CyclicFrameSource manager;
      private App.Configuration.SlaveInfo direction;
      public CyclicFrameSource Manager()
      {
        return this.manager;
      }
      public void SetManager(CyclicFrameSource value)
      {
        this.manager = value;
      }
      public App.Configuration.SlaveInfo Direction()
      {
        return this.direction;
      }
      public void SetDirection(App.Configuration.SlaveInfo value)
      {
        this.direction = value;
      }
      /// <summary>
      /// The frame command of the link, as the process data report names it.
      /// </summary>
      public App.Configuration.SlaveInfo GetSlave()
      {
        return this.direction;
      }
    }

    /// <summary>
    /// One end of a copy pair: the slave, the PdoInfo that names a PDO by PdoIndex (and optionally
    /// an entry by index and sub-index), and an offset. Derived values are recomputed on every call
    /// from the slave's current lists.
    /// </summary>
    public class PdoBinding
    {
      private LayoutItem slave;
      private SyvoLioDeviceSlaveToSlave.PdoInfo info;
      private uint offset;
      public LayoutItem Slave()
      {
        return this.slave;
      }
      public void SetSlave(LayoutItem value)
      {
        this.slave = value;
      }
      public SyvoLioDeviceSlaveToSlave.PdoInfo Info()
      {
        return this.info;
      }
      public void SetInfo(SyvoLioDeviceSlaveToSlave.PdoInfo value)
      {
        this.info = value;
      }
      public uint Offset()
      {
        return this.offset;
      }
      public void SetOffset(uint value)
      {
        this.offset = value;
      }
      public override string ToString()
      {
        return string.Format(StringTable.LookupString2011(), this.SlaveAddress(), this.EntryIndex(), this.Offset());
      }
      public uint SlaveAddress()
      {
        return this.Slave().b().a();
      }
      /// <summary>The slave of the binding (Slave()).</summary>
      public LayoutItem GetDevice()
      {
        return this.Slave();
      }
      /// <summary>The sync manager of the bound PDO; null when no PDO matches or it is unassigned.</summary>
      public uint? GetSyncManager()
      {
        Pdo2 pdo = this.MatchedPdo();
        return pdo != null ? pdo.SyncManagerIndex : null;
      }
      /// <summary>The sync manager of the bound PDO (GetSyncManager()).</summary>
      public uint? GetSyncManagerIndex()
      {
        return this.GetSyncManager();
      }
      /// <summary>The bit offset of the bound PDO or entry (EntryIndex()).</summary>
      public uint GetBitOffset()
      {
        return this.EntryIndex();
      }
      /// <summary>
      /// Returns the first Pdo2 of the slave whose H() equals Info().PdoIndex, or null.
      /// </summary>
      public Pdo2 MatchedPdo()
      {
        return this.Slave().Slave.SlaveSettings().Pdos.FirstOrDefault(P => P.H() == this.Info().PdoIndex);
      }
      /// <summary>
      /// Returns 0 both when no PDO matches and when its D() is null, so BoundPdo then uses the
      /// slave's first entry.
      /// </summary>
      public int EntryPosition()
      {
        if (this.MatchedPdo() == null)
        {
          return 0;
        }
        uint? aPP = this.MatchedPdo().D();
        if (!aPP.HasValue)
        {
          return 0;
        }
        return (int)aPP.Value;
      }
      public EntryRef BoundPdo()
      {
        return this.Slave().daz().ab()[this.EntryPosition()];
      }
      /// <summary>
      /// Starts from the PDO's StartBit. If the info names an entry and that entry is found, its
      /// BitOffset replaces StartBit, plus AliasOffset when one is given. For example, StartBit 32,
      /// BitOffset 40 and AliasOffset 8 give 48; if the entry is not found, the result stays 32.
      /// </summary>
      public uint EntryIndex()
      {
        if (this.MatchedPdo() == null)
        {
          return 0u;
        }
        uint addValue = this.MatchedPdo().StartBit;
        if (this.Info().PdoEntryIndex.HasValue)
        {
          PdoEntry2 m_PdoAttr = ((EcPdoBase)this.MatchedPdo()).A().FirstOrDefault(
            EnS => EnS.d() == this.Info().PdoEntryIndex.Value && EnS.E() == this.Info().PdoEntrySubIndex);
          if (m_PdoAttr != null)
          {
            addValue = m_PdoAttr.BitOffset;
            if (this.Info().AliasOffset.HasValue)
            {
              addValue = m_PdoAttr.BitOffset + this.Info().AliasOffset.Value;
            }
          }
        }
        return addValue;
      }
    }

    /// <summary>
    /// The input and output bindings of one copy. In a placeholder both ends start as the same
    /// binding object, and ValidateCycle never uses placeholders as check sources.
    /// </summary>
    public class PdoPair
    {
      private PdoBinding input;
      private PdoBinding output;
      private bool placeholder;
      public PdoBinding Input()
      {
        return this.input;
      }
      public void SetInput(PdoBinding value)
      {
        this.input = value;
      }
      public PdoBinding Output()
      {
        return this.output;
      }
      public void SetOutput(PdoBinding value)
      {
        this.output = value;
      }
      public bool IsPlaceholder()
      {
        return this.placeholder;
      }
      public void SetPlaceholder(bool value)
      {
        this.placeholder = value;
      }
      public override string ToString()
      {
        return string.Format(StringTable.GetString1702(), this.Input(), this.Output());
      }
    }
  }
}

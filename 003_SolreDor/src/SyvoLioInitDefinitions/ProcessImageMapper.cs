/*
 * Computes the cyclic process-image layout: every slave's input and output PDO ranges get bit
 * offsets, are packed into frames inside sections, and the status, address, flag, slave-count and
 * external areas are reserved. IsReady drives the whole run: it resets state, prepares each slave,
 * builds a group's entries, places linked groups and then the remaining ones, adds header and
 * trailer commands, patches command offsets, checks for overlaps and calls the later passes.
 * FrameBudget tracks how full the current frame is, DirectionCursors holds the input and output
 * offsets, and AddressCounter holds the logical address. Commands created before their target area
 * is reserved get their final offset from ApplyCommandOffsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using Configuration;
using EniExport;
using Slaves;


namespace SyvoLioInitDefinitions {
  /// <summary>
  /// Keeps all layout state in fields, so every run must begin in IsReady, which resets them all
  /// before anything is placed.
  /// </summary>
  internal class ProcessImageMapper : LayoutPassBase {
    public const uint InitialOffset = 0u;
    /// <summary>
    /// How many slaves of the current group still take groupIndex; AssignGroupIndex counts it down.
    /// </summary>
    private uint groupSlavesLeft;
    private uint groupIndex;
    private CyclicFrameSource currentFrame;
    private Bucket currentBucket;
    private SectionLayout currentSection;
    private bool useSegmentedFrames;
    /// <summary>
    /// Key of the slave whose record last went into a bucket; PlaceGroup compares it to decide
    /// whether a bucket's B() value has to grow.
    /// </summary>
    private uint lastSlaveKey;
    private uint diagnosticSlaveCount;
    /// <summary>
    /// The fields from here to externalOffset hold cursor offsets returned by the Reserve* methods;
    /// ApplyCommandOffsets turns them into command offsets once every area has been reserved.
    /// </summary>
    private uint diagnosticOffset;
    private uint primaryAddressOffset;
    private uint secondaryAddressOffset;
    private uint flagOffset;
    private uint headerOffset;
    private uint slaveCountOffset;
    private uint externalOffset;
    /// <summary>
    /// Image size in bytes: the final input-cursor offset divided by eight, then possibly aligned
    /// up or grown in IsReady.
    /// </summary>
    private uint imageSize;

    /// <summary>
    /// Width used by every address command and address area: 8 when Character().c().B().C() holds,
    /// otherwise 4.
    /// </summary>
    private uint AddressSize
    {
      get
      {
        if (!this.Character().c().Width.IsWide)
        {
          return 4u;
        }
        return 8u;
      }
    }

    /// <summary>
    /// The three helpers are created once and reused, so their Reset calls in IsReady matter.
    /// </summary>
    private readonly FrameBudget frameBudget = new FrameBudget();
    private readonly DirectionCursors cursors = new DirectionCursors();
    private readonly AddressCounter addressCounter = new AddressCounter();
    /// <summary>
    /// Buckets created for the current frame but not yet turned into commands; FlushPendingBuckets
    /// empties it into whichever frame is current at that moment.
    /// </summary>
    private readonly List<Bucket> pendingBuckets = new List<Bucket>();
    public ProcessImageMapper(LayoutContext k)
      : base(k)
    {
      
    }

    /// <summary>The pass's context, in the method form this rendering calls.</summary>
    private new LayoutContext Character()
    {
      return base.Character;
    }

    /// <summary>
    /// Runs the full layout and returns false only when the group list from f() is null. Because it
    /// rebuilds everything from the reset fields, calling it again lays the image out anew instead
    /// of adding to the previous result.
    /// </summary>
    public override bool IsReady()
    {
      this.Character().C().Statistics.Reset();
      this.groupSlavesLeft = 0;
      this.groupIndex = 0;
      this.frameBudget.Reset();
      this.cursors.InputCursor.Reset();
      this.cursors.OutputCursor.Reset();
      this.addressCounter.Reset();
      this.currentFrame = null;
      this.currentBucket = null;
      this.pendingBuckets.Clear();
      this.currentSection = null;
      this.useSegmentedFrames = false;
      this.lastSlaveKey = 0;
      this.diagnosticSlaveCount = 0;
      this.diagnosticOffset = 0;
      this.imageSize = 0;
      this.primaryAddressOffset = 0;
      this.secondaryAddressOffset = 0;
      this.flagOffset = 0;
      this.headerOffset = 0;
      this.slaveCountOffset = 0;
      this.externalOffset = 0;
      // num numbers the distributed-clock slaves in order (0, 1, 2, ...); num2 hands out
      // configured addresses 0, -1, -2, ... to visible slaves only, so invisible slaves leave no
      // gap.
      uint num = 0;
      int num2 = 0;
      // Counted before the loop because AddStatusCommand and ReserveStatusArea size the status
      // area from this value, and it is also stored at the end.
      uint num3 = this.CountDiagnosticSlaves();
      foreach (LayoutItem a in this.Character().b())
      {
        InitCommandBuilder u = a.Slave;
        this.AssignGroupIndex(u);
        if (!u.GetSlaveConfiguration().daz().IsInvisible())
        {
          u.ConfiguredAddress(num2--);
        }
        u.RefreshComponents();
        // A DC slave gets the next sequence number only when b().e() is 0 and b().F() holds; if
        // F() fails it gets null plus a warning naming the slave, and if e() is non-zero it gets
        // null without a warning.
        if (u.GetSlaveConfiguration().daz().HasDistributedClock())
        {
          if (u.GetSlaveConfiguration().b().e() == 0u)
          {
            if (u.GetSlaveConfiguration().b().SupportsStateChange)
            {
              u.GetSlaveConfiguration().daz().GetDistributedClock().a().a(new uint?(num++));
            }
            else
            {
              u.GetSlaveConfiguration().daz().GetDistributedClock().a().a(null);
              this.Character().daq().Notify(SolreDor.SolreDorCode.EWrnMboxStateChangeIsNotSupported, new object[]
              {
                a.b().a()
              });
            }
          }
          else
          {
            u.GetSlaveConfiguration().daz().GetDistributedClock().a().a(null);
          }
        }
        // Each prepared builder is added to the list that later gets Generate, PDO-entry
        // collection and the slave count.
        this.Character().C().Slaves.Add(u);
      }
      DcSlaveSync.ConfigureDcMaster(this.Character());
      this.diagnosticSlaveCount = num3;
      // Segmented frames are used when either option flag a or B is set; this one choice switches
      // block alignment in the cursors, the extra frame alignment in StartFrame, the 10-byte shift
      // in ComputeAlignedSize and the header/trailer split.
      this.useSegmentedFrames = this.Character().c().IsSet(SolreDor.SyvoLioDevice.SettingsProcessImageLayout.EWithProtocolHeaders | SolreDor.SyvoLioDevice.SettingsProcessImageLayout.EWithVlanTag);
      this.cursors.SetSharedMode(this.useSegmentedFrames);
      // Must run before the mappings and BuildGroupEntries, which look up mailbox entries by index
      // and need every referenced index to exist.
      this.EnsureSyncManagerEntries();

      EniExport.PdoMapper.BuildMappings(this.Character());

      // Groups whose anchor has B() are placed first, at fixed offsets, by PlaceLinkedGroups; all
      // others go to PlaceRemainingGroups afterwards.
      List<FrameGroup> list = this.Character().C().Groups.Cast<FrameGroup>().Where((FrameGroup k) => k.Anchor.B()).ToList<FrameGroup>();
      List<FrameGroup> source = this.Character().C().Groups.Cast<FrameGroup>().Where((FrameGroup k) => !k.Anchor.B()).ToList<FrameGroup>();
      this.CheckLrwGroups(list);

      foreach (FrameGroup a2 in this.Character().C().Groups)
      {
        this.BuildGroupEntries(a2);
      }
      bool result;
      if (this.Character().C().Groups == null)
      {
        result = false;
      }
      else
      {
        // Placement starts at offset 0 in the first section; both cursors and their recorded
        // maxima begin there.
        this.cursors.InputCursor.SetOffset(0u);
        this.StartSection(this.cursors.InputCursor, 0u);
        this.cursors.SetAllOffsets(this.cursors.InputCursor.GetOffset());
        this.cursors.SetAllMaxOffsets(this.cursors.InputCursor.GetOffset());
        this.AddHeaderCommands();

        this.PlaceLinkedGroups(list);
        this.PlaceRemainingGroups(source);
        // The trailer always goes into the last frame of the first section, wherever the group
        // placement left off.
        this.currentSection = this.Character().C().d()[0];
        this.currentFrame = this.currentSection.B().Cast<CyclicFrameSource>().LastOrDefault<CyclicFrameSource>();
        // The trailer starts after whichever direction reached further, so the trailer areas never
        // overlap data in either direction.
        this.cursors.SetAllOffsets(SegmentCursor.GetLargerOffset(this.cursors.InputCursor, this.cursors.OutputCursor));
        this.AddTrailerCommands();
        // External references start at the output cursor, which the previous step set to the same
        // value as the input cursor; a non-zero byte count adds a command and reserves its area.
        uint num4 = this.PlaceExternalRefs(this.cursors.OutputCursor.GetOffset());
        if (num4 > 0u)
        {
          this.AddExternalCommand(num4);
          this.ReserveExternalArea(num4);
        }
        // Cursors count bits, so an input offset of 800 gives an image size of 100 bytes.
        this.imageSize = this.cursors.InputCursor.GetOffset() / 8u;
        if (this.Character().c().AlignImageSize || this.useSegmentedFrames)
        {
          this.imageSize = AlignmentHelper.AlignUpChecked(this.imageSize, 1536u);
        }
        // All reservations are done at this point, so the offsets stored in the fields are final
        // and can be written into the commands.
        this.cursors.SyncOutputToInput();
        this.ApplyCommandOffsets();
        this.CheckOverlaps();
        PatchWriter.PackSignals(this.Character());
        Paginator.Paginate(this.Character(), this.Character().c().HasFlag(DeviceConfigData.OptionFlag.SplitOversized));
        PdoLinker.AccumulateSizes(this.Character());
        RelocationPass.Distribute(this.Character());

        foreach (InitCommandBuilder u2 in this.Character().C().Slaves)
        {
          u2.Generate();
        }
        // After the bit-field repair, and only for the non-segmented layout with c().c() false,
        // the image grows by the lowest start offset found in any slave's two offset-pair lists,
        // in bytes.
        if (PatchWriter.RepairBitFields(this.Character(), this.currentSection) && !this.Character().c().AlignImageSize && !this.useSegmentedFrames)
        {
          List<uint> list2 = new List<uint>();
          foreach (LayoutItem a3 in this.Character().b())
          {
            if (a3.Slave.SlaveSettings().InputSlots.Count > 0)
            {
              list2.AddRange(from OffsetPair k
                             in a3.Slave.SlaveSettings().InputSlots
                             select k.StartOffset);
            }
            if (a3.Slave.SlaveSettings().OutputSlots.Count > 0)
            {
              list2.AddRange(from OffsetPair k
                             in a3.Slave.SlaveSettings().OutputSlots
                             select k.StartOffset);
            }
          }
          // With no offset pairs at all the minimum is 0 and the image size stays as it is.
          uint num5 = (list2.Count > 0) ? list2.Min((uint k) => k) : 0u;
          if (num5 > 0u)
          {
            this.imageSize += num5 / 8u;
          }
        }
        PdoEntryCounter.UpdateEntryCounts(this.Character());
        App.Layout.PdoMapper.ResolvePdoOffsets(this.Character());
        App.Layout.PdoMapper.RemoveDuplicateEntries(this.Character());
        App.Layout.PdoMapper.MergeContiguousEntries(this.Character());
        PatchWriter.ApplyPdoOffsets(this.Character());
        PdoLinker.LinkPdoEntries(this.Character());
        // Stores the diagnostic-slave count and the count of DC slaves whose clock wrapper reports
        // C().C().
        this.Character().C().Statistics.SetAttributeSlaveCount(num3);
        uint num6 = this.CountDcSlaves();
        this.Character().C().Statistics.SetMailboxStateSlaveCount(num6);
        result = true;
      }
      return result;
    }

    /// <summary>
    /// Lists the layout entries for one direction: every PDO of each category range whose C()
    /// equals k, then, for Descending only, the external references, then the init-command PDO
    /// entries whose A().d() matches the direction (true for Descending, false otherwise).
    /// </summary>
    public override List<LayoutPassBase.LayoutEntry> GetEntries(SortOrder k)
    {
      List<LayoutPassBase.LayoutEntry> list = new List<LayoutPassBase.LayoutEntry>();
      foreach (CategoryEntry w in this.Character().C().dck())
      {
        if (w.d() != null && w.d().C() == k)
        {
          foreach (Pdo2 pdo in w.d().a())
          {
            LayoutPassBase.BuildEntries(w.A(), pdo, list);
          }
        }
        if (w.E() != null && w.E().C() == k)
        {
          foreach (Pdo2 pdo2 in w.E().a())
          {
            LayoutPassBase.BuildEntries(w.A(), pdo2, list);
          }
        }
      }
      if (k == SortOrder.Descending)
      {
        foreach (ExternalRef x in this.Character().C().ExternalRefs)
        {
          LayoutPassBase.LayoutEntry item = new LayoutPassBase.LayoutEntry();
          item.Text = x.Info.ProductName;
          item.Label = x.Info.Channel;
          item.Amount = x.Info.BuildNumber;
          item.Weight = x.Offset;
          list.Add(item);
        }
      }
      foreach (InitCommandBuilder u in this.Character().C().Slaves)
      {
        foreach (SlotCandidate x2 in u.PdoEntries())
        {
          bool flag = k == SortOrder.Descending;
          if ((flag && x2.A().d()) || (!flag && !x2.A().d()))
          {
            LayoutPassBase.LayoutEntry item2 = new LayoutPassBase.LayoutEntry();
            item2.Text = x2.a();
            item2.Label = x2.A().b();
            item2.Amount = x2.A().c();
            item2.Weight = x2.B();
            list.Add(item2);
          }
        }
      }
      return list;
    }

    /// <summary>
    /// Both this and GetBonus report the same image size in bytes as computed by IsReady.
    /// </summary>
    public override uint GetBaseValue()
    {
      return this.imageSize;
    }

    public override uint GetBonus()
    {
      return this.imageSize;
    }
    
    /// <summary>
    /// With segmented frames the address and status commands and areas go here only when DC
    /// commands are wanted first or the compatibility mode is ETwinCat2 or ETwinCat3; otherwise
    /// AddTrailerCommands adds them. Without segmented frames only the commands are added here and
    /// their areas are reserved in the trailer, which is why ApplyCommandOffsets patches the
    /// offsets afterwards.
    /// </summary>
    private void AddHeaderCommands()
    {
      if (this.useSegmentedFrames)
      {
        if (SolreDor.SolreDorDefaults.AddDcCommandsBeforeProcessDataCommands || SolreDor.SolreDorDefaults.CompatibilityMode == SolreDor.SolreDorDefaults.ECompatibilityMode.ETwinCat2 || SolreDor.SolreDorDefaults.CompatibilityMode == SolreDor.SolreDorDefaults.ECompatibilityMode.ETwinCat3)
        {
          this.AddAddressCommands();
          this.ReserveAddressArea();
          this.AddStatusCommand();
          this.ReserveStatusArea();
          return;
        }
      }
      else
      {
        // Option D moves the slave-count command from the header to the trailer.
        if (!this.Character().c().HasFlag(DeviceConfigData.OptionFlag.SlaveCountInInputs))
        {
          this.AddSlaveCountCommand();
        }
        this.AddAddressCommands();
        this.AddFlagCommand();
        this.AddStatusCommand();
      }
    }


    /// <summary>
    /// Mirrors AddHeaderCommands: in segmented mode it adds the address and status parts that the
    /// header skipped, then always the flag and slave-count commands with their areas right behind
    /// each. Without segmented frames it reserves the four areas whose commands the header already
    /// emitted.
    /// </summary>
    private void AddTrailerCommands()
    {
      if (this.useSegmentedFrames)
      {
        if (!SolreDor.SolreDorDefaults.AddDcCommandsBeforeProcessDataCommands && SolreDor.SolreDorDefaults.CompatibilityMode != SolreDor.SolreDorDefaults.ECompatibilityMode.ETwinCat2 && SolreDor.SolreDorDefaults.CompatibilityMode != SolreDor.SolreDorDefaults.ECompatibilityMode.ETwinCat3)
        {
          this.AddAddressCommands();
          this.ReserveAddressArea();
          this.AddStatusCommand();
          this.ReserveStatusArea();
        }
        this.AddFlagCommand();
        this.ReserveFlagArea();
        this.AddSlaveCountCommand();
        this.ReserveSlaveCountArea();
        return;
      }
      if (this.Character().c().HasFlag(DeviceConfigData.OptionFlag.SlaveCountInInputs))
      {
        this.AddSlaveCountCommand();
      }
      this.ReserveSlaveCountArea();
      this.ReserveFlagArea();
      this.ReserveAddressArea();
      this.ReserveStatusArea();
    }

    /// <summary>
    /// Adds the flag command only when C().C() exists and c().B().b() holds, the same condition
    /// under which ReserveFlagArea reserves its 4 bytes.
    /// </summary>
    private void AddFlagCommand()
    {
      if (this.Character().C().StatusInfo == null || !this.Character().c().Width.HasWorkingCounter)
      {
        return;
      }
      // Each Add* method checks the budget with the command's data size in bits and, when it would
      // not fit, opens a new frame before adding.
      if (this.frameBudget.WouldExceedBudget(32u, true))
      {
        this.StartFrame(this.cursors.InputCursor);
      }
      if (this.Character().C().StatusInfo != null && this.Character().c().Width.HasWorkingCounter)
      {
        this.currentFrame.AddDefensive();
      }
      // AddEntry(4) charges 80 + 32 + 16 = 128 bits to the frame budget.
      this.frameBudget.AddEntry(4u);
    }

    private void AddSlaveCountCommand()
    {
      if (this.frameBudget.WouldExceedBudget(16u, true))
      {
        this.StartFrame(this.cursors.InputCursor);
      }
      // Only visible slaves are counted, matching the ones that received a configured address in
      // IsReady.
      int num = this.Character().C().Slaves.Count((InitCommandBuilder k) => !k.GetSlaveConfiguration().daz().IsInvisible());
      this.currentFrame.AddCounted(num);
      this.frameBudget.AddEntry(2u);
    }

    /// <summary>
    /// The status area holds one bit per diagnostic slave, rounded to a 16-bit or 8-bit boundary
    /// depending on c().d() and then turned into bytes; with no diagnostic slaves nothing is added.
    /// </summary>
    private void AddStatusCommand()
    {
      if (this.diagnosticSlaveCount <= 0u)
      {
        return;
      }
      uint num = ((this.Character().c().UseWordAlignment ? AlignmentHelper.AlignTo16(this.diagnosticSlaveCount) : AlignmentHelper.AlignTo8(this.diagnosticSlaveCount)) / 8u);
      if (this.frameBudget.WouldExceedBudget(num * 8u, true))
      {
        this.StartFrame(this.cursors.InputCursor);
      }
      this.currentFrame.AddTimed(num);
      this.frameBudget.AddEntry(num);
    }

    /// <summary>
    /// The budget check sums the optional 4-byte header command, the primary address and, in
    /// BitnessMode.B, a second address; the commands are then added in that order.
    /// </summary>
    private void AddAddressCommands()
    {
      if (this.Character().C().StatusInfo == null)
      {
        return;
      }
      uint num = this.AddressSize;
      if (!this.Character().c().SkipSlaveStatus)
      {
        num += 4u;
      }
      if (this.Character().c().Width.Mode == Bitness.BitnessMode.Double)
      {
        num += this.AddressSize;
      }
      if (this.frameBudget.WouldExceedBudget(num * 8u, true))
      {
        this.StartFrame(this.cursors.InputCursor);
      }
      if (!this.Character().c().SkipSlaveStatus)
      {
        this.currentFrame.AddStandard();
        this.frameBudget.AddEntry(4u);
      }
      this.currentFrame.AddRanged((ushort)this.Character().C().StatusInfo.Address, this.AddressSize);
      this.frameBudget.AddEntry(this.AddressSize);
      if (this.Character().c().Width.Mode == Bitness.BitnessMode.Double)
      {
        this.currentFrame.AddSpecial((ushort)this.Character().C().StatusInfo.Address, this.AddressSize);
        this.frameBudget.AddEntry(this.AddressSize);
      }
      // BitnessMode.b adds a special command and a quick command, each charged AddressSize bytes;
      // the quick command uses c().A() of the C() object, or 0 when that is null.
      if (this.Character().c().Width.Mode == Bitness.BitnessMode.Split)
      {
        this.currentFrame.AddSpecial((ushort)this.Character().C().StatusInfo.Address, this.AddressSize);
        this.frameBudget.AddEntry(this.AddressSize);
        this.currentFrame.AddQuick((ushort)((this.Character().C().ControlInfo != null) ? this.Character().C().ControlInfo.Address : 0));
        this.frameBudget.AddEntry(this.AddressSize);
      }
    }

    /// <summary>
    /// k is the external area size in bytes, as returned by PlaceExternalRefs.
    /// </summary>
    private void AddExternalCommand(uint k)
    {
      if (this.frameBudget.WouldExceedBudget(k * 8u, true))
      {
        this.StartFrame(this.cursors.InputCursor);
      }
      this.currentFrame.AddPassive(k);
      this.frameBudget.AddEntry(k);
    }
    
    /// <summary>
    /// Converts a bit offset into the byte offset stored in commands, less 10 with segmented
    /// frames: an offset of 160, already a multiple of eight, gives 20, or 10 with segmented
    /// frames.
    /// </summary>
    public uint ComputeAlignedSize(uint k)
    {
      return AlignmentHelper.TruncateTo8(k) / 8u - (uint)(this.useSegmentedFrames ? 10 : 0);
    }
    /// <summary>
    /// Must compute the same byte count as AddStatusCommand, so that the command length and the
    /// reserved area agree.
    /// </summary>
    private void ReserveStatusArea()
    {
      if (this.diagnosticSlaveCount <= 0u)
      {
        return;
      }
      uint num = ((this.Character().c().UseWordAlignment ? AlignmentHelper.AlignTo16(this.diagnosticSlaveCount) : AlignmentHelper.AlignTo8(this.diagnosticSlaveCount)) / 8u);
      this.diagnosticOffset = this.cursors.InputCursor.Reserve(num);
      // Every Reserve* method moves the output cursor to the new input offset, so reserved areas
      // are shared by both directions and later areas follow them.
      this.cursors.SyncOutputToInput();
    }

    private void ReserveSlaveCountArea()
    {
      this.slaveCountOffset = this.cursors.InputCursor.Reserve(2u);
      this.cursors.SyncOutputToInput();
    }

    
    /// <summary>
    /// The 4-byte header area exists only when c().F() is false, and the secondary address area
    /// only in BitnessMode.B or BitnessMode.b, matching the commands AddAddressCommands emits.
    /// </summary>
    private void ReserveAddressArea()
    {
      if (this.Character().C().StatusInfo == null)
      {
        return;
      }
      if (!this.Character().c().SkipSlaveStatus)
      {
        this.headerOffset = this.cursors.InputCursor.Reserve(4u);
      }
      this.primaryAddressOffset = this.cursors.InputCursor.Reserve(this.AddressSize);
      if (this.Character().c().Width.Mode == Bitness.BitnessMode.Double || this.Character().c().Width.Mode == Bitness.BitnessMode.Split)
      {
        this.secondaryAddressOffset = this.cursors.InputCursor.Reserve(this.AddressSize);
      }
      this.cursors.SyncOutputToInput();
    }

    private void ReserveFlagArea()
    {
      if (this.Character().C().StatusInfo == null || !this.Character().c().Width.HasWorkingCounter)
      {
        return;
      }
      this.flagOffset = this.cursors.InputCursor.Reserve(4u);
      this.cursors.SyncOutputToInput();
    }

    private void ReserveExternalArea(uint k)
    {
      this.externalOffset = this.cursors.InputCursor.Reserve(k);
      this.cursors.SyncOutputToInput();
    }

    /// <summary>
    /// Walks every command of every frame and, based on its Dc kind, sets VendorId from the
    /// matching reserved offset and, for address and status kinds, the length; ProductCode is then
    /// copied from VendorId. Commands of other kinds keep their VendorId, which also gets copied.
    /// </summary>
    private void ApplyCommandOffsets()
    {
      foreach (SectionLayout w in this.Character().C().d())
      {
        foreach (CyclicFrameSource w2 in w.B())
        {
          foreach (App.Configuration.SlaveInfo E in w2.Entries)
          {
            switch (E.Dc)
            {
              case CodeSetOne.Value3:
                E.VendorId = this.ComputeAlignedSize(this.headerOffset);
                break;
              case CodeSetOne.Value4:
                E.VendorId = this.ComputeAlignedSize(this.primaryAddressOffset);
                E.ConfiguredAddress = this.AddressSize;
                break;
              case CodeSetOne.Value5:
                E.VendorId = this.ComputeAlignedSize(this.secondaryAddressOffset);
                E.ConfiguredAddress = this.AddressSize;
                break;
              case CodeSetOne.Value6:
                E.VendorId = this.ComputeAlignedSize(this.flagOffset);
                break;
              case CodeSetOne.Value8:
                E.VendorId = this.ComputeAlignedSize(this.diagnosticOffset);
                E.ConfiguredAddress = (this.Character().c().UseWordAlignment ? AlignmentHelper.AlignTo16(this.diagnosticSlaveCount) : AlignmentHelper.AlignTo8(this.diagnosticSlaveCount)) / 8u;
                break;
              case CodeSetOne.Value7:
                E.VendorId = this.ComputeAlignedSize(this.slaveCountOffset);
                break;
              case CodeSetOne.Value9:
                E.VendorId = this.ComputeAlignedSize(this.externalOffset);
                break;
            }
            E.ProductCode = E.VendorId;
          }
        }
      }
    }

    /// <summary>
    /// Opens a new section tied to the l-th identity in G() ordered by Description, or to null when
    /// l is past the end, and starts its first frame with cursor k.
    /// </summary>
    private void StartSection(SegmentCursor k, uint l)
    {
      SlaveIdentity A2 = null;
      List<SlaveIdentity> list = this.Character().c().G().OrderBy((SlaveIdentity k2) => k2.Description).ToList<SlaveIdentity>();
      if (l < (uint)list.Count)
      {
        A2 = list[(int)l];
      }
      this.currentSection = new SectionLayout(this.Character(), A2);
      this.Character().C().d().Add(this.currentSection);
      this.StartFrame(k);
    }
    /// <summary>
    /// Resets the budget and aligns cursor k. In segmented mode the offset is also aligned up to
    /// 12288 unless option b is set, then advanced by 128 for option a and 32 for option B.
    /// </summary>
    private void StartFrame(SegmentCursor k)
    {
      this.frameBudget.Reset();
      k.AlignOffset();
      if (this.useSegmentedFrames)
      {
        if (!this.Character().c().IsSet(SolreDor.SyvoLioDevice.SettingsProcessImageLayout.ENoFrameAlignment))
        {
          k.SetOffset(AlignmentHelper.AlignUpChecked(k.GetOffset(), 12288u));
        }
        if (this.Character().c().IsSet(SolreDor.SyvoLioDevice.SettingsProcessImageLayout.EWithProtocolHeaders))
        {
          k.Advance(128u);
        }
        if (this.Character().c().IsSet(SolreDor.SyvoLioDevice.SettingsProcessImageLayout.EWithVlanTag))
        {
          k.Advance(32u);
        }
      }
      this.addressCounter.AlignToBlock();
      // Buckets queued so far belong to the frame being closed, so they are flushed before
      // currentFrame is replaced.
      this.FlushPendingBuckets();
      this.currentFrame = new CyclicFrameSource();
      this.currentSection.B().Add(this.currentFrame);
    }
    
    /// <summary>
    /// Turns each queued bucket into a command in the current frame whose offset is the bucket's
    /// b() value as a byte offset, then adds the bucket's mapped entries to that command.
    /// </summary>
    private void FlushPendingBuckets()
    {
      foreach (Bucket t in this.pendingBuckets)
      {
        App.Configuration.SlaveInfo ispa = this.currentFrame.AddFromSnapshot(t);
        ispa.VendorId = this.ComputeAlignedSize(t.Offset);
        ispa.ProductCode = ispa.VendorId;
        App.Layout.PdoMapper.AddMappedEntries(this.Character(), t, ispa);
      }
      this.pendingBuckets.Clear();
    }

    /// <summary>
    /// Starts a bucket (one data command) for entry k: it aligns, charges 80 bits of command
    /// overhead, plus 16 when m is true, advances the cursor by the same amount in segmented mode,
    /// and queues the bucket for the next flush.
    /// </summary>
    private Bucket CreateBucket(CategoryEntry k, SegmentCursor l, bool m)
    {
      this.AlignForEntry(l);
      uint num = 80u;
      if (m)
      {
        num += 16u;
      }
      this.frameBudget.Add2(num);
      if (this.useSegmentedFrames)
      {
        l.Advance(num);
      }
      Bucket node = new Bucket(k.a(), k.GroupLength);
      this.pendingBuckets.Add(node);
      this.lastSlaveKey = k.A().b().a();
      return node;
    }

    /// <summary>
    /// Keeps the cursor, the frame budget and the address counter on matching boundaries before a
    /// new command.
    /// </summary>
    private void AlignForEntry(SegmentCursor k)
    {
      k.AlignOffset();
      this.frameBudget.Align();
      this.addressCounter.AlignToWord();
    }

    /// <summary>
    /// An entry with a second range (E()) is Natural, meaning it uses both directions; otherwise
    /// the direction of its first range decides, and anything other than Descending counts as
    /// Ascending.
    /// </summary>
    private static SortOrder GetDirection(CategoryEntry k)
    {
      if (k.E() != null)
      {
        return SortOrder.Natural;
      }
      if (k.d().C() == SortOrder.Descending)
      {
        return SortOrder.Descending;
      }
      return SortOrder.Ascending;
    }

    /// <summary>
    /// Places each record of group k in order. flag opens a new section for the first record when
    /// the anchor's d() holds; flag2 marks that a frame was just opened; flag3 forces a new bucket.
    /// All three are cleared after the first record, so later records only open frames or buckets
    /// when the budget or a key change requires it.
    /// </summary>
    private void PlaceGroup(FrameGroup k)
    {
      if (k.Records.Count == 0)
      {
        return;
      }
      bool flag = false;
      bool flag2 = false;
      bool flag3 = false;
      if (k.Anchor.ForceNewFrame)
      {
        flag = true;
        flag2 = true;
        flag3 = true;
      }
      if (k.Anchor.Separate || this.currentBucket == null)
      {
        flag3 = true;
      }
      uint num = k.Records[0].A().b().a();
      foreach (CategoryEntry K in k.Records)
      {
        // A temporary cursor per record starts from the input cursor, the output cursor or the
        // larger of the two, depending on direction, and ReleaseCursor copies its final offset
        // back.
        SegmentCursor aha = new SegmentCursor();
        aha.SetBlockAlignment(this.useSegmentedFrames);
        SortOrder E = ProcessImageMapper.GetDirection(K);
        this.cursors.AssignCursor(E, aha);
        uint num2 = K.Size;
        if (num != K.A().b().a())
        {
          this.lastSlaveKey = num;
          num = K.A().b().a();
        }
        // A record needs its own bucket when its a() key differs from the current bucket's or its
        // first range's A().a() is true.
        if ((this.currentBucket != null && K.a() != this.currentBucket.Priority) || K.d().Settings.SeparateFrame.GetValueOrDefault())
        {
          flag3 = true;
        }
        if (flag)
        {
          this.StartSection(aha, K.d().Settings.SectionIndex);
        }
        // When the record does not fit, a new frame is opened, which also forces a new bucket and
        // suppresses the extra 16 bits in CreateBucket.
        if (this.frameBudget.WouldExceedBudget(num2, flag3))
        {
          this.StartFrame(aha);
          flag2 = true;
          flag3 = true;
        }
        bool flag5 = K.IsGrouped;
        if (flag5)
        {
          if (flag3)
          {
            this.currentBucket = this.CreateBucket(K, aha, !flag2 && this.currentBucket != null);
          }
          this.currentBucket.c().Add(K);
          // When a record from another slave joins an existing bucket, the bucket's B() value
          // grows by the record's B().
          if (num != this.lastSlaveKey && !flag3)
          {
            this.currentBucket.GroupLength = this.currentBucket.GroupLength + K.GroupLength;
            this.lastSlaveKey = num;
          }
        }
        else
        {
          // Records with b() false get no bucket; they are charged a fixed 96 bits and become
          // staged commands further down.
          this.AlignForEntry(aha);
          uint num3 = 96u;
          this.frameBudget.Add2(num3);
          if (this.useSegmentedFrames)
          {
            aha.Advance(num3);
          }
        }
        // The offset is recorded before padding; padding num5 is the distance to the next boundary
        // given by GetSyncType, and it is then added to the bucket, the address counter, the
        // cursor, the budget and the recorded offset, so the data starts on the boundary.
        K.SetOffset(aha.GetOffset());
        uint num4 = ProcessImageMapper.GetSyncType(this.Character(), k, E, K);
        uint num5 = AlignmentHelper.AlignUp(aha.GetOffset(), num4) - aha.GetOffset();
        if (flag5)
        {
          this.currentBucket.BitSize = this.currentBucket.BitSize + num5;
          this.addressCounter.Advance(num5);
          // The logical address is taken after padding and before the data size is added, so it
          // points at the record's first bit.
          K.e().SetPosition(this.addressCounter.GetPosition());
          this.currentBucket.BitSize = this.currentBucket.BitSize + num2;
          this.addressCounter.Advance(num2);
        }
        aha.Advance(num5);
        this.frameBudget.Add2(num5);
        K.SetOffset(K.D() + num5);
        this.frameBudget.Add2(num2);
        aha.Advance(num2);
        if (!flag5)
        {
          SlotRange J = K.d();
          Pdo2 p = J.a().FirstOrDefault<Pdo2>();
          if (p != null)
          {
            uint? num6 = p.c();
            // A staged command is added only when the first PDO's index is below the number of
            // data types; that data type supplies the start address, and the offset and length are
            // converted to bytes.
            if (num6 != null && num6.Value < (long)J.B().daz().GetDataTypes().Count)
            {
              List<CyclicTaskInfo> list = J.B().daz().GetDataTypes();
              CyclicTaskInfo d = list[(int)num6.Value];
              this.currentFrame.AddStaged(J.C(), J.B().b().a(), d.StartAddress, this.ComputeAlignedSize(J.D()), AlignmentHelper.AlignTo8(J.BitLength) / 8u, K);
            }
          }
        }
        this.cursors.ReleaseCursor(E, aha);
        flag = false;
        flag2 = false;
        flag3 = false;
      }
    }

    /// <summary>
    /// Counts slaves with a distributed clock whose wrapper's C() exists and reports C(); IsReady
    /// stores this count at the end.
    /// </summary>
    private uint CountDcSlaves()
    {
      uint num = 0u;
      foreach (LayoutItem a in this.Character().b())
      {
        if (a.daz().HasDistributedClock() && ((EoeConfigWrapper)a.daz().GetDistributedClock()).Settings != null && ((EoeConfigWrapper)a.daz().GetDistributedClock()).Settings.IsEnabled)
        {
          num += 1u;
        }
      }
      return num;
    }

    /// <summary>
    /// Counts slaves whose modules include one of kind AttributeKind.b, meaning LayoutUtil.A does
    /// not return -1.
    /// </summary>
    private uint CountDiagnosticSlaves()
    {
      uint num = 0u;
      foreach (LayoutItem a in this.Character().b())
      {
        if (LayoutUtil.FindIndex(a.daz().GetModules(), AttributeKind.b) != -1)
        {
          num += 1u;
        }
      }
      return num;
    }

    /// <summary>
    /// Extends each slave's mailbox list so that every index referenced by a module's B() and then
    /// by any input or output PDO's D() exists, filling gaps with default entries. With 2 entries
    /// and a highest index of 4, three defaults are added for indexes 2, 3 and 4. When no element
    /// has a value, Max yields null and nothing is added.
    /// </summary>
    private void EnsureSyncManagerEntries()
    {
      foreach (LayoutItem a in this.Character().b())
      {
        uint? num = a.daz().GetModules().Max((LayoutUtil k) => k.B());
        if (num != null)
        {
          for (int j = a.daz().GetMailboxes().Count; j <= num.Value; j++)
          {
            a.daz().GetMailboxes().Add(EntryRef.CreateDefault(a.daz()));
          }
        }
      }
      foreach (LayoutItem a2 in this.Character().b())
      {
        List<EcPdoBase> list = new List<EcPdoBase>();
        list.AddRange(a2.daz().GetInputPdos());
        list.AddRange(a2.daz().GetOutputPdos());
        uint? num2 = list.Max((EcPdoBase m) => m.D());
        if (num2 != null)
        {
          for (int j2 = a2.daz().GetMailboxes().Count; j2 <= num2.Value; j2++)
          {
            a2.daz().GetMailboxes().Add(EntryRef.CreateDefault(a2.daz()));
          }
        }
      }
    }


    /// <summary>
    /// For every slave of a group whose anchor has b(), reports an error when IsLrwConflict holds,
    /// that is when the slave's LrwEnabled flag is set and it has at least one Descending and one
    /// Ascending PDO with a c() index. The anchor's G() text replaces the formatted group name when
    /// it is not empty.
    /// </summary>
    private void CheckLrwGroups(List<FrameGroup> k)
    {
      foreach (FrameGroup w in k)
      {
        if (w.Anchor.b())
        {
          foreach (LayoutItem a in w.Tags)
          {
            List<Pdo2> list = a.Slave.SlaveSettings().Pdos;
            if (this.IsLrwConflict(a.Info.LrwEnabled, list.Count((Pdo2 k2) => k2.dnw() == SortOrder.Descending && k2.c().HasValue), list.Count((Pdo2 k2) => k2.dnw() == SortOrder.Ascending && k2.c().HasValue)))
            {
              string str = string.Format(EsiNames.StringTable.GetString27(), w.Key);
              if (w.Anchor != null && !string.IsNullOrEmpty(w.Anchor.G()))
              {
                str = w.Anchor.G();
              }
              this.Character().daq().Notify(SolreDor.SolreDorCode.EErrLrwActivatedForSlaveOfGroup, new object[]
              {
                a.b().L(),
                str
              });
            }
          }
        }
      }
    }

    /// <summary>
    /// Places the groups whose positions are fixed. With an anchor b() the input and/or output
    /// cursor jumps to the anchor's c() or D() value times eight; otherwise both jump to C() times
    /// eight. The address counter starts at 1073741824, and if anything advanced it the budget and
    /// cursors are aligned afterwards.
    /// </summary>
    private void PlaceLinkedGroups(List<FrameGroup> k)
    {
      this.addressCounter.SetPosition(1073741824u);
      ulong num = this.addressCounter.GetPosition();
      foreach (FrameGroup w in k)
      {
        if (w.Anchor.b())
        {
          if (w.LookupKey(SortOrder.Ascending).HasValue)
          {
            this.cursors.InputCursor.SetOffset(w.Anchor.c().Value * 8u);
          }
          if (w.LookupKey(SortOrder.Descending).HasValue)
          {
            this.cursors.OutputCursor.SetOffset(w.Anchor.D().Value * 8u);
          }
        }
        else
        {
          this.cursors.InputCursor.SetOffset(w.Anchor.C() * 8u);
          this.cursors.SyncOutputToInput();
        }
        this.PlaceGroup(w);
        // Each cursor's maximum is recorded after every group, because the next group may jump
        // backwards to a lower fixed offset.
        this.cursors.RecordAllMax();
      }
      if (this.addressCounter.GetPosition() != num)
      {
        this.frameBudget.AlignWithHeader();
        this.cursors.AlignAll();
      }
    }
    /// <summary>
    /// Resumes both cursors at the aligned maximum they reached during linked placement, so the
    /// remaining groups can never land inside a linked group. The address counter restarts at
    /// 2147483648, or at 134217728 in the ETwinCat2 and ETwinCat3 modes.
    /// </summary>
    private void PlaceRemainingGroups(List<FrameGroup> k)
    {
      this.cursors.RecordAllMax();
      this.cursors.RestoreAllMax();
      this.addressCounter.SetPosition(2147483648u);
      if (SolreDor.SolreDorDefaults.CompatibilityMode == SolreDor.SolreDorDefaults.ECompatibilityMode.ETwinCat2 || SolreDor.SolreDorDefaults.CompatibilityMode == SolreDor.SolreDorDefaults.ECompatibilityMode.ETwinCat3)
      {
        this.addressCounter.SetPosition(134217728u);
      }
      ulong num = this.addressCounter.GetPosition();
      foreach (FrameGroup k2 in k)
      {
        this.PlaceGroup(k2);
      }
      if (this.addressCounter.GetPosition() != num)
      {
        this.frameBudget.AlignWithHeader();
        this.cursors.AlignAll();
        if (this.useSegmentedFrames)
        {
          this.cursors.AdvanceAll(16u);
        }
      }
      // Buckets of the last frame are never flushed by a following StartFrame, so they are flushed
      // here.
      this.FlushPendingBuckets();
      this.cursors.AlignAll();
    }

    /// <summary>
    /// Returns the value used as the AlignUp argument for a record's padding: 7 when either range's
    /// e() is not 1, when k.c().C() holds, or when the group anchor has B() without E(); otherwise
    /// 0. The second range is only checked for Natural entries.
    /// </summary>
    internal static uint GetSyncType(LayoutContext k, FrameGroup l, SortOrder m, CategoryEntry n)
    {
      uint num = n.d().EntryBitLength;
      if (num != 1u)
      {
        num = 8u;
      }
      uint num2 = 0u;
      if (m == SortOrder.Natural)
      {
        num2 = n.E().EntryBitLength;
        if (num2 != 1u)
        {
          num2 = 8u;
        }
      }
      if (num == 8u || num2 == 8u)
      {
        return 7u;
      }
      if (k.c().ForceByteAlignment)
      {
        return 7u;
      }
      if (l.Anchor.B() && !l.Anchor.Separate)
      {
        return 7u;
      }
      return 0u;
    }

    /// <summary>
    /// A PDO counts as belonging to direction m when its sync manager is known and some module with
    /// the same index (B() equal to the PDO's D()) has kind C for a Fatal-type sync manager or kind
    /// B otherwise; m false selects the opposite case. PDOs without a known sync manager are never
    /// selected.
    /// </summary>
    private static bool IsSlotInDirection(LayoutItem k, EcPdoBase l, bool m)
    {
      IDirectional b = ProcessImageMapper.GetSyncManager(k, l);
      if (b == null)
      {
        return false;
      }
      AttributeKind n = (b.Type == LogLevel.Fatal) ? AttributeKind.Output : AttributeKind.Input;
      bool flag = k.daz().GetModules().Any((LayoutUtil k2) => k2.B().GetValueOrDefault() == l.D().GetValueOrDefault() && k2.A() == n);
      if (m)
      {
        return flag;
      }
      return !flag;
    }
    
    /// <summary>
    /// Looks up the data type at the PDO's c() index and accepts it only when its type is Fatal or
    /// Warning; a missing index, an index out of range or any other type gives null.
    /// </summary>
    private static IDirectional GetSyncManager(LayoutItem k, EcPdoBase l)
    {
      List<CyclicTaskInfo> list = k.daz().GetDataTypes();
      uint? num = l.c();
      if (num == null || num.Value >= list.Count)
      {
        return null;
      }
      CyclicTaskInfo d = list[(int)num.Value];
      if (((IDirectional)d).Type != LogLevel.Fatal && ((IDirectional)d).Type != LogLevel.Warning)
      {
        return null;
      }
      return d;
    }

    /// <summary>
    /// Collects the PDOs from l that match direction m and mailbox index n, sorted by D() and then
    /// c(), into one range; with no such PDO it returns null so that AddSegments can skip it.
    /// </summary>
    internal static SlotRange CreateSegment(LayoutItem k, IEnumerable<Pdo2> l, bool m, int n)
    {
      List<Pdo2> list = (from Pdo2 k2
                        in l
                        where ProcessImageMapper.IsSlotInDirection(k, k2, m) && k2.D().GetValueOrDefault() == n
                        orderby k2.D().GetValueOrDefault(), k2.c()
                        select k2).ToList<Pdo2>();
      if (list.Count == 0)
      {
        return null;
      }
      SlotRange range = new SlotRange(k, n);
      range.Pdos = list;
      range.IsReferenced = m;
      return range;
    }

    private bool IsLrwConflict(bool k, int l, int m)
    {
      return k && l > 0 && m > 0;
    }

    /// <summary>
    /// Builds the category entries of group k from its links: for each link it makes one
    /// directional pair and one pair for the other direction from the slave's input and output PDO
    /// lists, combining the first pair only when allowed. Zero-size entries are dropped, codes are
    /// assigned in LayoutMode.a, and the entries are sorted and added to the shared list.
    /// </summary>
    private void BuildGroupEntries(FrameGroup k)
    {
      List<CategoryEntry> list = new List<CategoryEntry>();
      bool flag = false;
      foreach (EntryRef p in k.Links)
      {
        LayoutItem a = p.get_Parent().Item;
        // The link's position in the mailbox list is the index that CreateSegment matches against
        // each PDO's D().
        int index = a.daz().GetMailboxes().IndexOf(p);
        a.Slave.MailboxSettings(k);
        bool flag2 = a.Info.LrwEnabled;
        // In LayoutMode.a a locked slave is never combined, and one locked slave in the group
        // stops the code assignment below for the whole group.
        if (this.Character().c().Layout == DeviceConfigData.LayoutMode.Grouped)
        {
          flag2 = (!a.daz().IsLocked() && a.Info.LrwEnabled);
          if (a.daz().IsLocked())
          {
            flag = true;
          }
        }
        SlotRange j = ProcessImageMapper.CreateSegment(a, a.Info.InputPdos, true, index);
        SlotRange j2 = ProcessImageMapper.CreateSegment(a, a.Info.OutputPdos, true, index);
        ProcessImageMapper.AddSegments(list, j, j2, flag2 && j != null && j2 != null);
        j = ProcessImageMapper.CreateSegment(a, a.Info.InputPdos, false, index);
        j2 = ProcessImageMapper.CreateSegment(a, a.Info.OutputPdos, false, index);
        ProcessImageMapper.AddSegments(list, j, j2, false);
      }
      foreach (CategoryEntry K in list.Where((CategoryEntry k2) => k2.Size == 0u).ToList<CategoryEntry>())
      {
        list.Remove(K);
      }
      // Codes depend on the mix of combinable entries in the group: any Natural entry, or both
      // Ascending and Descending ones, gives Value1 to all of them; only Ascending gives Value3;
      // only Descending gives Value2. With one Ascending and one Descending entry, both get
      // Value1.
      if (!flag && this.Character().c().Layout == DeviceConfigData.LayoutMode.Grouped)
      {
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        foreach (CategoryEntry K2 in list)
        {
          if (K2.IsGrouped)
          {
            if (K2.E() != null)
            {
              num++;
            }
            else if (K2.d().C() == SortOrder.Descending)
            {
              num3++;
            }
            else if (K2.d().C() == SortOrder.Ascending)
            {
              num2++;
            }
          }
        }
        foreach (CategoryEntry K3 in list)
        {
          if (K3.IsGrouped)
          {
            if ((num3 > 0 && num2 > 0) || num > 0)
            {
              K3.Priority = CodeSetTwo.Value1;
            }
            else if (num2 > 0)
            {
              K3.Priority = CodeSetTwo.Value3;
            }
            else if (num3 > 0)
            {
              K3.Priority = CodeSetTwo.Value2;
            }
          }
        }
      }
      // descending applies only to the configured address; entries are sorted first by a()
      // ascending.
      IOrderedEnumerable<CategoryEntry> collection = from CategoryEntry k2 in list
                                                     orderby k2.a(), k2.A().Slave.ConfiguredAddress()
                                                     descending
                                                     select k2;
      k.Records = collection.ToList<CategoryEntry>();
      this.Character().C().dck().AddRange(k.Records);
    }

    /// <summary>
    /// Turns up to two ranges into entries. A null l makes m the only range; if both exist and n is
    /// true they share one combined entry, otherwise each gets its own non-combined entry. Both
    /// null adds nothing.
    /// </summary>
    internal static void AddSegments(List<CategoryEntry> k, SlotRange l, SlotRange m, bool n)
    {
      if (l == null && m == null)
      {
        return;
      }
      SlotRange j = (l == null) ? m : l;
      SlotRange j2 = (j == l) ? m : l;
      CategoryEntry item = new CategoryEntry(n);
      item.Add(j);
      k.Add(item);
      if (j2 == null)
      {
        return;
      }
      if (n)
      {
        item.Add(j2);
        return;
      }
      item = new CategoryEntry(false);
      item.Add(j2);
      k.Add(item);
    }

    /// <summary>
    /// Entries of direction k plus all Natural entries, ordered by their recorded offset, so that
    /// each can be compared with the one before it.
    /// </summary>
    private IEnumerable<CategoryEntry> GetDirectionalEntries(SortOrder k)
    {
      return from CategoryEntry w in this.Character().C().dck()
             select new
             {
               Entry = w,
               Direction = ProcessImageMapper.GetDirection(w)
             } into pair
             where pair.Direction == k || pair.Direction == SortOrder.Natural
             orderby pair.Entry.D()
             select pair.Entry;
    }

    /// <summary>
    /// Walks the sorted entries keeping the end of the previous one (offset plus size); an entry
    /// that starts before that end is reported with the previous and current slave keys and
    /// returned. With an entry at 0 of size 16 and the next at 8, 8 &lt; 16 is reported. The first
    /// entry can never trigger this, because no unsigned offset is below 0.
    /// </summary>
    private CategoryEntry FindOverlap(SortOrder k)
    {
      IEnumerable<CategoryEntry> enumerable = this.GetDirectionalEntries(k);
      uint num = 0u;
      CategoryEntry K = null;
      foreach (CategoryEntry K2 in enumerable)
      {
        if (K2.D() < num)
        {
          string str = EsiNames.StringTable.GetString814();
          if (K2.E() != null)
          {
            str = EsiNames.StringTable.LookupString2021();
          }
          else if (k == SortOrder.Ascending)
          {
            str = EsiNames.StringTable.LookupString2022();
          }
          else if (k == SortOrder.Descending)
          {
            str = EsiNames.StringTable.LookupString2023();
          }
          this.Character().daq().Notify(SolreDor.SolreDorCode.EErrOverlappingOffsets, new object[]
          {
            str,
            K.A().b().a(),
            K2.A().b().a()
          });
          return K2;
        }
        num = K2.D() + K2.Size;
        K = K2;
      }
      return null;
    }
    
    /// <summary>
    /// Rebuilds the external-reference list. Unmapped references are placed one after another
    /// starting at bit offset k, aligned first when their size is at least 8, and their sizes are
    /// summed; mapped references are appended afterwards without an offset. The sum is aligned and
    /// returned in bytes, and 0 when there are no references.
    /// </summary>
    private uint PlaceExternalRefs(uint k)
    {
      uint num = 0u;
      this.Character().C().ExternalRefs.Clear();
      if (this.Character().c().h().Count > 0)
      {
        List<ExternalRef> list = new List<ExternalRef>();
        foreach (VersionInfo u in this.Character().c().h())
        {
          ExternalRef x = new ExternalRef(u);
          if (EniExport.PdoMapper.IsMapped(this.Character(), u))
          {
            list.Add(x);
          }
          else
          {
            if (u.BuildNumber >= 8u)
            {
              k = AlignmentHelper.AlignTo8(k);
            }
            x.Offset = k;
            k += x.Info.BuildNumber;
            num += x.Info.BuildNumber;
            this.Character().C().ExternalRefs.Add(x);
          }
        }
        if (list.Count > 0)
        {
          this.Character().C().ExternalRefs.AddRange(list);
        }
        num = AlignmentHelper.AlignTo8(num);
      }
      return num / 8u;
    }

    /// <summary>
    /// The Descending direction is checked only when no overlap was found for Ascending, so at most
    /// one overlap is reported per run.
    /// </summary>
    private void CheckOverlaps()
    {
      if (this.FindOverlap(SortOrder.Ascending) == null)
      {
        this.FindOverlap(SortOrder.Descending);
      }
    }

    /// <summary>
    /// A slave whose configured group size is greater than 0 opens a new group and gets the next
    /// index; it and the slaves after it get that index until the count runs out, others get 0.
    /// With a size of 3 on slave A, A, B and C get the index and D gets 0. If the debug assertion
    /// reports an unfinished group, the slave gets no value at all.
    /// </summary>
    private void AssignGroupIndex(InitCommandBuilder k)
    {
      uint num = k.GetSlaveConfiguration().b().D().a();
      if (num > 0u)
      {
        if (DraneZa.Logger.InternalError.DebugAssert(this.groupSlavesLeft == 0u, null))
        {
          return;
        }
        this.groupIndex += 1u;
        this.groupSlavesLeft = num;
      }
      k.ExpectedWorkCounter((this.groupSlavesLeft == 0u) ? 0u : this.groupIndex);
      if (this.groupSlavesLeft > 0u)
      {
        this.groupSlavesLeft -= 1;
      }
    }

    /// <summary>
    /// Fill level of the current frame, in bits, including the overhead charged for each command.
    /// </summary>
    private class FrameBudget
    {
      private uint bits;
      public void Reset()
      {
        this.bits = 0;
      }

      public void Add2(uint k)
      {
        this.bits += k;
      }

      public void AlignWithHeader()
      {
        this.bits = AlignmentHelper.AlignTo8(this.bits) + 16u;
      }

      /// <summary>
      /// k is the data size in bytes; AddEntry(2) adds 80 + 16 + 16 = 112 bits.
      /// </summary>
      public void AddEntry(uint k)
      {
        this.bits += 80u + 8u * k + 16u;
      }

      public void Align()
      {
        this.bits = AlignmentHelper.AlignTo8(this.bits);
      }

      /// <summary>
      /// k is a size in bits; l adds 96 bits of command overhead. With 11800 bits used and an
      /// 80-bit new command: 11800 + 96 + 80 + 16 = 11992 &gt; 11984, so a new frame is needed.
      /// </summary>
      public bool WouldExceedBudget(uint k, bool l)
      {
        k = AlignmentHelper.AlignTo8(k);
        return AlignmentHelper.AlignTo8(this.bits) + (l ? (96u + k + 16u) : (k + 16u)) > 11984u;
      }
    }

    /// <summary>
    /// Running logical address, set to a different start value for linked and remaining groups; a
    /// 64-bit field is used even though SetPosition takes 32 bits.
    /// </summary>
    private class AddressCounter
    {
      private ulong position;
      public void Reset()
      {
        this.position = 0uL;
      }

      public ulong GetPosition()
      {
        return this.position;
      }

      public void SetPosition(uint k)
      {
        this.position = (ulong)k;
      }

      public void Advance(uint k)
      {
        this.position += (ulong)k;
      }

      public void AlignToWord()
      {
        this.position = AlignmentHelper.AlignUp(this.position, 16383uL);
      }

      public void AlignToBlock()
      {
        this.position = AlignmentHelper.AlignUp(this.position, 8388607uL);
      }
    }

    /// <summary>
    /// Bit offset in one direction plus the highest offset recorded so far; block alignment adds
    /// per-area overhead in Reserve.
    /// </summary>
    private class SegmentCursor
    {
      private uint offset;
      private uint maxOffset;
      private bool blockAligned;
      public void Reset()
      {
        this.offset = 0u;
        this.maxOffset = 0u;
        this.blockAligned = false;
      }

      public uint GetOffset()
      {
        return this.offset;
      }

      public void SetOffset(uint k)
      {
        this.offset = k;
      }

      public void Advance(uint k)
      {
        this.offset += k;
      }

      public void SetBlockAlignment(bool k)
      {
        this.blockAligned = k;
      }

      public void CopyOffsetFrom(SegmentCursor k)
      {
        this.offset = k.offset;
      }

      public void SetMaxOffset(uint k)
      {
        this.maxOffset = k;
      }

      public void RecordMaxOffset()
      {
        this.maxOffset = Math.Max(this.offset, this.maxOffset);
      }

      public void AlignOffset()
      {
        this.offset = AlignmentHelper.AlignTo8(this.offset);
      }

      /// <summary>
      /// Moves back to the recorded maximum, aligned, so later placement continues after the
      /// furthest point reached.
      /// </summary>
      public void RestoreMaxOffset()
      {
        this.offset = AlignmentHelper.AlignTo8(this.maxOffset);
      }
      /// <summary>
      /// Returns the start offset of a k-byte area and moves past it, ending aligned. In
      /// block-aligned mode 80 units are added before the area and 16 after it. Without it, an
      /// offset of 64 and k = 2 returns 64 and leaves the offset at 80.
      /// </summary>
      public uint Reserve(uint k)
      {
        if (this.blockAligned)
        {
          this.offset = AlignmentHelper.AlignTo8(this.offset);
          this.offset += 80u;
        }
        uint num = this.offset;
        this.offset = AlignmentHelper.AlignTo8(this.offset + k * 8u);
        if (this.blockAligned)
        {
          this.offset += 16u;
        }
        return num;
      }

      public static uint GetLargerOffset(SegmentCursor k, SegmentCursor l)
      {
        return Math.Max(k.offset, l.offset);
      }
    }

    /// <summary>
    /// Holds the input and output cursors; Cursors lists both so that the bulk operations treat
    /// them alike. In shared mode both always move together.
    /// </summary>
    private class DirectionCursors
    {
      private bool sharedMode;
      private SegmentCursor inputCursor;
      private SegmentCursor outputCursor;
      private SegmentCursor[] cursors;
      public SegmentCursor InputCursor
      {
        get
        {
          return this.inputCursor;
        }
        private set
        {
          this.inputCursor = value;
        }
      }

      public SegmentCursor OutputCursor
      {
        get
        {
          return this.outputCursor;
        }
        private set
        {
          this.outputCursor = value;
        }
      }

      public SegmentCursor[] Cursors
      {
        get
        {
          return this.cursors;
        }
        private set
        {
          this.cursors = value;
        }
      }

      public DirectionCursors()
      {
        this.InputCursor = new SegmentCursor();
        this.OutputCursor = new SegmentCursor();
        this.Cursors = new SegmentCursor[]
        {
          this.InputCursor,
          this.OutputCursor
        };
      }

      public void SetAllOffsets(uint k)
      {
        SegmentCursor[] array = this.Cursors;
        for (int i = 0; i < array.Length; i++)
        {
          SegmentCursor aha = array[i];
          aha.SetOffset(k);
        }
      }

      public void AdvanceAll(uint k)
      {
        SegmentCursor[] array = this.Cursors;
        for (int i = 0; i < array.Length; i++)
        {
          SegmentCursor aha = array[i];
          aha.Advance(k);
        }
      }

      public void SetSharedMode(bool k)
      {
        this.sharedMode = k;
        SegmentCursor[] array = this.Cursors;
        for (int i = 0; i < array.Length; i++)
        {
          SegmentCursor aha = array[i];
          aha.SetBlockAlignment(k);
        }
      }

      public void SetAllMaxOffsets(uint k)
      {
        SegmentCursor[] array = this.Cursors;
        for (int i = 0; i < array.Length; i++)
        {
          SegmentCursor aha = array[i];
          aha.SetMaxOffset(k);
        }
      }

      public void RecordAllMax()
      {
        SegmentCursor[] array = this.Cursors;
        for (int i = 0; i < array.Length; i++)
        {
          SegmentCursor aha = array[i];
          aha.RecordMaxOffset();
        }
      }

      public void AlignAll()
      {
        SegmentCursor[] array = this.Cursors;
        for (int i = 0; i < array.Length; i++)
        {
          SegmentCursor aha = array[i];
          aha.AlignOffset();
        }
      }

      public void RestoreAllMax()
      {
        SegmentCursor[] array = this.Cursors;
        for (int i = 0; i < array.Length; i++)
        {
          SegmentCursor aha = array[i];
          aha.RestoreMaxOffset();
        }
      }

      public void SyncOutputToInput()
      {
        this.OutputCursor.CopyOffsetFrom(this.InputCursor);
      }
      
      /// <summary>
      /// Sets the record cursor l from the direction's cursor (the larger one for Natural); in
      /// shared mode or for Natural both direction cursors jump to the same offset, so the other
      /// direction cannot later place data below it.
      /// </summary>
      public void AssignCursor(SortOrder k, SegmentCursor l)
      {
        SegmentCursor input = this.InputCursor;
        SegmentCursor output = this.OutputCursor;
        if (k == SortOrder.Ascending)
        {
          l.CopyOffsetFrom(input);
        }
        else if (k == SortOrder.Descending)
        {
          l.CopyOffsetFrom(output);
        }
        else
        {
          l.SetOffset(SegmentCursor.GetLargerOffset(input, output));
        }
        if (this.sharedMode || k == SortOrder.Natural)
        {
          input.CopyOffsetFrom(l);
          output.CopyOffsetFrom(l);
        }
      }

      /// <summary>
      /// Copies the record cursor's final offset back into both cursors in shared mode or for
      /// Natural, otherwise only into the cursor of the record's direction; any other SortOrder
      /// value changes nothing.
      /// </summary>
      public void ReleaseCursor(SortOrder k, SegmentCursor l)
      {
        SegmentCursor input = this.InputCursor;
        SegmentCursor output = this.OutputCursor;
        if (this.sharedMode)
        {
          input.CopyOffsetFrom(l);
          output.CopyOffsetFrom(l);
          return;
        }
        switch (k)
        {
          case SortOrder.Natural:
            input.CopyOffsetFrom(l);
            output.CopyOffsetFrom(l);
            return;
          case SortOrder.Descending:
            output.CopyOffsetFrom(l);
            return;
          case SortOrder.Ascending:
            input.CopyOffsetFrom(l);
            return;
          default:
            return;
        }
      }
    }
  }
}

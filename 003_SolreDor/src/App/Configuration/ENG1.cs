/*
 * SlaveInfo is a plain holder of per-device settings, and MailboxConfigurator fills an out and an
 * in sync manager from a slave's entry list and init commands. ConfigureMailbox first finds both
 * list entries and stops with a notification if either is absent. It then copies their values,
 * applies overrides from the init commands and pushes the in start past the end of the out range.
 * It builds snapshot pairs from the first eight EEPROM bytes and finally calls into each mailbox
 * protocol part that is present.
 */
using System.Collections.Generic;

namespace App.Configuration {
  internal class SlaveInfo {
    private List<global::App.Configuration.PdoMapping> pdoMappings;
    private string name;
    private global::App.Configuration.CodeSetFour mailbox;
    private uint? syncManagerStart;
    private uint? syncManagerLength;
    private uint? syncManagerControl;
    private byte[] eepromData;
    private uint configuredAddress;
    private int? processDataOffset;
    private uint vendorId;
    private uint productCode;
    private List<global::App.Configuration.ConfigBase> registers;
    private List<global::App.Configuration.CategoryEntry> mailboxProtocols;
    private global::App.Configuration.CodeSetOne dc;

    public List<global::App.Configuration.PdoMapping> PdoMappings {
      get { return pdoMappings; }
      set { pdoMappings = value; }
    }

    public string Name {
      get { return name; }
      set { name = value; }
    }

    public global::App.Configuration.CodeSetFour Mailbox {
      get { return mailbox; }
      set { mailbox = value; }
    }

    public uint? SyncManagerStart {
      get { return syncManagerStart; }
      set { syncManagerStart = value; }
    }

    public uint? SyncManagerLength {
      get { return syncManagerLength; }
      set { syncManagerLength = value; }
    }

    public uint? SyncManagerControl {
      get { return syncManagerControl; }
      set { syncManagerControl = value; }
    }

    public byte[] EepromData {
      get { return eepromData; }
      set { eepromData = value; }
    }

    public uint ConfiguredAddress {
      get { return configuredAddress; }
      set { configuredAddress = value; }
    }

    public int? ProcessDataOffset {
      get { return processDataOffset; }
      set { processDataOffset = value; }
    }

    public uint VendorId {
      get { return vendorId; }
      set { vendorId = value; }
    }

    public uint ProductCode {
      get { return productCode; }
      set { productCode = value; }
    }

    public List<global::App.Configuration.ConfigBase> Registers {
      get { return registers; }
      set { registers = value; }
    }

    public List<global::App.Configuration.CategoryEntry> MailboxProtocols {
      get { return mailboxProtocols; }
      set { mailboxProtocols = value; }
    }

    public global::App.Configuration.CodeSetOne Dc {
      get { return dc; }
      set { dc = value; }
    }
    
    /// <summary>
    /// Only Registers starts as an empty list; PdoMappings, MailboxProtocols and the other
    /// references stay null until set.
    /// </summary>
    public SlaveInfo() {
      this.Registers = new List<global::App.Configuration.ConfigBase>();
    }

    /// <summary>The command code of the cyclic command (Mailbox).</summary>
    public global::App.Configuration.CodeSetFour GetCode() {
      return this.Mailbox;
    }

    /// <summary>The data length of the cyclic command in bytes (ConfiguredAddress).</summary>
    public uint GetLength() {
      return this.ConfiguredAddress;
    }
  }
}


namespace Configuration {
  internal class MailboxConfigurator : global::App.Configuration.EoeConfigWrapper {
    private global::App.Configuration.SyncManagerOut outSyncManager;
    private global::App.Configuration.SyncManagerIn inSyncManager;
    private global::App.Configuration.SyncManagerOut outSyncManagerSnapshot;
    private global::App.Configuration.SyncManagerIn inSyncManagerSnapshot;

    public global::App.Configuration.SyncManagerOut OutSyncManager {
      get { return outSyncManager; }
      set { outSyncManager = value; }
    }

    public global::App.Configuration.SyncManagerIn InSyncManager {
      get { return inSyncManager; }
      set { inSyncManager = value; }
    }

    public global::App.Configuration.SyncManagerOut OutSyncManagerSnapshot {
      get { return outSyncManagerSnapshot; }
      set { outSyncManagerSnapshot = value; }
    }

    public global::App.Configuration.SyncManagerIn InSyncManagerSnapshot {
      get { return inSyncManagerSnapshot; }
      set { inSyncManagerSnapshot = value; }
    }
    
    /// <summary>
    /// Both managers exist before ConfigureMailbox runs, so it can call them without null checks;
    /// the snapshots stay null until EEPROM data is found.
    /// </summary>
    public MailboxConfigurator(global::App.Configuration.LayoutItem item) : base(item) {
      this.InSyncManager = new global::App.Configuration.SyncManagerIn();
      this.OutSyncManager = new global::App.Configuration.SyncManagerOut();
    }
    
    /// <summary>The CoE part of the mailbox.</summary>
    public global::SyvoLioInitDefinitions.CmdFilterHelper c() {
      return this.Coe;
    }

    /// <summary>The SoE part of the mailbox.</summary>
    public global::App.Configuration.EntryCollection d() {
      return this.Soe;
    }

    /// <summary>The AoE part of the mailbox.</summary>
    public global::App.Layout.AoeSource D() {
      return this.AoE;
    }

    /// <summary>The VoE part of the mailbox.</summary>
    public global::App.Layout.VoeMailboxBase E() {
      return this.VoE;
    }

    /// <summary>
    /// Nothing is changed if either lookup fails, because both early returns come before the first
    /// setter call.
    /// </summary>
    public void ConfigureMailbox() {
      global::SolreDor.SolreDorApp app = base.A().C().daq();
      global::App.Layout.InitCmdCollection initCmds = base.A().b();
      
      global::App.Options.SlaveInfo slaveInfo = base.A().daz();
      
      // IDirectional.A searches this list with a LogLevel argument and returns -1 when no entry
      // matches; LogLevel.Debug picks the out entry and LogLevel.Information the in entry.
      List<global::Slaves.CyclicTaskInfo> syncManagers = slaveInfo.aB();
      int outIndex = global::App.Options.IDirectional.A(syncManagers, global::App.Options.LogLevel.Debug);
      if (outIndex == -1) {
        app.Notify(global::SolreDor.SolreDorCode.EErrNoMailboxOutSyncMgrConfigured, new object[]{
          base.A().b().a()});
        return;
      }
      
      int inIndex = global::App.Options.IDirectional.A(syncManagers, global::App.Options.LogLevel.Information);
      if (inIndex == -1) {
        app.Notify(global::SolreDor.SolreDorCode.EErrNoMailboxInSyncMgrConfigured, new object[]{
          base.A().b().a()});
        return;
      }
      
      this.OutSyncManager.A(syncManagers[outIndex].C());
      // A null b() from the list entry is stored as 0.
      this.OutSyncManager.a(syncManagers[outIndex].b() ?? 0);
      this.InSyncManager.A(syncManagers[inIndex].C());
      this.InSyncManager.a(syncManagers[inIndex].b() ?? 0);
      
      // A value from g() replaces the out value just copied from the list entry, so the init
      // command takes precedence.
      uint? m = initCmds.g();
      if (m.HasValue) {
        this.OutSyncManager.a(m.Value);
        // The in start is raised to the end of the out range so the two cannot overlap, e.g. out
        // A()=0x1000, a()=0x80 and in A()=0x1040 give in 0x1080. It is never lowered.
        if (this.InSyncManager.A() < this.OutSyncManager.A() + this.OutSyncManager.a()) {
          this.InSyncManager.A(this.OutSyncManager.A() + this.OutSyncManager.a());
        }
      }
      
      m = initCmds.G();
      if (m.HasValue) {
        this.InSyncManager.a(m.Value);
      }
      
      // This is the uint? overload, reset to null on every call, so a value left from an earlier
      // run does not survive once e() is no longer On.
      this.InSyncManager.A(default(uint?));
      if (initCmds.e() == global::App.Layout.ToggleState.On) {
        this.InSyncManager.A(new uint?(initCmds.f()));
      }
      
      var eeprom = slaveInfo.ae();
      // C() must hold at least eight bytes, or the indexing below throws.
      if (eeprom != null && eeprom.C() != null) {
        
        // An existing snapshot object is reused and overwritten rather than replaced.
        if (this.OutSyncManagerSnapshot == null) {
          this.OutSyncManagerSnapshot = new global::App.Configuration.SyncManagerOut();
        }
        // Each pair of bytes is read little-endian: bytes 0x00 then 0x10 give 0x1000. Bytes 0–3
        // feed the out snapshot and bytes 4–7 the in snapshot.
        this.OutSyncManagerSnapshot.A((((uint)eeprom.C()[1]) << 8) | ((uint)eeprom.C()[0]));
        this.OutSyncManagerSnapshot.a((((uint)eeprom.C()[3]) << 8) | ((uint)eeprom.C()[2]));
        
        if (this.InSyncManagerSnapshot == null) {
          this.InSyncManagerSnapshot = new global::App.Configuration.SyncManagerIn();
        }
        
        this.InSyncManagerSnapshot.A((((uint)eeprom.C()[5]) << 8) | ((uint)eeprom.C()[4]));
        this.InSyncManagerSnapshot.a((((uint)eeprom.C()[7]) << 8) | ((uint)eeprom.C()[6]));
        
      } else {
        // Without EEPROM data both snapshots are dropped, so a later caller can tell that they are
        // missing.
        this.OutSyncManagerSnapshot = null;
        this.InSyncManagerSnapshot = null;
      }
      
      // Each protocol part is optional and is called only when non-null, in a fixed order: c, d,
      // base.b, base.C, D, E.
      if (this.c() != null) {
        this.c().a();
      }
      
      if (this.d() != null) {
        this.d().a();
      }
      
      if (base.b() != null) {
        base.b().b();
      }
      
      if (base.C() != null) {
        base.C().B();
      }
      
      if (this.D() != null) {
        this.D().A();
      }
      
      if (this.E() != null) {
        this.E().A();
      }
    }
  }
}

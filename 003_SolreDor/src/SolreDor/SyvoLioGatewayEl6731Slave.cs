/*
 * Models a fieldbus slave under a gateway and exposes its settings as object-dictionary entries.
 * Index 1 holds eight fixed settings and index 2 holds GSD parameter data sorted by position.
 * ReadOdEntries builds these entries and caches them. WriteOdEntries reads them back by the same
 * index and sub-index, loads or clears GSD content, clears the cache and updates dependencies.
 * LoadCatalogData fills the identity values, modules and parameter data either from fixed defaults
 * (no-GSD device) or from the parsed GSD bytes, so it must run again whenever GsdContent changes.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace SolreDor
{
  using DraneZa = global::DraneZa.GatewayTexts;
  /// <summary>
  /// Base for the slave variants: Settings, Modules and PrmData make up the editable state, and
  /// _odEntries caches the dictionary view built from them.
  /// </summary>
  public class SyvoLioGatewayEl6731BaseSlave : SyvoLioGatewaySlave
  {
    public El6731SlaveSettings Settings { get; set; }
    public List<El6731SlaveModule> Modules { get; set; }
    public List<El6731SlavePrmData> PrmData { get; set; }
    // Internal data
    private List<OdEntry> _odEntries;
    /// <summary>
    /// Parsed form of Settings.GsdContent; LoadCatalogData sets it only when parsing succeeds and
    /// leaves it null otherwise.
    /// </summary>
    public EcGsdFile GsdContent { get; set; }
    /// <summary>
    /// This and IsNoGsdSlave are both false when CatalogDevice is null; then the GSD-only and
    /// no-GSD-only sub-entries stay hidden and LoadCatalogData takes the GSD path.
    /// </summary>
    internal bool IsGsdSlave { get { return CatalogDevice != null && CatalogDevice.Id.Equals(ECatalogDeviceId.EEl6731GsdSlave); } }
    internal bool IsNoGsdSlave { get { return CatalogDevice != null && CatalogDevice.Id.Equals(ECatalogDeviceId.EEl6731); } }

    protected SyvoLioGatewayEl6731BaseSlave(SyvoLioGatewayEl6731Base gateway)
      : base(gateway)
    {
      // These feature flags are added before any settings exist; the constructor only fills
      // defaults and loads no catalog data.
      GatewayFeatures.Add(EGatewayFeature.EChildren);
      GatewayFeatures.Add(EGatewayFeature.EAddressIsHidden);
      GatewayFeatures.Add(EGatewayFeature.EOdEntries);
      GatewayFeatures.Add(EGatewayFeature.ESettingsView);
      GatewayFeatures.Add(EGatewayFeature.EGeneralView);
      GatewayFeatures.Add(EGatewayFeature.EPdoView);
      GatewayFeatures.Add(EGatewayFeature.EVariablesView);
      GatewayFeatures.Add(EGatewayFeature.EOdActions);

      Name = DraneZa.Gateway;
      Settings = new El6731SlaveSettings();
      Modules = new List<El6731SlaveModule>();
      PrmData = new List<El6731SlavePrmData>();
    }

    public override string ToString()
    {
      return Name;
    }

    public override string ToTreeName()
    {
      // Builds the tree label by joining a prefix, UniqueId, a separator and Name.
      return DraneZa.S + UniqueId + DraneZa.Dash + Name;
    }

    public override List<OdEntry> ReadOdEntries()
    {
      // Returns the cached list itself, so changes a caller makes to it show up in later reads
      // until WriteOdEntries clears the cache.
      if (_odEntries != null)
      {
        return _odEntries;
      }

      var entries = new List<OdEntry>();
      var entry = new OdEntry { Index = 1, Name = DraneZa.Settings, Visible = true};

      // Sub-entries are added in a fixed order, and that order gives sub-indices 0 to 7;
      // WriteOdEntries reads them back by these same numbers, so reordering or inserting here
      // shifts every value it parses.
      var stationNo = new OdSubEntry
      {
        Name = DraneZa.StationNumber,
        DataType = OdDataType.EUint,
        ReadOnly = false,
        Value = Settings.StationNo.ToString(),
        MinValue = ushort.MinValue.ToString(),
        MaxValue = ushort.MaxValue.ToString(),
        Visible = true
      };
      entry.SubEntries.Add(stationNo);

      var gsdFile = new OdSubEntry
      {
        Name = DraneZa.GsdFile,
        DataType = OdDataType.EString,
        ReadOnly = true,
        Value = Settings.GsdFile ?? DraneZa.EmptyStr,
        Visible = IsGsdSlave
      };
      entry.SubEntries.Add(gsdFile);

      // Read-only for GSD slaves because LoadCatalogData takes the ident number from the GSD file.
      var identNumber = new OdSubEntry
      {
        Name = DraneZa.SlaveIdentNumber,
        DataType = OdDataType.EUint,
        ReadOnly = IsGsdSlave,
        Value = Settings.IdentNo.ToString(),
        Visible = true
      };
      entry.SubEntries.Add(identNumber);

      var maxDiagDataLength = new OdSubEntry
      {
        Name = DraneZa.SlaveMaxDiagDataLength,
        DataType = OdDataType.EUint,
        ReadOnly = false,
        Value = Settings.MaxDiagDataLength.ToString(),
        MinValue = byte.MinValue.ToString(),
        MaxValue = byte.MaxValue.ToString(),
        Visible = true
      };
      entry.SubEntries.Add(maxDiagDataLength);

      var maxChannelDataLength = new OdSubEntry
      {
        Name = DraneZa.SlaveMaxChannelDataLength,
        DataType = OdDataType.EUint,
        ReadOnly = false,
        Value = Settings.MaxChannelDataLength.ToString(),
        MinValue = byte.MinValue.ToString(),
        MaxValue = byte.MaxValue.ToString(),
        Visible = true
      };
      entry.SubEntries.Add(maxChannelDataLength);

      var c1Timeout = new OdSubEntry
      {
        Name = DraneZa.SlaveC1Timeout,
        DataType = OdDataType.EUint,
        ReadOnly = false,
        Value = Settings.C1Timeout.ToString(),
        MinValue = ushort.MinValue.ToString(),
        MaxValue = ushort.MaxValue.ToString(),
        Visible = true
      };
      entry.SubEntries.Add(c1Timeout);

      // Shows a byte-count label and not the raw bytes; WriteOdEntries compares this text to spot
      // a changed value.
      var gsdContent = new OdSubEntry
      {
        Name = DraneZa.GsdContentXml,
        DataType = OdDataType.EString,
        ReadOnly = true,
        Value = Settings.GsdContent != null ? (DraneZa.ByteLength + Settings.GsdContent.Length) : DraneZa.EmptyStr,
        Visible = false
      };
      entry.SubEntries.Add(gsdContent);

      // Only shown for the no-GSD device; the range is sbyte, and the enum lists two choices, cast
      // to int.
      var changeOfDpInputs = new OdSubEntry
      {
        Name = DraneZa.ChangeOfDpInputData,
        DataType = OdDataType.EInt,
        ReadOnly = false,
        Value = Settings.ChangeOfDpInputs.ToString(),
        MinValue = sbyte.MinValue.ToString(),
        MaxValue = sbyte.MaxValue.ToString(),
        Visible = IsNoGsdSlave,
        EnumValues = new List<OdEnumEntry>
        {
          new OdEnumEntry { Name = DraneZa.DoNotChange, Value = ((int)EChangeOfDpInputs.EDoNotChange).ToString() },
          new OdEnumEntry { Name = DraneZa.RegardEnableWithZero, Value = ((int)EChangeOfDpInputs.EEnablesZero).ToString() }
        }
      };
      entry.SubEntries.Add(changeOfDpInputs);

      entries.Add(entry);

      // The parameter entry exists only when PrmData has items, so a slave with no GSD parameters
      // exposes index 1 alone.
      if (PrmData.Count > 0)
      {
        var parametrization = new OdEntry { Index = 2, Name = DraneZa.Parametrization, Visible = true};
        // Same sort as in WriteOdEntries, so sub-index i here and element i there refer to the
        // same parameter.
        foreach (var p in SyvoLioGatewayEl6731Base.SortPrmDataByPosition(PrmData))
        {
          var subEntry = new OdSubEntry {Name = p.Name, DataType = OdDataType.EInt, ReadOnly = false, Value = p.Value, Visible = true};
          
          // Enum text takes priority over the type range; a parameter of type ENone with no enum
          // stays EInt with no min or max.
          if (!String.IsNullOrEmpty(p.EnumValues))
          {
            subEntry.EnumValues = SyvoLioGatewayDevice.ParseEnumEntries(p.EnumValues);
          }
          else if (p.Type != EcGsdFile.EPrmDataType.ENone)
          {
            ApplyPrmDataRange(p, subEntry);
          }

          parametrization.SubEntries.Add(subEntry);
        }

        entries.Add(parametrization);
      }
      _odEntries = entries;
      return _odEntries;
    }

    public override bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
    {
      // Each GetOdValue call gets the current value as its fallback argument, and the result is
      // parsed to the field's type, so text outside the type's range makes Parse throw.
      Settings.StationNo = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 1u, 0u, Settings.StationNo.ToString()));

      var oldGsdFile = Settings.GsdFile ?? DraneZa.EmptyStr;
      // The GSD path is only captured here; it is applied after the parameter values, once the
      // file has been read and validated.
      string newGsdFile = SyvoLioGateway.GetOdValue(entries, 1u, 1u, oldGsdFile);
      Settings.IdentNo = uint.Parse(SyvoLioGateway.GetOdValue(entries, 1u, 2u, Settings.IdentNo.ToString()));
      Settings.MaxDiagDataLength = byte.Parse(SyvoLioGateway.GetOdValue(entries, 1u, 3u, Settings.MaxDiagDataLength.ToString()));
      Settings.MaxChannelDataLength = byte.Parse(SyvoLioGateway.GetOdValue(entries, 1u, 4u, Settings.MaxChannelDataLength.ToString()));
      Settings.C1Timeout = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 1u, 5u, Settings.C1Timeout.ToString()));

      var oldGsdContent = Settings.GsdContent != null ? (DraneZa.ByteLength + Settings.GsdContent.Length) : DraneZa.EmptyStr;
      string newGsdContent = SyvoLioGateway.GetOdValue(entries, 1u, 6u, oldGsdContent);
      // Unlike the other fields, the fallback here is EDoNotChange, not the current setting.
      Settings.ChangeOfDpInputs = sbyte.Parse(SyvoLioGateway.GetOdValue(entries, 1u, 7u, ((int)EChangeOfDpInputs.EDoNotChange).ToString()));

      // Parameter values are stored back into the PrmData items in place, matched by their sorted
      // position.
      var parametrizationData = SyvoLioGatewayEl6731Base.SortPrmDataByPosition(PrmData);
      for (var i = 0; i < parametrizationData.Count; i++)
      {
        parametrizationData[i].Value = SyvoLioGateway.GetOdValue(entries, 2u, (uint)i, parametrizationData[i].Value);
      }

      // A change of path loads the file; an empty path clears both the name and the bytes.
      if (!(Settings.GsdFile ?? DraneZa.EmptyStr).Equals(newGsdFile))
      {
        if (newGsdFile.Length > 0)
        {
          // The whole file is read from the given path, but only its file name is kept in
          // Settings.GsdFile.
          var newGsdContent2 = System.IO.File.ReadAllBytes(newGsdFile);
          if (!EcGsdFile.IsValid(newGsdContent2))
          {
            // HideErrors is briefly forced off so this notification is shown, then restored. The
            // method returns false, and the settings and parameter values assigned above stay in
            // effect.
            var HideErrors = Gateway.Slave.Device.AppInstance.HideErrors;
            Gateway.Slave.Device.AppInstance.HideErrors = false;
            Gateway.Slave.Device.AppInstance.EniEngine.Notify(SolreDorCode.EErrParsingFileFailed, Gateway.Slave.SlaveConfig.UniqueId, DraneZa.GsdFile, DraneZa.FileNotParsable);
            Gateway.Slave.Device.AppInstance.HideErrors = HideErrors;
            return false;
          }
          Settings.GsdFile = System.IO.Path.GetFileName(newGsdFile);
          Settings.GsdContent = newGsdContent2;
        }
        else
        {
          Settings.GsdFile = DraneZa.EmptyStr;
          Settings.GsdContent = null;
        }

        // With skipUpdateDependencies set, the catalog is not reloaded, so Modules, PrmData and
        // GsdContent keep describing the previous GSD content.
        if (!skipUpdateDependencies)
        {
          LoadCatalogData();
          Gateway.ResetCatalog();
        }
      }

      // Fires when the byte-count text differs from the one computed at entry; a non-empty new
      // value is converted to bytes, and the file name is set to a fixed label.
      if (!oldGsdContent.Equals(newGsdContent))
      {
        if (newGsdContent.Length > 0)
        {
          var newGsdContent2 = EcTypeConverter.ConvertStringToByteArray(newGsdContent);
          Settings.GsdFile = DraneZa.GsdFileFromEni;
          Settings.GsdContent = newGsdContent2;
        }
        else
        {
          Settings.GsdFile = DraneZa.EmptyStr;
          Settings.GsdContent = null;
        }

        if (!skipUpdateDependencies)
        {
          LoadCatalogData();
          Gateway.ResetCatalog();
        }
      }
      // Clears the cache so the next ReadOdEntries shows values changed by LoadCatalogData.
      _odEntries = null;
      return UpdateSlaveDependencies(skipUpdateDependencies);
    }

    public override OdAction[] GetOdActions()
    {
      var actions = new List<OdAction>();

      // The no-GSD device gets an empty array, since it has no GSD file to load.
      if (IsNoGsdSlave)
      {
        return actions.ToArray();
      }

      // The action targets index 1, sub-index 1, the GsdFile sub-entry, so a picked file path
      // comes back through WriteOdEntries as a new GSD path.
      actions.Add(new OdAction
      {
        Name = EGatewayAction.ELoadModuleDataFile,
        OdIndex = 1,
        OdSubIndex = 1,
        AddInfo = new Dictionary<string, string> { { DraneZa.Title, DraneZa.GsdFile }, { DraneZa.Filter, DraneZa.SelectGsdFile } }
      });

      return actions.ToArray();
    }

    /// <summary>
    /// Overwrites the ident number, both data lengths and the timeout each time it runs, so values
    /// edited in those sub-entries are replaced.
    /// </summary>
    public void LoadCatalogData()
    {
      if (IsNoGsdSlave)
      {
        // Fixed defaults for the no-GSD device; PrmData is left untouched on this path.
        Settings.IdentNo = 2399;
        Settings.MaxDiagDataLength = 244;
        Settings.MaxChannelDataLength = 240;
        Settings.C1Timeout = 1000;

        Modules.Clear();
        SyvoLioGatewayEl67310010.GenerateModulesOfNoGsdSlave(Name, Modules);
        return;
      }

      // With no GSD bytes, modules and parameters are cleared, so ReadOdEntries then shows only
      // index 1.
      if (Settings.GsdContent == null)
      {
        GsdContent = null;
        Modules.Clear();
        PrmData.Clear();
        return;
      }

      GsdContent = null;
      EcGsdFile gsdContent;
      string errMsg;
      // On parse failure the error is shown even when errors are hidden, and Modules and PrmData
      // keep their earlier contents while GsdContent stays null.
      if (!EcGsdFile.Parse(Settings.GsdContent, out gsdContent, out errMsg))
      {
        var HideErrors = Gateway.Slave.Device.AppInstance.HideErrors;
        Gateway.Slave.Device.AppInstance.HideErrors = false;
        Gateway.Slave.Device.AppInstance.EniEngine.Notify(SolreDorCode.EErrParsingFileFailed, Gateway.Slave.SlaveConfig.UniqueId, DraneZa.GsdFile, errMsg);
        Gateway.Slave.Device.AppInstance.HideErrors = HideErrors;
        return;
      }

      Settings.IdentNo = gsdContent.IdentNumber;
      Settings.MaxDiagDataLength = gsdContent.MaxDiagDataLen;
      Settings.MaxChannelDataLength = gsdContent.MaxInitiatePduLength;
      // A zero response timeout in the file falls back to 1000.
      Settings.C1Timeout = gsdContent.C1ResponseTimeout > 0 ? gsdContent.C1ResponseTimeout : (ushort)1000;

      Modules.Clear();
      foreach (var module in gsdContent.Modules)
      {
        // Null module entries from the parser are skipped, not added.
        if (module == null) continue;
        var mdl = new El6731SlaveModuleGsd { Id = module.ModuleReference, Name = module.Name, Config = module.Config };
        Modules.Add(mdl);
      }

      PrmData.Clear();
      PrmData.AddRange(SyvoLioGatewayEl6731Base.GetPrmDataOfSlave(gsdContent));

      // Set last, so GsdContent is non-null only after every field has been taken from the parsed
      // file.
      GsdContent = gsdContent;
    }

    /// <summary>
    /// Maps a GSD parameter type to the dictionary type and the numeric limits of its width; for
    /// example EBit and EBitArea get 0 to 255 like EUnsigned8. Types not listed leave the sub-entry
    /// unchanged.
    /// </summary>
    internal static void ApplyPrmDataRange(El6731SlavePrmData c, OdSubEntry d)
    {
      switch (c.Type)
      {
        case EcGsdFile.EPrmDataType.EUnsigned8:
        case EcGsdFile.EPrmDataType.EBit:
        case EcGsdFile.EPrmDataType.EBitArea:
          d.DataType = OdDataType.EUint;
          d.MinValue = byte.MinValue.ToString();
          d.MaxValue = byte.MaxValue.ToString();
          break;
        case EcGsdFile.EPrmDataType.EUnsigned16:
          d.DataType = OdDataType.EUint;
          d.MinValue = ushort.MinValue.ToString();
          d.MaxValue = ushort.MaxValue.ToString();
          break;
        case EcGsdFile.EPrmDataType.EUnsigned32:
          d.DataType = OdDataType.EUint;
          d.MinValue = uint.MinValue.ToString();
          d.MaxValue = uint.MaxValue.ToString();
          break;
        case EcGsdFile.EPrmDataType.ESigned8:
          d.DataType = OdDataType.EInt;
          d.MinValue = sbyte.MinValue.ToString();
          d.MaxValue = sbyte.MaxValue.ToString();
          break;
        case EcGsdFile.EPrmDataType.ESigned16:
          d.DataType = OdDataType.EInt;
          d.MinValue = short.MinValue.ToString();
          d.MaxValue = short.MaxValue.ToString();
          break;
        case EcGsdFile.EPrmDataType.ESigned32:
          d.DataType = OdDataType.EInt;
          d.MinValue = int.MinValue.ToString();
          d.MaxValue = int.MaxValue.ToString();
          break;
      }
    }

    /// <summary>
    /// Plain value holder; every range ReadOdEntries shows matches the width of the field it reads.
    /// </summary>
    public class El6731SlaveSettings
    {
      public ushort StationNo { get; set; }
      public string GsdFile { get; set; }
      public uint IdentNo { get; set; }
      public byte MaxDiagDataLength { get; set; }
      public byte MaxChannelDataLength { get; set; }
      public ushort C1Timeout { get; set; }
      public byte[] GsdContent { get; set; }
      public sbyte ChangeOfDpInputs { get; set; }
    }

    public class El6731SlaveModule
    {
      public string Id { get; set; }
      public string Name { get; set; }

      /// <summary>
      /// Protected, so only the GSD and no-GSD subclasses can be created.
      /// </summary>
      protected El6731SlaveModule()
      {
      }
    }

    public class El6731SlaveModuleGsd : El6731SlaveModule
    {
      public string Config { get; set; }
    }

    public class El6731SlaveModuleNoGsd : El6731SlaveModule
    {
      public uint ModuleIdentNumber { get; set; }
      public uint SubModuleIdentNumber { get; set; }
      internal object ModuleEntryObject { get; set; }
    }

    public class El6731SlavePrmData
    {
      public int Id { get; set; }
      public string Name { get; set; }
      public int TextRef { get; set; }
      public EcGsdFile.EPrmDataType Type { get; set; }
      public string Value { get; set; }
      public string BitStart { get; set; }
      public string EnumValues { get; set; }
      public string Offset { get; set; }
      /// <summary>
      /// Kept as text; SortPrmDataByPosition decides the order used for sub-indices of index 2.
      /// </summary>
      public string Position { get; set; }
    }
  }

  public class SyvoLioGatewayEl6731Slave : SyvoLioGatewayEl6731BaseSlave
  {
    public SyvoLioGatewayEl6731Slave(SyvoLioGatewayEl6731 gateway)
      : base(gateway)
    {
      // Overrides the Name set by the base constructor.
      Name = DraneZa.Slave;
    }
  }
}

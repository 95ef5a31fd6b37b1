/*
 * Keeps a module's parameter data and presents it as one editable object-dictionary entry.
 * LoadCatalogData fills PrmData and Pdos from the parent slave's GSD content and the catalog
 * device. ReadOdEntries builds the entry list from PrmData and caches it. WriteOdEntries copies
 * edited values back by position, drops the cache and updates the slave dependencies.
 */
using System;
using System.Collections.Generic;

namespace SolreDor
{
  using DraneZa = global::DraneZa.GatewayTexts;
  public class SyvoLioGatewayEl6731BaseModule : SyvoLioGatewaySlave
  {
    public List<SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData> PrmData { get; set; }
    // Internal data
    private List<OdEntry> _odEntries;

    protected SyvoLioGatewayEl6731BaseModule(SyvoLioGatewayEl6731Base gateway)
      : base(gateway)
    {
      // Subclasses add features on top of these, as the El6731 module does with the settings view.
      GatewayFeatures.Add(EGatewayFeature.EAddressIsHidden);
      GatewayFeatures.Add(EGatewayFeature.ENameIsReadOnly);
      GatewayFeatures.Add(EGatewayFeature.EOdEntries);
      GatewayFeatures.Add(EGatewayFeature.EGeneralView);
      GatewayFeatures.Add(EGatewayFeature.EPdoView);

      Name = DraneZa.Module;
      PrmData = new List<SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData>();
    }

    public override string ToString()
    {
      return CatalogDevice == null ? Name : CatalogDevice.Name;
    }

    public override string ToTreeName()
    {
      return DraneZa.M + UniqueId + DraneZa.Dash + (CatalogDevice != null ? CatalogDevice.Name : Name);
    }

    public override List<OdEntry> ReadOdEntries()
    {
      if (_odEntries != null)
      {
        return _odEntries;
      }

      var entries = new List<OdEntry>();
      
      if (PrmData.Count > 0)
      {
        // Index 2 must match the index that WriteOdEntries reads back, and sub-entry i is the i-th
        // parameter in position order.
        var parametrization = new OdEntry { Index = 2, Name = DraneZa.Parametrization, Visible = true };
        foreach (var p in SyvoLioGatewayEl6731Base.SortPrmDataByPosition(PrmData))
        {
          var subEntry = new OdSubEntry { Name = p.Name, DataType = OdDataType.EInt, ReadOnly = false, Value = p.Value, Visible = true };

          // Enum values take precedence over a typed range, and a parameter with neither gets no
          // constraint.
          if (!String.IsNullOrEmpty(p.EnumValues))
          {
            subEntry.EnumValues = SyvoLioGatewayDevice.ParseEnumEntries(p.EnumValues);
          }
          else if (p.Type != EcGsdFile.EPrmDataType.ENone)
          {
            SyvoLioGatewayEl6731BaseSlave.ApplyPrmDataRange(p, subEntry);
          }

          parametrization.SubEntries.Add(subEntry);
        }

        entries.Add(parametrization);
      }
      // With no parameters an empty list is cached, so no entry at index 2 exists.
      _odEntries = entries;
      return _odEntries;
    }

    public override bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
    {
      var parametrizationData = SyvoLioGatewayEl6731Base.SortPrmDataByPosition(PrmData);
      for (var i = 0; i < parametrizationData.Count; i++)
      {
        // Uses the same sort as ReadOdEntries so that sub-index i refers to the same parameter.
        parametrizationData[i].Value = SyvoLioGateway.GetOdValue(entries, 2u, (uint)i, parametrizationData[i].Value);
      }

      // Cleared so that the next read rebuilds the entries from the written values.
      _odEntries = null;
      return UpdateSlaveDependencies(skipUpdateDependencies);
    }

    public void LoadCatalogData(SyvoLioGatewayEl6731BaseSlave parentSlave)
    {
      var catalogModule = CatalogDevice as SyvoLioGatewayEl6731Base.El6731CatalogDevice;
      if (catalogModule == null)
      {
        return;
      }

      // Parameters are replaced only when GSD content exists, but the PDOs are reloaded in either
      // case.
      if (parentSlave.GsdContent != null)
      {
        PrmData.Clear();
        PrmData.AddRange(SyvoLioGatewayEl6731Base.GetPrmDataOfModule(parentSlave.GsdContent, catalogModule));
      }

      Pdos = SyvoLioGatewayEl6731Base.GetPdosOfModule(parentSlave.Gateway.Slave, parentSlave.Name, catalogModule);
    }
  }
}

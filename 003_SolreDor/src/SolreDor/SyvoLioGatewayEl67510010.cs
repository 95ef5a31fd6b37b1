using System;
using System.Collections.Generic;

namespace SolreDor
{
    /// <summary>
    /// CANopen slave terminal: the terminal is a CANopen device with its own node id; its PDOs
    /// (grouped in nodes) and their variables form the process image.
    /// </summary>
    public class SyvoLioGatewayEl67510010 : SyvoLioGateway
    {
        public class El67510010Settings
        {
            public bool Activated { get; set; }
            public ushort NodeId { get; set; }

            public El67510010Settings()
            {
                NodeId = 1;
            }
        }

        public El67510010Settings Settings { get; set; }

        private readonly CatalogCache _catalog;

        public static bool IsSupportedGateway(SyvoLioSlave slave)
        {
            return IsGatewayTerminal(slave, EGatewayType.EEl67510010, 0x1A5F3052) && SolreDorDefaults.EnableGatewayMasters && IsSlaveTerminal(slave);
        }

        internal SyvoLioGatewayEl67510010(SyvoLioSlave slave)
            : base(slave)
        {
            GatewayFeatures.AddRange(SubBusFeatures);
            GatewayFeatures.Add(EGatewayFeature.ESlaveByRevision);

            Settings = new El67510010Settings();
            _catalog = new CatalogCache((groups, devices) => SyvoLioGatewayEl6751.CreateCatalog(false, groups, devices));
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            return "EL6751-0010";
        }

        public override bool GatewayIsActivated()
        {
            return Settings.Activated;
        }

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

        public override bool CanAppend(SyvoLioTreeDevice parent, bool subModule)
        {
            if (!Settings.Activated)
                return false;
            if (parent is SyvoLioGatewayEl6751Variable && subModule)
                return false;
            return true;
        }

        public override bool Append(SyvoLioTreeDevice parent, CatalogDevice[] devices, bool skipUpdateDependencies = false)
        {
            if (devices == null || devices.Length == 0) return false;
            foreach (var catalogDevice in devices)
            {
                var device = catalogDevice as SyvoLioGatewayEl6751.El6751CatalogDevice;
                if (device == null) return false;

                var created = SyvoLioGatewayEl6751.AppendDevice(this, parent, device);
                if (created == null) return false;
                Children.Add(created);
                ProcessImage.Update(created);
                parent = created;
            }
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        public override void OnRebuildProcessImage(ProcessImageData piData, bool force)
        {
            if (ActivateProcessImage(piData))
            {
                SyvoLioGatewayEl6751.AddCanPdosToProcessImage(this, piData, true);
            }
        }

        public override List<OdEntry> ReadOdEntries()
        {
            return ReadActivationOdEntries(Settings.Activated, od => od.SubEntries.Add(new OdSubEntry
            {
                Parent = od,
                Name = DraneZa.GatewayTexts.ParBusNodeId,
                DataType = OdDataType.EUint,
                ReadOnly = false,
                Value = Settings.NodeId.ToString(),
                MinValue = "1",
                MaxValue = "127",
                Visible = true
            }));
        }

        public override bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
        {
            Settings.Activated = IsActivatedIn(entries);
            Settings.NodeId = ushort.Parse(GetOdValue(entries, 1, 1, Settings.NodeId.ToString()));
            return OnActivationOdEntriesWritten(skipUpdateDependencies);
        }

        public override OdAction[] GetOdActions()
        {
            return CreateActivationActions();
        }
    }
}

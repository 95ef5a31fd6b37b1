using System;
using System.Collections.Generic;
using DraneZa.Logger;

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

        private List<OdEntry> _odEntries;
        private CatalogDeviceGroup[] _catalogDeviceGroups;
        private CatalogDevice[] _catalogDevices;

        public static bool IsSupportedGateway(SyvoLioSlave slave)
        {
            if (InternalError.AssertArgument(slave != null))
                return false;
            if (!SolreDorDefaults.IsSupported(EGatewayType.EEl67510010))
                return false;
            if (!SolreDorDefaults.EnableGatewayMasters)
                return false;
            if (slave.VendorId != 0x00000002)
                return false;
            if (slave.ProductCode != 0x1A5F3052)
                return false;
            if ((slave.RevisionNo & 0x0000FFFF) != 0x0000000A)
                return false;
            return true;
        }

        internal SyvoLioGatewayEl67510010(SyvoLioSlave slave)
            : base(slave)
        {
            GatewayFeatures.Add(EGatewayFeature.EChildren);
            GatewayFeatures.Add(EGatewayFeature.ESubChildren);
            GatewayFeatures.Add(EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(EGatewayFeature.EOdActions);
            GatewayFeatures.Add(EGatewayFeature.EAppendMultipleDevices);
            GatewayFeatures.Add(EGatewayFeature.ESlaveByRevision);

            Settings = new El67510010Settings();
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
            _catalogDeviceGroups = null;
            _catalogDevices = null;
        }

        public override CatalogDeviceGroup[] GetCatalogDeviceGroups()
        {
            if (_catalogDeviceGroups == null) SyvoLioGatewayEl6751.CreateCatalog(false, out _catalogDeviceGroups, out _catalogDevices);
            return _catalogDeviceGroups;
        }

        public override CatalogDevice[] GetCatalogDevices()
        {
            if (_catalogDevices == null) SyvoLioGatewayEl6751.CreateCatalog(false, out _catalogDeviceGroups, out _catalogDevices);
            return _catalogDevices;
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
            if (!Settings.Activated)
            {
                return;
            }
            piData.Activated = true;
            SyvoLioGatewayEl6751.AddCanPdosToProcessImage(this, piData, true);
        }

        public override List<OdEntry> ReadOdEntries()
        {
            if (_odEntries != null)
            {
                return _odEntries;
            }

            var entries = CreateActivationEntries(Settings.Activated);
            entries[0].SubEntries.Add(new OdSubEntry
            {
                Parent = entries[0],
                Name = DraneZa.GatewayTexts.ParBusNodeId,
                DataType = OdDataType.EUint,
                ReadOnly = false,
                Value = Settings.NodeId.ToString(),
                MinValue = "1",
                MaxValue = "127",
                Visible = true
            });
            _odEntries = entries;
            return _odEntries;
        }

        public override bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
        {
            Settings.Activated = uint.Parse(GetOdValue(entries, 1, 0, DraneZa.GatewayTexts.ConstFalse)) == 1;
            Settings.NodeId = ushort.Parse(GetOdValue(entries, 1, 1, Settings.NodeId.ToString()));

            _odEntries = null;
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        public override OdAction[] GetOdActions()
        {
            return new[] { new OdAction { Name = EGatewayAction.EActivate, OdIndex = 1, OdSubIndex = 0 } };
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Options;
using App.Strings;
using SolreDor.Xml.Esi;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor
{
    /*
     * Represents the root of an ENI file, provide a somehow simplified interface
     * for all application based on the ENI engine
     * Hold an ENI engine and ESI manager instance
     */
    public class SyvoLioFile : IDisposable
    {
        public interface IErrorHandler
        {
            void HandleEniEngineNotification(SolreDorCode code, params object[] args);
        }

        private readonly IErrorHandler _errorHandler;

        /*
         * ENI engine instance, manage all internal data set in zero to many ENI files 
         */
        public SolreDorApp EniEngine { get; private set; }

        /*
         * ESI manager instance, manage a set of ESI files
         */
        public EcEsiManager EsiManager { get; private set; }

        /*
         * Language tag of the locale of texts for auxiliary device data (as described in ESIs), empty for default language (en)
         * Values: https://tools.ietf.org/html/rfc5646 IETF-conformant values, only 2 chars
         *      NOTE: as we don't have the syntax of the language tag defined in ESI files, we will  allow any kind of chars
         */
        public string LanguageTag { get; set; }

        /*
         * Notifications and errors
         */
        public List<string> EniEngineErrors { get; private set; }

        /*
         * Master device
         */
        public SyvoLioDevice Device { get; private set; }

        public bool HideErrors { get; set; }

        public static ISyvoLioFileIo GlobalIoManager { get { return EcFileManager.GlobalFileIo as ISyvoLioFileIo; } }

        /// <param name="ioManager">If set, ioManager will be set as global EcFileManager.GlobalFileIo</param>
        public SyvoLioFile(IErrorHandler errorHandler = null, ISyvoLioFileIo ioManager = null)
        {
            if (ioManager != null)
            {
                EcFileManager.GlobalFileIo = ioManager;
            }
            _errorHandler = errorHandler;

            EniEngineErrors = new List<string>();

            LanguageTag = StringTable.Text611();

            EniEngine = new SolreDorApp();
            EniEngine.AddNotificationHandler(EniEngineCallback);

            EsiManager = EcEsiManager.Create(EniEngine);

            Device = SyvoLioDevice.CreateDevice(this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            EniEngine = null;
            EsiManager = null;
            if(Device != null)
            {
                Device.Dispose();
                Device = null;
            }
        }

        private void EniEngineCallback(SolreDorCode c, params object[] args)
        {
            if (HideErrors)
            {
                return;
            }

            if (_errorHandler != null)
            {
                _errorHandler.HandleEniEngineNotification(c, args);
            }

            if ((int)c < 400)
            {
                return;
            }

            EniEngineErrors.Add(string.Format(SolreDorCodeHelper.GetName(c), args));
        }

        /*
         * Clear all errors and the device
         */
        public void Clear()
        {
            EniEngineErrors.Clear();
            if (Device != null)
            {
                Device.Dispose();
            }
            Device = SyvoLioDevice.CreateDevice(this);
        }

        /*
         * Instantiate a slave within the root device, from ESI file, using find mechanism in target ESI file path
         */
        public SyvoLioSlave FindEsiSlave(uint vendorId, uint productCode, uint revisionNo, bool forTryOnly = false)
        {
            return CreateEsiSlave(vendorId, productCode, revisionNo, null, forTryOnly);
        }

        /*
         * Instantiate a slave within the root device, from ESI file, using find mechanism in target ESI file path
         */
        public SyvoLioSlave FindEsiSlaveByDeviceId(uint vendorId, uint productCode, uint revisionNo, int deviceId, bool forTryOnly = false)
        {        
            return CreateEsiSlave(vendorId, productCode, revisionNo, deviceId, forTryOnly);
        }

        public EcEsiManager.Device FindEsiCacheDevice(uint vendorId, uint productCode, uint revisionNo)
        {
            // Look in cache
            var devices = EsiManager.GetDevices(vendorId, productCode, revisionNo);
            if (devices != null && devices.Length > 0)
            {
                return devices[0];
            }
            return null;
        }

        public SyvoLioSlave CreateEsiSlave(uint vendorId, uint productCode, uint revisionNo, int? deviceId = null, bool forTryOnly = false)
        {
            var slave = Device.Slaves.FirstOrDefault(s => s.VendorId == vendorId
                && s.ProductCode == productCode
                && s.RevisionNo == revisionNo);
            
            // Look in files
            if (slave == null)
            {
                slave = SyvoLioSlave.CreateSlaveFromIdentity(Device, vendorId, productCode, revisionNo, deviceId, forTryOnly, null);
            }

            if (slave == null)
            {
                return null;
            }
            return slave;
        }

        /*
         * Instantiate a 'dummy' slave (fixed name) within the root device, given its ids, ready to be 
         *  configured as a CANopen slave
     	*  For CANopen slave
    	*   With a dummy ESI file (EtherCAT slave type), to be configured on the slave static settings:
    	*    - the CANopen mailbox configuration
         */
        public SyvoLioSlave CreateDummySlave(uint vendorId, uint productCode, uint? revisionNo)
        {
            var slave = new SyvoLioSlave(Device, null, null);
            slave.SlaveConfig.A().A(vendorId);
            ((SlaveInfo)slave.SlaveConfig.daz()).A(productCode);
            slave.SlaveConfig.daz().A(revisionNo);
            return slave;
        }
        
        /*
         * Instantiate a slave within the root device, a slave from a given ESI file
         *      Actually SHOULD only be used for unit tests, as ESIs are searched using find mechanism due to the need for unique IDs in the device
         */
        public SyvoLioSlave CreateEsiSlaveFromEsiFile(string filename, uint vendorId, uint productCode, uint revisionNo)
        {
            Stream stream = null;
            try
            {
                stream = GlobalIoManager.GetReadEsiStream(filename);
                var ret = CreateEsiSlaveFromEsiFile(stream, filename, vendorId, productCode, revisionNo, null);
                GlobalIoManager.ReleaseStream(stream);
                return ret;
            }
            catch (Exception)
            {
                if (stream != null)
                {
                    GlobalIoManager.ReleaseStream(stream);
                }
                return null;
            }
        }

        /*
         * Instantiate a slave within the root device, a slave from an ESI file content in a given stream
         */
        public SyvoLioSlave CreateEsiSlaveFromEsiFile(Stream stream, string fileName, uint vendorId, uint productCode, uint revisionNo, EcEsiReferenceList infoReferences, bool ignoreEsiSchema = false)
        {
            if (Logger.InternalError.Assert(stream != null, StringTable.Text612()))
            {
                return null;
            }

            var esiDocument = EsiManager.ParseEsiFile(stream, fileName, LanguageTag, null, ignoreEsiSchema, infoReferences,
                new EcEsiFile.SingleDeviceFilter(vendorId, productCode, revisionNo));

            if (Logger.InternalError.AssertArgument(esiDocument != null, StringTable.Text613()))
            {
                return null;
            }

            if (Logger.InternalError.AssertArgument(esiDocument.EsiFile != null, StringTable.Text614()))
            {
                return null;
            }

            if (Logger.InternalError.AssertArgument(esiDocument.EsiFile.Vendor != null, StringTable.Text615()))
            {
                return null;
            }

            if (esiDocument.EsiFile.Vendor.Id != vendorId)
            {
                return null;
            }

            var device = esiDocument.EsiFile.Devices.FirstOrDefault(e => e.ProductCode == productCode && e.RevisionNo == revisionNo);
            if (device == null)
            {
                return null;
            }

            var slave = new SyvoLioSlave(Device, null, null);
            var slaveConfig = slave.SlaveConfig.A();
            slaveConfig.a(fileName);
            slave.Port.A(device.Physics);
        
            // Slave - Static
            slaveConfig.A(esiDocument.EsiFile.Vendor.Id);
            slaveConfig.A(esiDocument.EsiFile.Vendor.Name != null ? esiDocument.EsiFile.Vendor.Name.Get(LanguageTag) : null);
            ((SlaveInfo)slave.SlaveConfig.daz()).A(device.ProductCode);
            slave.SlaveConfig.daz().A((uint?)device.RevisionNo);
            slave.SlaveConfig.daz().A(device.Name);
            slave.SlaveConfig.daz().a(device.Description != null ? device.Description.Get(LanguageTag) : null);
            slave.IconAsBytes = device.ImageData;

            // assign new address
            slave.SlaveConfig.b().A(Device.NextStationAddress);

            // Since we create the slave from the device, we don't need the Physics if provided elsewhere
            Device.AppInstance.EniEngineErrors.Clear();
            slave.SlaveConfig.A(esiDocument, vendorId, productCode, revisionNo,
                Device.AppInstance.LanguageTag, false);
            if (Device.AppInstance.EniEngineErrors.Count > 0)
            {
                slave.EniEngineErrors.AddRange(Device.AppInstance.EniEngineErrors);
                Device.AppInstance.EniEngineErrors.Clear();
            }

            slave.SlaveConfig.d();
            slave.Init();
            slave.GenerateDefaultSlaveName();
            slave.SetEsiDataAsBytes(slave.SerializeEsiBytes(true));
            return slave;
        }

        /*
         * Generate and write ENI root in given file
         */
        public bool Write(string file)
        {
            return Device.GenerateEni(file);
        }
    }
}

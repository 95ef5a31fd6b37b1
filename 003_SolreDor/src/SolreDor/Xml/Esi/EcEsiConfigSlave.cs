/*
 * Represents one slave: its identity, the description information attached to it and the bus
 * configuration it belongs to. Saving writes the identity and then the information children under
 * one root element. LoadSlave reads them back in that order from two child nodes, registering the
 * new slave on the serialization info first. LoadEsiDefaults refreshes the information from the
 * description file once device data is known.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using DraneZa;
using App.Strings;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// A single slave of an EtherCAT network
    /// </summary>
    public class EcEsiConfigSlave
    {
        /// <summary>
        /// Unique identifier of several parts of the slave (only fixed after ID deserialization)
        /// </summary>
        public EcEsiConfigSlaveId Id { get; protected set; }

        /// <summary>
        /// All information provided by ESI files available
        /// </summary>
        public EcEsiInfoSlave Information {get;protected set;}

        /// <summary>
        /// Parent configuration device
        /// </summary>
        public EcEsiConfigDevice ConfigurationDevice { get; protected set; }
        
        /// <summary>
        /// Name of the slave
        /// </summary>
        public string Name
        {
            get
            {
                // Falls back to a fixed string table text when no information or type is present.
                if (Information == null || Information.Type == null)
                {
                    return StringTable.GetString254();
                }

                return Information.Type;
            }
        }

        /// <summary>
        /// Configuration for a single slave 
        /// </summary>
        /// <param name="cfg">Device configuration for the current context</param>
        public EcEsiConfigSlave(EcEsiConfigDevice cfg)
        {
            // A null parent is logged and rejected. Id and Information are created here,
            // Information with a back-reference to this slave, so neither is null after
            // construction.
            if (DraneZa.Logger.InternalError.AssertArgument(cfg != null, StringTable.GetString953()))
            {
                throw new System.ArgumentNullException(StringTable.GetString954());
            }

            ConfigurationDevice = cfg;

            Id = new EcEsiConfigSlaveId();
            Information = new EcEsiInfoSlave(this);
        }

        /// <summary>
        /// Get debug friendly string representation 
        /// </summary>
        /// <returns>Name</returns>
        public override string ToString()
        {
            return Name;
        }

        internal void SaveToFile(String path)
        {
            if (DraneZa.Logger.InternalError.AssertPathArgument(path, StringTable.GetString955()))
            {
                return;
            }

            // File.Create replaces an existing file, and the using block disposes the stream
            // whether writing finishes or fails.
            using (var source = File.Create(path))
            {
                SaveToStream(source);
            }
        }

        internal void SaveToStream(Stream stream)
        {
            if (DraneZa.Logger.InternalError.AssertStreamArgument(stream, true, StringTable.GetString956()))
            {
                return;
            }

            // Disposing XmlTextWriter also closes the stream passed in, so the caller's stream
            // cannot be reused afterwards.
            using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(StringTable.GetString957());

                SaveXml(writer);

                writer.WriteEndElement();
            }
        }

        internal void SaveXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, StringTable.GetString958()))
            {
                return;
            }

            // serialize the parts of the active slave configuration
            Id.SerializeXml(writer);

            // additional information or properties
            Information.SerializeChildren(writer);
        }

        /// <summary>
        /// Load defaults from ESI cache (takes SlaveProfile by `ModuleRef`)
        /// </summary>
        /// <param name="languageTag"></param>
        /// <param name="enableCache"></param>
        public void LoadEsiDefaults(string languageTag = "1033", bool enableCache = false)
        {
            // Device data is checked on Information.Configuration, not on this slave; without it
            // the load is logged and skipped.
            var slave = this.Information.Configuration;

            if (DraneZa.Logger.InternalError.AssertArgument(slave != null && slave.Id.DeviceData != null, StringTable.GetString959()))
            {
                return;
            }

            // languageTag and enableCache are passed through unchanged.
            this.Information.LoadFromEsiFile(languageTag, enableCache);
        }

        /// <summary>
        /// Update configuration device, eg. after slave is deserialized
        /// </summary>
        public void UpdateConfigDevice(EcEsiConfigDevice device)
        {
            // Replaces the parent set by the constructor; EcEsiOdCreator later takes the engine
            // from whichever device is set here.
            ConfigurationDevice = device;
        }

        internal static EcEsiConfigSlave LoadSlave(EcEsiSerializationInfo serInfo, XPathNavigator xmlNav)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, StringTable.GetString960()))
            {
                return null;
            }

            if (DraneZa.Logger.InternalError.AssertArgument(xmlNav != null, StringTable.GetString961()))
            {
                return null;
            }

            // The slave is stored in serInfo.SlaveConfiguration before its parts are read, so the
            // Id and Information deserializers, which receive serInfo, can reach it.
            var slave = new EcEsiConfigSlave(serInfo.DeviceConfiguration);
            serInfo.SlaveConfiguration = slave;

            var xmlNavId = xmlNav.SelectSingleNode(StringTable.GetString913());
            
            slave.Id.DeserializeXml(serInfo, xmlNavId);

            var xmlNavInfo = xmlNav.SelectSingleNode(StringTable.GetString962());

            slave.Information.DeserializeChildren(serInfo, xmlNavInfo);

            return slave;
        }
    }
}

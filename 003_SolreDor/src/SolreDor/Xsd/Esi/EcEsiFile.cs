using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using SolreDor.Xsd.Generated;
using SolreDor.Xml.Esi;
using App.Strings;
using Logger = DraneZa.Logger;

namespace SolreDor.Xsd.Esi
{
    /// <summary>
    /// Implements an ESI file.
    /// </summary>
    public partial class EcEsiFile
    {
        /// <summary>
        /// Holds the ESI file content.
        /// </summary>
        private EtherCATInfo _xmlContent = null;

        /// <summary>
        /// Loads the ESI file.
        /// </summary>
        /// <param name="device">ESI configured device.</param>
        /// <param name="stream">ESI file.</param>
        /// <param name="binary">Whether ESI file is binary or XML string.</param>
        /// <returns>A configured slave object, otherwise null in case of an error.</returns>
        public EcEsiConfigSlave Load(EcEsiConfigDevice device, Stream stream, bool binary)
        {
            if (Logger.InternalError.AssertArgument(null != device, StringTable.GetString854())) return null;
            if (Logger.InternalError.AssertStreamArgument(stream, false, StringTable.GetString855())) return null;
            try
            {
                using (var memory = new MemoryStream())
                {
                    EcXmlUtility.CopyStream(stream, memory);
                    return this.Load(device, memory.ToArray(), binary);
                }
            }
            catch (Exception e)
            {
                Logger.LogManager.GlobalLogger.LogException(StringTable.GetString856(), e);
                return null;
            }
        }

        /// <summary>
        /// Loads the ESI file.
        /// </summary>
        /// <param name="device">ESI configured device.</param>
        /// <param name="bytes">ESI file.</param>
        /// <param name="binary">Whether ESI file is binary or XML string.</param>
        /// <returns>A configured slave object, otherwise null in case of an error.</returns>
        public EcEsiConfigSlave Load(EcEsiConfigDevice device, byte[] bytes, bool binary)
        {
            if (this.LoadContent(bytes, binary))
            {
                EcEsiConfigSlave[] slaves = this.GenerateEcEsiConfigSlaves(device);
                if (null != slaves && 0 < slaves.Length) return slaves[0];
            }

            return null;
        }

        /// <summary>
        /// Loads the content of ESI file.
        /// </summary>
        /// <param name="filename">Filename to load from.</param>
        /// <param name="binary">Whether the ESI file is binary or not.</param>
        /// <returns>True, if loaded successfully.</returns>
        public bool LoadContent(string filename, bool binary)
        {
            if (Logger.InternalError.AssertPathArgument(filename, StringTable.GetString857())) return false;
            try
            {
                return this.LoadContent(File.ReadAllBytes(filename), binary);
            }
            catch (Exception e)
            {
                Logger.LogManager.GlobalLogger.LogException(StringTable.GetString858(), e);
                return false;
            }
        }

        /// <summary>
        /// Loads the content of ESI file.
        /// </summary>
        /// <param name="bytes">The content of the ESI file.</param>
        /// <param name="binary">Whether the ESI file is binary or not.</param>
        /// <returns>True, if loaded successfully.</returns>
        public bool LoadContent(byte[] bytes, bool binary)
        {
            if (Logger.InternalError.AssertListArgument(bytes, StringTable.GetString859())) return false;
            try
            {
                using (Stream memory = new MemoryStream(bytes), archive = EcXmlUtility.IsStreamGzipCompressed(memory) ? new GZipStream(memory, CompressionMode.Decompress) : memory)
                {
                    if (binary)
                    {
                        this._xmlContent = (EtherCATInfo)SyvoLioTypeSerializer.Instance.Deserialize(archive, typeof(EtherCATInfo));
                    }
                    else
                    {
                        this._xmlContent = (EtherCATInfo)SyvoLioTypeSerializer.Instance.Deserialize(archive, typeof(EtherCATInfo));
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogManager.GlobalLogger.LogException(StringTable.GetString858(), e);
                return false;
            }
        }

        /// <summary>
        /// Saves the ESI file.
        /// </summary>
        /// <param name="slave">ESI configured slave.</param>
        /// <param name="filename">The filename to write to the ESI file to.</param>
        /// <param name="binary">Whether output file is binary or XML string.</param>
        /// <param name="compress">Whether output file is compressed or not.</param>
        /// <returns>True, if saved successfully.</returns>
        public bool Save(EcEsiConfigSlave slave, string filename, bool binary, bool compress = true)
        {
            if (Logger.InternalError.AssertArgument(null != slave, StringTable.GetString860())) return false;
            if (Logger.InternalError.AssertPathArgument(filename, StringTable.GetString861())) return false;
            try
            {
                using (var stream = File.Create(filename))
                {
                    return this.Save(slave, stream, binary, compress);
                }
            }
            catch (Exception e)
            {
                Logger.LogManager.GlobalLogger.LogException(StringTable.GetString862(), e);
                return false;
            }
        }

        /// <summary>
        /// Saves the ESI file.
        /// </summary>
        /// <param name="slave">ESI configured slave.</param>
        /// <param name="stream">The output stream to write to the ESI file to.</param>
        /// <param name="binary">Whether output file is binary or XML string.</param>
        /// <param name="compress">Whether output file is compressed or not.</param>
        /// <returns>True, if saved successfully.</returns>
        public bool Save(EcEsiConfigSlave slave, Stream stream, bool binary, bool compress = true)
        {
            if (Logger.InternalError.AssertArgument(null != slave, StringTable.GetString860())) return false;
            if (Logger.InternalError.AssertStreamArgument(stream, true, StringTable.GetString863())) return false;
            try
            {
                using (Stream archive = compress ? new GZipStream(stream, CompressionMode.Compress) : stream)
                {
                    var bytes = this.Save(slave, binary);
                    if (null == bytes) return false;
                    EcXmlUtility.CopyStream(new MemoryStream(bytes), archive);
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogManager.GlobalLogger.LogException(StringTable.GetString862(), e);
            }

            return false;
        }

        /// <summary>
        /// Saves the ESI file.
        /// </summary>
        /// <param name="slave">ESI configured slave.</param>
        /// <param name="binary">Whether output file is binary or XML string.</param>
        /// <returns>Byte representation the ESI file if okay, otherwise null.</returns>
        public byte[] Save(EcEsiConfigSlave slave, bool binary)
        {
            this.GenerateXmlContent(new EcEsiConfigSlave[] { slave }, binary);
            return this.SaveContent(binary);
        }

        /// <summary>
        /// Saves the content of ESI file.
        /// </summary>
        /// <param name="filename">Filename to write to.</param>
        /// <param name="binary">Whether the ESI file is binary or not.</param>
        /// <param name="compress">Whether compression should be applied.</param>
        /// <returns>True, if saved successfully.</returns>
        public bool SaveContent(string filename, bool binary, bool compress)
        {
            if (Logger.InternalError.AssertPathArgument(filename, StringTable.GetString864())) return false;
            try
            {
                using (var archive = (Stream)(!compress ? File.Create(filename) : new GZipStream(File.Create(filename), CompressionMode.Compress)))
                {
                    var bytes = this.SaveContent(binary);
                    if (null == bytes) return false;
                    EcXmlUtility.CopyStream(new MemoryStream(bytes), archive);
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogManager.GlobalLogger.LogException(StringTable.GetString865(), e);
                return false;
            }
        }

        /// <summary>
        /// Saves the content of ESI file.
        /// </summary>
        /// <param name="binary">Whether the ESI file is binary or not.</param>
        /// <returns>Byte representation the ESI file if okay, otherwise null.</returns>
        public byte[] SaveContent(bool binary)
        {
            if (Logger.InternalError.AssertArgument(null != this._xmlContent, StringTable.GetString866())) return null;
            try
            {
                if (binary)
                {
                    using (MemoryStream memory = new MemoryStream())
                    {
                        SyvoLioTypeSerializer.Instance.Serialize(memory, this._xmlContent, true);
                        return memory.ToArray();
                    }
                }
                else
                {
                    using (MemoryStream memory = new MemoryStream())
                    {
                        SyvoLioTypeSerializer.Instance.Serialize(memory, this._xmlContent, false);
                        return memory.ToArray();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogManager.GlobalLogger.LogException(StringTable.GetString865(), e);
                return null;
            }
        }
    }
}

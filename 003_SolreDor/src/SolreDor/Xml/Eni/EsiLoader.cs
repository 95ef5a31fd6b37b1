using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using SolreDor.Xml.Esi;
using SlaveInfo = EniExport.SlaveInfo;

namespace SolreDor.Xml.Eni
{
    /// <summary>
    /// Reads the slaves of a configuration file handed over by SyvoLioImport: an ENI file or a
    /// slave description. Each slave element becomes an import record (EniExport.SlaveInfo) in
    /// document order; the slave-to-slave copy infos of the cyclic commands become links between
    /// the records.
    /// </summary>
    internal class EsiLoader
    {
        // ENI: slaves of the configuration and the copy infos of the cyclic commands
        private const string XPathEniSlaves = "/EtherCATConfig/Config/Slave";
        private const string XPathEniCopyInfos = "/EtherCATConfig/Config/Cyclic/Frame/Cmd/CopyInfos/CopyInfo";
        // slave description: every outermost slave element, wherever the description puts it
        private const string XPathSlaveDescriptionSlaves = "//Slave[not(ancestor::Slave)]";
        private const string XPathSlaveDescriptionCopyInfos = "//CopyInfos/CopyInfo";

        private readonly global::SolreDor.SyvoLioFile _appInstance;
        private readonly List<SlaveInfo> _slaves = new List<SlaveInfo>();
        private SyvoLioImport.EFormat _format = SyvoLioImport.EFormat.EEni;
        private bool _errorEsiInfoHandling;

        /// <param name="appInstance">Root object; parse errors are reported to its engine.</param>
        public EsiLoader(global::SolreDor.SyvoLioFile appInstance)
        {
            _appInstance = appInstance;
        }

        /// <summary>
        /// Format of the stream given to Read; ENI if not set.
        /// </summary>
        public void SetImportFormat(SyvoLioImport.EFormat format)
        {
            _format = format;
        }

        /// <summary>
        /// If set, slaves whose identity could not be read (vendor id 0) are kept, so that the
        /// importer can create them as placeholders; otherwise such a slave fails the read.
        /// </summary>
        public void SetErrorEsiInfoHandling(bool enable)
        {
            _errorEsiInfoHandling = enable;
        }

        /// <summary>
        /// The slaves of the last read, in document order.
        /// </summary>
        public List<SlaveInfo> Slaves()
        {
            return _slaves;
        }

        /// <summary>
        /// Reads all slaves of the stream. Returns false if the stream is no readable XML, holds
        /// no slave, or a slave can't be read.
        /// </summary>
        public bool Read(Stream stream)
        {
            _slaves.Clear();
            if (stream == null || _format == SyvoLioImport.EFormat.EUnknown || _format == SyvoLioImport.EFormat.EBeckhoffXmlInitCmdDescription)
            {
                return false;
            }

            var serInfo = new EcEsiSerializationInfo { FileType = EcEsiSerializationInfo.EFileType.EEni };
            if (_appInstance != null && _appInstance.LanguageTag != null)
            {
                serInfo.LanguageTag = _appInstance.LanguageTag;
            }

            XPathNavigator root;
            try
            {
                var settings = new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true };
                using (XmlReader xmlReader = XmlReader.Create(stream, settings))
                {
                    xmlReader.MoveToContent();
                    root = new XPathDocument(xmlReader).CreateNavigator();
                }
            }
            catch (XmlException ex)
            {
                ReportError(ex.Message);
                return false;
            }

            bool isEni = _format == SyvoLioImport.EFormat.EEni;
            XPathNodeIterator slaveNodes = root.Select(isEni ? XPathEniSlaves : XPathSlaveDescriptionSlaves);
            while (slaveNodes.MoveNext())
            {
                var slave = new SlaveInfo();
                try
                {
                    slave.Load(serInfo, slaveNodes.Current, _format);
                }
                catch (Exception ex)
                {
                    ReportError(ex.Message);
                    return false;
                }

                if (slave.VendorId == 0 && !_errorEsiInfoHandling)
                {
                    // identity incomplete: the slave can't be found in the ESI cache
                    ReportError(slave.ToString());
                    return false;
                }
                _slaves.Add(slave);
            }

            if (_slaves.Count == 0)
            {
                ReportError(null);
                return false;
            }

            ReadCopyInfos(serInfo, root.Select(isEni ? XPathEniCopyInfos : XPathSlaveDescriptionCopyInfos));
            return true;
        }

        /// <summary>
        /// Turns each copy info (source bit offset in the input image, destination bit offset
        /// in the output image, bit size) into a link of the slave owning the destination
        /// range to the slave owning the source range. Copy infos whose ends belong to no slave
        /// are skipped.
        /// </summary>
        private void ReadCopyInfos(EcEsiSerializationInfo serInfo, XPathNodeIterator copyNodes)
        {
            while (copyNodes.MoveNext())
            {
                var copyInfo = new SlaveInfo.MailboxInfo();
                copyInfo.Load(serInfo, copyNodes.Current);

                SlaveInfo source = _slaves.FirstOrDefault(s => Covers(s.InputRange, (uint)copyInfo.Start));
                SlaveInfo target = _slaves.FirstOrDefault(s => Covers(s.OutputRange, (uint)copyInfo.Size));
                if (source == null || target == null)
                {
                    continue;
                }
                target.Links.Add(new SlaveInfo.SlaveLink(target) { Slave = source, Mailbox = copyInfo, Other = copyInfo });
            }
        }

        /// <summary>
        /// True if the bit offset lies in the range (start and bit length of the slave's part
        /// of the image).
        /// </summary>
        private static bool Covers(SlaveInfo.ValueRange range, uint bitOffset)
        {
            return range != null && bitOffset >= range.Start && bitOffset < range.Start + range.End;
        }

        private void ReportError(string data)
        {
            if (_appInstance != null && _appInstance.EniEngine != null)
            {
                _appInstance.EniEngine.Notify(SolreDorCode.EErrParsingEniFileFailed, data);
            }
        }
    }
}

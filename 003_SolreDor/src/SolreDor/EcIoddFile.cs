/*
 * Reads an XML device-description file into a small holder object that other code copies from.
 * IsValid checks only the name of the file's root element. Parse seeds a
 * SyvoLioGatewayEl6224.EsiConfigParser with default process-data and init entries, runs it over
 * the raw bytes, and copies the identity fields out. The parser object is kept in Parser, and the
 * Pdos and InitCmds getters convert its lists on each read. Those getters therefore work only on
 * an instance that Parse produced, because they cast Parser without a null check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using App.Options;
using App.Strings;
using Configuration;

namespace SolreDor
{
    public class EcIoddFile
    {
        public uint DeviceId { get; set; }
        public uint VendorId { get; set; }
        public string DeviceName { get; set; }
        /// <summary>
        /// Holds the EsiConfigParser from Parse, typed as object. Pdos and InitCmds cast it back on
        /// every access.
        /// </summary>
        internal object Parser { get; set; }

        /// <summary>
        /// Each read builds a new array. All input PDOs come first, created with isOutput false,
        /// then all output PDOs with isOutput true.
        /// </summary>
        public SyvoLioSlavePdo.Pdo[] Pdos
        {
            get
            {
                var info = (SyvoLioGatewayEl6224.EsiConfigParser) Parser;
                var pdos = new List<SyvoLioSlavePdo.Pdo>();
                foreach (Pdo2 txPdo in info.inputPdos)
                {
                    pdos.Add(SyvoLioSlavePdo.CreatePdo(txPdo, false));
                }
                foreach (Pdo2 rxPdo in info.outputPdos)
                {
                    pdos.Add(SyvoLioSlavePdo.CreatePdo(rxPdo, true));
                }
                return pdos.ToArray();
            }
        }

        /// <summary>
        /// Returns a fresh copy of the parser's init command list, so callers can add to or clear
        /// the array without touching the parser.
        /// </summary>
        public SyvoLioSlaveCoe.InitCmd[] InitCmds
        {
            get
            {
                var info = (SyvoLioGatewayEl6224.EsiConfigParser) Parser;
                var cmds = new List<SyvoLioSlaveCoe.InitCmd>();
                cmds.AddRange(info.initCommands);
                return cmds.ToArray();
            }
        }

        /// <summary>
        /// Any exception, such as a missing file or malformed XML, is swallowed and counts as
        /// invalid. Only the first content node is read, so a file is accepted even if its body
        /// would fail later in Parse.
        /// </summary>
        public static bool IsValid(String file)
        {
            try
            {
                using (var stream = File.OpenRead(file))
                {
                    var xmlReader = XmlReader.Create(new StreamReader(stream));
                    xmlReader.MoveToContent();
                    if (xmlReader.Name.Equals(StringTable.GetString33()))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static bool Parse(byte[] bytes, out EcIoddFile ioddContent, out string ioddErrMsg)
        {
            ioddContent = null;
            ioddErrMsg = null;
            try
            {
                // Before parsing, the parser is seeded with one input PDO at 0x1A00 on sync
                // manager 1, one output PDO at 0x1600 on sync manager 0, and one init command at
                // 0x8000 sub-index 1. LoadCatalogData in the slave builds the same defaults when
                // it has no file content.
                var parser = new SyvoLioGatewayEl6224.EsiConfigParser();
                var txPdo = new Pdo2(SortOrder.Ascending);
                txPdo.SetIndex(0x1A00);
                txPdo.SetName(StringTable.GetString34());
                txPdo.SetSm(1u);
                parser.inputPdos.Add(txPdo);
                var rxPdo = new Pdo2(SortOrder.Descending);
                rxPdo.SetIndex(0x1600);
                rxPdo.SetName(StringTable.GetString35());
                rxPdo.SetSm(0u);
                parser.outputPdos.Add(rxPdo);
                var initCmd = new SyvoLioSlaveCoe.InitCmd();
                initCmd.Index = 0x8000;
                initCmd.SubIndex = 00000001;
                parser.initCommands.Add(initCmd);
                parser.ParseEsiXml(bytes, (byte) 0x1);
                // A missing device type is reported as a failure with its own message, without
                // throwing.
                if (String.IsNullOrEmpty(parser.DeviceType))
                {
                    ioddErrMsg = StringTable.GetString36();
                    return false;
                }
                ioddContent = new EcIoddFile();
                // uint.Parse reads plain decimal text, so "4711" gives 4711. Hex-prefixed or empty
                // text throws FormatException, which the catch below turns into a logged error and
                // a formatted message.
                ioddContent.DeviceId = uint.Parse(parser.ProductCode);
                ioddContent.VendorId = uint.Parse(parser.VendorId);
                ioddContent.DeviceName = parser.DeviceType;
                ioddContent.Parser = parser;
                return true;
            }
            catch (Exception ex)
            {
                DraneZa.Logger.LogManager.GlobalLogger.LogException(StringTable.GetString37(), ex);
                ioddErrMsg = String.Format(StringTable.GetString38(), ex.Message);
            }
            return false;
        }
    }
}

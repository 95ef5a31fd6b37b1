/*
 * Represents a whole ENI document as a tree of master, slaves, cyclic tasks and a process image,
 * each of which serializes itself through GenerateXml. Save builds a SyvoLioSerializationInfo
 * pointing back at this object, so child elements can read the spec compatibility flags while
 * writing. Output is first rendered into a memory buffer and is copied to the target stream only
 * after generation finishes, so an exception during generation writes nothing to that stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Eni
{
    public class SyvoLioFile : ISyvoLioSerializeable
    {
        public SyvoLioMaster Master { get; set; }

        /// <summary>
        /// List of all Ethercat Slaves.
        /// </summary>
        public List<SyvoLioEniSlave> Slaves { get; set; }

        public List<SyvoLioCyclicTask> CyclicTasks { get; set; }
        public SyvoLioProcessImage ProcessImage { get; set; }

        /// <summary>
        /// Should the generated ENI file be compabile with the ENI specification 1.0.0.
        /// </summary>
        public bool CompatibleToEniSpecV100 { get; set; }
        
        /// <summary>
        /// Should the generated ENI file be compabile with the ENI specification 1.0.1.
        /// </summary>
        public bool CompatibleToEniSpecV101 { get; set; }

        /// <summary>
        /// All four parts start non-null and empty, so GenerateXml can iterate over them and call
        /// into them without null checks.
        /// </summary>
        public SyvoLioFile()
        {
            Master = new SyvoLioMaster();
            Slaves = new List<SyvoLioEniSlave>();
            CyclicTasks = new List<SyvoLioCyclicTask>();
            ProcessImage = new SyvoLioProcessImage();
        }

        /// <see cref="ISyvoLioSerializeable.GenerateXml"/>
        public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
        {
            if (Logger.InternalError.AssertArgument(writer != null, Strings.BaseXmlParser_XmlWriterToStreamMustNotBeNull)) return;
            if (Logger.InternalError.AssertArgument(serInfo != null, Strings.BaseXmlParser_ISerializationInfoObjectMustNotBeNull)) return;

            writer.WriteStartDocument();
            // The header comment includes the assembly version only when the defaults flag allows
            // it; otherwise a minimal comment is written.
            if (SolreDorDefaults.WriteVersionStringToEni)
                writer.WriteComment(String.Format(Strings.SyvoLioFile_GenerateXml_CreateEngineVersionComment, SolreDorDefaults.AssemblyVersionString));
            else
                writer.WriteComment(Strings.SyvoLioFile_GenerateXml_CreateEngineVersionCommentMinialInfo);
            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelEni);
            writer.WriteAttributeString(SyvoLioFileStrings.XmlAttribXmlns, SyvoLioFileStrings.XmlValXmlns, SyvoLioFileStrings.XmlValXmlnsXsi, SyvoLioFileStrings.HttpW3OrgXmlSchemaInstance);
            writer.WriteAttributeString(SyvoLioFileStrings.XmlAttribNoNamespaceSchemaLocation, SyvoLioFileStrings.XmlValNoNamespaceSchemaLocation);
            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelConfig);
            // Children are written in a fixed order: master, then slaves, then cyclic tasks, then
            // the process image, each in list order.
            Master.GenerateXml(writer, serInfo);

            foreach (SyvoLioEniSlave slave in Slaves)
                slave.GenerateXml(writer, serInfo);

            foreach (SyvoLioCyclicTask task in CyclicTasks)
                task.GenerateXml(writer, serInfo);

            ProcessImage.GenerateXml(writer, serInfo);

            writer.WriteEndElement();
        }

        public bool Save(string filename)
        {
            // Returns false without creating a file when the path check fails. Otherwise
            // File.Create makes or truncates the file, and the stream is disposed once
            // Save(Stream) returns.
            if (Logger.InternalError.AssertPathArgument(filename, Strings.SyvoLioFile_Save_FilenameVarialbeIsInvalid)) return false;

            using (var fs = File.Create(filename))
            {
                return Save(fs);
            }
        }

        /// <summary>
        /// Saves the ENI-File into a <see cref="System.IO.Stream">Stream</see>.
        /// </summary>
        /// <param name="outStream">
        /// <see cref="System.IO.Stream">Stream</see> where the ENI-Xml-File should be created in.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the file could be saved, <see langword="false"/> if an error occured.
        /// </returns>
        public bool Save(Stream outStream)
        {
            XmlTextWriter writer = null;
            try
            {
                var ms = new MemoryStream();
                // The encoding chosen here is also stated in the XML declaration that
                // WriteStartDocument emits.
                writer = SolreDorDefaults.EnhancedUtf8Support
                             ? new XmlTextWriter(ms, Encoding.GetEncoding(SyvoLioFileStrings.EncodinUTF8))
                             : new XmlTextWriter(ms, Encoding.GetEncoding(SyvoLioFileStrings.EncodingISO88591));

                if (SolreDorDefaults.IndentXmlFiles)
                {
                    writer.Formatting = Formatting.Indented;
                    // The indentation depth is the length of IndentCharsForXmlFiles and the indent
                    // character is its first character. For example, a string of four spaces
                    // indents each level by four spaces.
                    writer.Indentation = SolreDorDefaults.IndentCharsForXmlFiles.Length;
                    writer.IndentChar = SolreDorDefaults.IndentCharsForXmlFiles[0];
                }

                var serInfo = new SyvoLioSerializationInfo { EniFile = this };
                GenerateXml(writer, serInfo);

                // Closing flushes the writer into ms before ToArray is called. Setting writer to
                // null keeps the finally block from closing it a second time.
                writer.Close();
                writer = null;

                // Write output
                byte[] data = ms.ToArray();
                outStream.Write(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                // Any failure, including one from outStream.Write, is logged under the ENI file
                // category and reported as false instead of being rethrown.
                Logger.LogManager.GlobalLogger.LogException(SyvoLioFileStrings.LogCategoryEniFile, ex);
                return false;
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }

            return true;
        }
    }
}

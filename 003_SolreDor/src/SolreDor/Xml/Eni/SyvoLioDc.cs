/*
 * Writes a distributed-clock element whose content depends on DcEnabled and on the spec 1.0.0
 * compatibility flag read through serInfo.EniFile. With DC disabled, only the
 * potential-reference-clock flag is written, and only outside 1.0.0 mode. With DC enabled, the
 * clock flags are followed by the full set of timing values.
 */
using System.Xml;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Eni
{
    public class SyvoLioDc : ISyvoLioSerializeable
    {
        public bool DcSupported { get; set; }
        public bool DcEnabled { get; set; }
        public bool PotentialReferenceClock { get; set; }
        public bool ReferenceClock { get; set; }
        public uint CycleTime0 { get; set; }
        public int CycleTime1 { get; set; }
        public int ShiftTime { get; set; }

        /// <see cref="ISyvoLioSerializeable.GenerateXml"/>
        public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
        {
            if (Logger.InternalError.AssertArgument(writer != null, Strings.BaseXmlParser_XmlWriterToStreamMustNotBeNull)) return;
            if (Logger.InternalError.AssertArgument(serInfo != null, Strings.BaseXmlParser_ISerializationInfoObjectMustNotBeNull)) return;

            // When DC is disabled in 1.0.0 mode, no element is written at all. In any other mode,
            // the element holds the single flag, written with the true/false value constants.
            if (!DcEnabled)
            {
                if (!serInfo.EniFile.CompatibleToEniSpecV100)
                {
                    writer.WriteStartElement(SyvoLioFileStrings.XmlLabelDc);
                    writer.WriteElementString(SyvoLioFileStrings.XmlLabelPotentialReferenceClock, PotentialReferenceClock ? SyvoLioFileStrings.XmlValTrue : SyvoLioFileStrings.XmlValFalse);
                    writer.WriteEndElement();
                }

                return;
            }

            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelDc);
            // The potential-reference-clock entry is left out in 1.0.0 mode, which matches the
            // disabled branch.
            if (!serInfo.EniFile.CompatibleToEniSpecV100)
                EcXmlUtility.WriteOptionalBoolValue(writer, SyvoLioFileStrings.XmlLabelPotentialReferenceClock, PotentialReferenceClock);
            EcXmlUtility.WriteOptionalBoolValue(writer, SyvoLioFileStrings.XmlLabelReferenceClock, ReferenceClock);
            // The timing values are always written as decimal strings. CycleTime1 and ShiftTime
            // are signed, so a negative value is written with a leading minus sign.
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelCycleTime0, CycleTime0.ToString());
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelCycleTime1, CycleTime1.ToString());
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelShiftTime, ShiftTime.ToString());
            writer.WriteEndElement();
        }
    }
}

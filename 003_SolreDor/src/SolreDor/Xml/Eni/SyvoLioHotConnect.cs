using System.Collections.Generic;
using System.Xml;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Eni
{
    public class SyvoLioHotConnect : ISyvoLioSerializeable
    {
        /// <summary>
        /// Specifies the number of slaves belonging to the same group (e.g. 2 if the group includes
        /// a device of physical group [hot connect] and its inner segment devices).
        /// Valid values: 0 up to the maximum physical group size
        /// A "0" is allowed to provide server compatibility. If 0 is specified however, the server calculates and
        /// replaces the value (it updates the ENI). This allows the ENI configurator to specify 0 instead of calculating
        /// the size for each device.
        /// </summary>
        public uint GroupMemberCnt { get; set; }

        /// <summary>
        /// ENI specification 1.0.1: non-mandatory property.
        /// </summary>
        public string Name { get; set; }

        public List<SyvoLioInitCommand> IdentifyInitCommands { get; set; }

        public SyvoLioHotConnect()
        {
            IdentifyInitCommands = new List<SyvoLioInitCommand>();
        }

        /// <see cref="ISyvoLioSerializeable.GenerateXml"/>
        public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
        {
            if (Logger.InternalError.AssertArgument(writer != null, Strings.BaseXmlParser_XmlWriterToStreamMustNotBeNull)) return;
            if (Logger.InternalError.AssertArgument(serInfo != null, Strings.BaseXmlParser_ISerializationInfoObjectMustNotBeNull)) return;

            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelHotConnect);
            if (!serInfo.EniFile.CompatibleToEniSpecV100 && !string.IsNullOrEmpty(Name))
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelName, Name);

            writer.WriteElementString(SyvoLioFileStrings.XmlLabelGroupMemberCnt, GroupMemberCnt.ToString());

            foreach (SyvoLioInitCommand cmd in IdentifyInitCommands)
                cmd.GenerateXmlElement(writer, serInfo, SyvoLioFileStrings.XmlLabelIdentifyInitCommand);

            writer.WriteEndElement();
        }
    }
}

/*
 * Writes a slave's SoE init commands inside an SoE element and an init-command container. Each
 * command serializes itself in list order.
 */
namespace SolreDor.Xml.Eni
{
	using System.Collections.Generic;
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioMailboxSoe : ISyvoLioSerializeable
	{
		public List<SyvoLioSoeInitCommand> SoEInitCommands { get; set; }

		public SyvoLioMailboxSoe()
		{
			SoEInitCommands = new List<SyvoLioSoeInitCommand>();
		}

		public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(writer != null, StringTable.WriterParam()))
			{
				return;
			}
			if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, StringTable.SerInfoParam()))
			{
				return;
			}

			// With a null or empty list nothing is written, not even the SoE element, though
			// SyvoLioMailbox still writes a protocol marker for any non-null Soe object.
			if (SoEInitCommands == null || SoEInitCommands.Count == 0)
			{
				return;
			}

			writer.WriteStartElement(StringTable.GetString352());

			// SoE init cmd container is optional
			if (SoEInitCommands != null)
			{
				if (SoEInitCommands.Count != 0)
				{
					writer.WriteStartElement(StringTable.InitCmdsTag());
				}
				foreach (SyvoLioSoeInitCommand ic in SoEInitCommands)
				{
					ic.GenerateXml(writer, serInfo);
				}
				if (SoEInitCommands.Count != 0)
				{
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement(); // Soe
		}
	}
}

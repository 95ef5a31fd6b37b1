/*
 * Writes the master's mailbox-states element, holding a start address and a count, both as decimal
 * text. SyvoLioMaster writes it only when set.
 */
namespace SolreDor.Xml.Eni
{
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioMailboxStates : ISyvoLioSerializeable
	{
		public uint StartAddr { get; set; }

		public uint Count { get; set; }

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

			// making this an own classs makes it easier to extend it in the future
			writer.WriteStartElement(StringTable.MailboxStatesTag());
			// Both values are always written; a StartAddr of 0x1000 appears as 4096.
			writer.WriteElementString(StringTable.StartAddrTag(), StartAddr.ToString());
			writer.WriteElementString(StringTable.CountTag(), Count.ToString());
			writer.WriteEndElement();
		}
	}
}

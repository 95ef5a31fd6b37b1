/*
 * Writes the receive side of a mailbox: start and length always, poll time and status-bit address
 * only when set. It uses the same start and length tags as SyvoLioMailboxSendInfo and differs in
 * its element tag and the two optional values.
 */
namespace SolreDor.Xml.Eni
{
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioMailboxRecvInfo : ISyvoLioSerializeable
	{
		public uint Start { get; set; }

		public uint Length { get; set; }

		public uint? PollTime { get; set; }

		public uint? StatusBitAddr { get; set; }

		#region ISyvoLioSerializeable Members

		public void GenerateXml( XmlWriter writer, SyvoLioSerializationInfo serInfo)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(writer != null, StringTable.WriterParam()))
			{
				return;
			}
			if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, StringTable.SerInfoParam()))
			{
				return;
			}
			writer.WriteStartElement(StringTable.RecvTag());
			writer.WriteElementString(StringTable.StartTag(), Start.ToString());
			writer.WriteElementString(StringTable.LengthTag(), Length.ToString());
			// Each optional value is omitted when null, but a set value of 0 is still written as
			// "0".
			if (PollTime.HasValue)
			{
				writer.WriteElementString(StringTable.PollTimeTag(), PollTime.ToString());
			}
			if (StatusBitAddr.HasValue)
			{
				writer.WriteElementString(StringTable.StatusBitAddrTag(), StatusBitAddr.ToString());
			}
			writer.WriteEndElement(); // RecvInfo
		}

		#endregion
	}
}

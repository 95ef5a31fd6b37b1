namespace SolreDor.Xml.Eni
{
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioMailboxSendInfo : ISyvoLioSerializeable
	{
		public uint Start { get; set; }

		public uint Length { get; set; }

		#region ISyvoLioSerializeable Members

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

			// element is identical to use also in SyvoLioMailboxRecvInfo (differs in defaults)
			// SendInfo/RecvInfo appears multiple times in ENI file, so we cannot use a single instance for both.
			writer.WriteStartElement(StringTable.SendTag());
			writer.WriteElementString(StringTable.StartTag(), Start.ToString());
			writer.WriteElementString(StringTable.LengthTag(), Length.ToString());
			writer.WriteEndElement(); // element
		}

		#endregion
	}
}

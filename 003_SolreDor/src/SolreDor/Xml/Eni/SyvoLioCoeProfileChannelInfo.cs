/*
 * Writes one channel-info element for a CoE profile. The profile number is always written, and the
 * additional info and display name only when they carry a value.
 */
namespace SolreDor.Xml.Eni
{
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioCoeProfileChannelInfo : ISyvoLioSerializeable
	{
		public int ProfileNo { get; set; }

		public int? AddInfo { get; set; }

		public string DisplayName { get; set; }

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

			writer.WriteStartElement(StringTable.ChannelInfoTag());
			writer.WriteElementString(StringTable.ProfileNoTag(), ProfileNo.ToString());
			// On a set nullable, AddInfo.ToString() yields the plain number, so 3 gives "3".
			if (AddInfo.HasValue)
			{
				writer.WriteElementString(StringTable.AddInfoTag(), AddInfo.ToString());
			}
			// A null or empty display name is omitted.
			if (!string.IsNullOrEmpty(DisplayName))
			{
				writer.WriteElementString(StringTable.Text382(), DisplayName);
			}
			writer.WriteEndElement(); // element
		}

		#endregion
	}
}

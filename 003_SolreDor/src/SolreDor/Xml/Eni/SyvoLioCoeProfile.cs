/*
 * Wraps the CoE profile's channel-info entries in one container element. Each entry's output is
 * delegated to SyvoLioCoeProfileChannelInfo.GenerateXml with the same writer and serialization
 * info.
 */
namespace SolreDor.Xml.Eni
{
	using System.Collections.Generic;
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioCoeProfile : ISyvoLioSerializeable
	{

		public List<SyvoLioCoeProfileChannelInfo> ChannelInfo { get; set; }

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

			// A null or empty list writes nothing, not even the container, so no empty wrapper
			// appears.
			if (ChannelInfo != null && ChannelInfo.Count > 0)
			{
				writer.WriteStartElement(StringTable.GetString873());
				foreach (SyvoLioCoeProfileChannelInfo channelInfo in ChannelInfo)
				{
					channelInfo.GenerateXml(writer, serInfo);
				}
				writer.WriteEndElement();
			}
		}

		#endregion
	}
}

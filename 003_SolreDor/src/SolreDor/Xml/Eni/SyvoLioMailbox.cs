/*
 * Builds a slave's mailbox element from its parts. Send and Recv are created by the constructor
 * and always written, while the bootstrap pair is written only when BootstrapSend is set. Each
 * non-null protocol object adds a protocol marker in one fixed order, then writes its own element
 * in a different order. A marker depends only on the object being non-null, so a protocol whose
 * GenerateXml writes nothing still gets one.
 */
namespace SolreDor.Xml.Eni
{
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioMailbox : ISyvoLioSerializeable
	{
		public bool? DataLinkLayer { get; set; }

		public SyvoLioMailboxSendInfo Send { get; set; }

		public SyvoLioMailboxRecvInfo Recv { get; set; }

		public SyvoLioMailboxSendInfo BootstrapSend { get; set; }

		public SyvoLioMailboxRecvInfo BootstrapRecv { get; set; }

		// the master may not support these, but only here used for configuration
		// so no less functionality here compared to master
		public SyvoLioMailboxCoe Coe { get; set; }

		public SyvoLioMailboxSoe Soe { get; set; }

		public SyvoLioMailboxAoe Aoe { get; set; }

		public SyvoLioMailboxEoe Eoe { get; set; }

		public SyvoLioMailboxFoe Foe { get; set; }

		public SyvoLioMailboxVoe Voe { get; set; }

		/// <summary>
		/// Send and Recv are created here because GenerateXml calls them without a null check.
		/// </summary>
		public SyvoLioMailbox()
		{
			Recv = new SyvoLioMailboxRecvInfo();
			Send = new SyvoLioMailboxSendInfo();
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

			writer.WriteStartElement(StringTable.MailboxTag());
			if (DataLinkLayer.HasValue)
			{
				// The attribute is written only when DataLinkLayer has a value; a null leaves it
				// out.
				writer.WriteAttributeString(StringTable.DataLinkLayerAttr(), DataLinkLayer.Value ? StringTable.GetString264() : StringTable.GetString263());
			}
			Send.GenerateXml(writer, serInfo);
			Recv.GenerateXml(writer, serInfo);
			if (BootstrapSend != null)
			{
				// only generate ENI file entries if bootstrap mode is used
				writer.WriteStartElement(StringTable.BootstrapTag());
				// BootstrapRecv is written together with BootstrapSend inside the same bootstrap
				// element.
				BootstrapSend.GenerateXml(writer, serInfo);
				BootstrapRecv.GenerateXml(writer, serInfo);
				writer.WriteEndElement(); // BootStrap
			}

			// since ENI V1.0.01 protocols must be written after all init commands
			if (Aoe != null)
			{
				// Markers come in the order Aoe, Eoe, Coe, Soe, Foe, Voe. An Aoe object with no
				// NetId and no commands gets a marker here but writes no element later.
				writer.WriteElementString(StringTable.ProtocolTag(), StringTable.GetString349()); 
			}
			if (Eoe != null)
			{
				writer.WriteElementString(StringTable.ProtocolTag(), StringTable.GetString350());
			}
			if (Coe != null)
			{
				writer.WriteElementString(StringTable.ProtocolTag(), StringTable.GetString932());
			}
			if (Soe != null)
			{
				writer.WriteElementString(StringTable.ProtocolTag(), StringTable.GetString352());
			}
			if (Foe != null)
			{
				writer.WriteElementString(StringTable.ProtocolTag(), StringTable.GetString351());
			}
			if (Voe != null)
			{
				writer.WriteElementString(StringTable.ProtocolTag(), StringTable.GetString353());
			}
			// Protocol elements follow in the order Coe, Soe, Aoe, Eoe, Foe, Voe, which differs
			// from the marker order above.
			if (Coe != null)
			{
				Coe.GenerateXml(writer, serInfo);
			}
			if (Soe != null)
			{
				Soe.GenerateXml(writer, serInfo);
			}
			if (Aoe != null)
			{
				Aoe.GenerateXml(writer, serInfo);
			}
			if (Eoe != null)
			{
				Eoe.GenerateXml(writer, serInfo);
			}

			if (Foe != null)
			{
				Foe.GenerateXml(writer, serInfo);
			}
			if (Voe != null)
			{
				Voe.GenerateXml(writer, serInfo);
			}

			writer.WriteEndElement(); // Mailbox
		}
	}
}

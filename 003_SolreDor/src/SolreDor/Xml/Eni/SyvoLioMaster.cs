/*
 * Describes the master and writes its element. The configuration data comes first, with
 * description, destination and source addresses and EtherType. It is followed by the optional
 * mailbox-states and EoE children, the master init-command container, and last the name/value
 * property list. Each optional part is skipped when null or empty, and child objects write their
 * own elements through the shared writer and serialization info.
 */
namespace SolreDor.Xml.Eni
{
	using System.Collections.Generic;
	using System.Xml;
	using App.Strings;
using DraneZa;

	/// <summary>
	/// One name/value pair, written as a property child by GenerateProperties.
	/// </summary>
	public class SyvoLioMasterProperty
	{
		public string Name;

		public string Value;
	}

	public class SyvoLioMaster : ISyvoLioSerializeable
	{
		/// <summary>
		/// The constructor creates this list empty; a null or empty list writes no properties
		/// container.
		/// </summary>
		public List<SyvoLioMasterProperty> Properties;

		public string Description { get; set; }

		// null: no source address given, array with 0 is treated the same
		public byte[] SourceMacAddress { get; set; }

		// false for normal MAC address (length 6), true for UDP addressing (length 4)
		public bool EtherTypeUdp { get; set; }

		public SyvoLioMailboxStates MailboxStates { get; set; }

		public SyvoLioEoE EoE { get; set; }

		public List<SyvoLioInitCommand> InitCommands { get; set; }

		public SyvoLioMaster()
		{
			Properties = new List<SyvoLioMasterProperty>();
		}

		/// <summary>
		/// The destination is always the default MAC string. The source uses the hex-binary
		/// SourceMacAddress when it is non-null and the default otherwise.
		/// </summary>
		private void GenerateConfScan(XmlWriter writer)
		{
			writer.WriteStartElement(StringTable.GetString926());

			writer.WriteStartElement(StringTable.GetString909());
			writer.WriteCData(Description);
			writer.WriteEndElement();
			writer.WriteElementString(StringTable.ConfigDestinationTag(), StringTable.DefaultMacValue());
			writer.WriteElementString(StringTable.ConfigSourceTag(),
				SourceMacAddress != null ? EcXmlUtility.ToHexBinary(SourceMacAddress) : StringTable.DefaultMacValue());
			// EtherTypeUdp only chooses between the UDP and the default EtherType values from
			// StringTable.
			writer.WriteElementString(StringTable.EtherTypeTag(), EtherTypeUdp ? StringTable.UdpEtherTypeValue() : StringTable.DefaultEtherTypeValue());

			writer.WriteEndElement(); // ConfigData
		}

		private void GenerateInitCmds(SyvoLioFile file, XmlWriter writer, SyvoLioSerializationInfo serInfo)
		{
			// init commands container is optional
			if (InitCommands == null || InitCommands.Count == 0)
			{
				return;
			}
			// Each command writes its own element under this container, in list order.
			writer.WriteStartElement(StringTable.InitCmdsTag());
			foreach (SyvoLioInitCommand command in InitCommands)
			{
				command.GenerateXml(writer, serInfo);
			}
			writer.WriteEndElement();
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

			writer.WriteStartElement(StringTable.GetString252());
			GenerateConfScan(writer);
			if (MailboxStates != null)
			{
				// Mailbox states container is optional, since ENI V11.02 EtherCAT Studio omits it
				MailboxStates.GenerateXml(writer, serInfo);
			}
			if (EoE != null)
			{
				// EoE container is optional
				EoE.GenerateXml(writer, serInfo);
			}
			GenerateInitCmds(serInfo.EniFile, writer, serInfo);
			GenerateProperties(writer);

			writer.WriteEndElement(); // Master element		
		}

		private void GenerateProperties(XmlWriter writer)
		{
			if (Properties == null || Properties.Count == 0)
			{
				return;
			}
			writer.WriteStartElement(StringTable.PropertiesTag());
			foreach (var property in Properties)
			{
				// Each property becomes a property element with a name child and a value child, so
				// Name "A" and Value "1" give name A and value 1.
				writer.WriteStartElement(StringTable.PropertyTag());
				writer.WriteStartElement(StringTable.GetString909());
				writer.WriteValue(property.Name);
				writer.WriteEndElement();
				writer.WriteStartElement(StringTable.GetString1019());
				writer.WriteValue(property.Value);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}

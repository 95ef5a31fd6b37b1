namespace SolreDor.Xml.Eni
{
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioMailboxEoe : ISyvoLioSerializeable
	{
		[Flags]
		public enum EoePresentFlag
		{
			EMacAddress = 0x1,
			EIpAddress = 0x2,
			ESubnetMask = 0x4,
			EDefaultGateway = 0x8,
			EDnsServerIpAddress = 0x10,
			EDnsName = 0x20,
			ETimestamp = 0x10000,
		}

		public List<SyvoLioEoeInitCommand> EoeInitCommands { get; set; }

		// since ENI v1.0.1 this identifies the disabled state (default is enabled). Thus, a Boolean
		// interpretation of the value is required
		public bool Disabled { get; set; }

		public SyvoLioMailboxEoe()
		{
			EoeInitCommands = new List<SyvoLioEoeInitCommand>();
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

			if (EoeInitCommands == null || EoeInitCommands.Count == 0)
			{
				// since ENI V1.0.01 Disabled is only written if not the default value, but not in case of V1.0.0
				if (Disabled && !serInfo.EniFile.CompatibleToEniSpecV101)
				{
					writer.WriteStartElement(StringTable.GetString350());
					EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.DisabledName(), Disabled);
					writer.WriteEndElement();
				}
				return;
			}

			writer.WriteStartElement(StringTable.GetString350());
			// since ENI V1.0.01 Disabled is only written if not the default value, but not in case of V1.0.0
			if (!serInfo.EniFile.CompatibleToEniSpecV101)
			{
				EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.DisabledName(), Disabled);
			}

			// EoE init cmd container is optional
			if (EoeInitCommands != null)
			{
				if (EoeInitCommands.Count != 0)
				{
					writer.WriteStartElement(StringTable.InitCmdsTag());
				}
				foreach (SyvoLioEoeInitCommand ic in EoeInitCommands)
				{
					ic.GenerateXml(writer, serInfo);
				}
				if (EoeInitCommands.Count != 0)
				{
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement(); // Eoe
		}
	}
}

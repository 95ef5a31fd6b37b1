/*
 * Writes a slave's AoE mailbox settings: an init-command container holding each command, then the
 * NetId as separated decimal byte text. The whole element is skipped when there is neither a NetId
 * nor any command.
 */
namespace SolreDor.Xml.Eni
{
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioMailboxAoe : ISyvoLioSerializeable
	{
		public List<SyvoLioAoeInitCommand> AoeInitCommands { get; set; }

		public byte[] NetId { get; set; }

		public SyvoLioMailboxAoe()
		{
			AoeInitCommands = new List<SyvoLioAoeInitCommand>();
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

			// 11.03: if no data at all, Aoe can be omitted
			if (NetId == null && (AoeInitCommands == null || AoeInitCommands.Count == 0))
				return;

			writer.WriteStartElement(StringTable.GetString349());
			// AoE init cmd container is optional
			if (AoeInitCommands != null)
			{
				// The container is opened and closed only for a non-empty list, so an empty list
				// leaves no empty init-command wrapper.
				if (AoeInitCommands.Count != 0)
				{
					writer.WriteStartElement(StringTable.InitCmdsTag());
				}
				foreach (SyvoLioAoeInitCommand ic in AoeInitCommands)
				{
					ic.GenerateXml(writer, serInfo);
				}
				if (AoeInitCommands.Count != 0)
				{
					writer.WriteEndElement();
				}
			}
			if (NetId != null)
			{
				writer.WriteStartElement(StringTable.NetIdTag());
				String netIdStr = StringTable.GetString58();
				// Each byte is appended in decimal, with the separator inserted whenever text is
				// already present. For bytes {5, 1}, the 1 is always preceded by the separator.
				foreach (byte b in NetId)
				{
					if (netIdStr.Length != 0)
						netIdStr += StringTable.GetString290();
					netIdStr += b;
				}
				writer.WriteString(netIdStr);
				writer.WriteEndElement();
			}

			writer.WriteEndElement(); // Aoe
		}
	}
}

/*
 * Holds one SoE init command and writes it as an init-command element. It carries the fixed-flag
 * attribute, transitions and an optional CDATA comment. Timeout, opcode, channel, IDN, elements
 * and attribute follow as decimal text, then optional hex data and a disabled marker.
 */
namespace SolreDor.Xml.Eni
{
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioSoeInitCommand : ISyvoLioSerializeable
	{
		public bool Fixed { get; set; }

		public uint Chn { get; set; }

		public bool Disabled { get; set; }

		public List<SyvoLioTransitionType> Transition { get; set; }

		public uint Idn { get; set; }

		public byte[] Data { get; set; }

		public string Comment { get; set; }

		public uint Timeout { get; set; }

		// since 1.1.0
		public SyvoLioSoeOpCode OpCode { get; set; }

		// since 1.1.0
		public SyvoLioSoeElementFlags Elements { get; set; }

		// since 1.1.0
		public uint Attribute { get; set; }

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

			writer.WriteStartElement(StringTable.InitCmdTag());
			// The attribute precedes all children because XmlWriter rejects attributes once
			// element content has started.
			EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.FixedAttr(), Fixed);
			foreach (SyvoLioTransitionType tran in Transition)
			{
				writer.WriteElementString(StringTable.TransitionTag(), SyvoLioTransitionTypeHelper.GetName(tran));
			}
			if (!string.IsNullOrEmpty(Comment))
			{
				writer.WriteStartElement(StringTable.GetString1018());
				writer.WriteCData(Comment);
				writer.WriteEndElement();
			}
			writer.WriteElementString(StringTable.TimeoutTag(), Timeout.ToString());
			// OpCode and Elements are cast to byte before formatting, so combined flags are
			// written as one number; 0x01 with 0x04 gives "5".
			writer.WriteElementString(StringTable.OpCodeTag(), ((byte)OpCode).ToString());
			writer.WriteElementString(StringTable.ChnTag(), Chn.ToString());
			writer.WriteElementString(StringTable.IdnTag(), Idn.ToString());
			writer.WriteElementString(StringTable.Text666(), ((byte)Elements).ToString());
			writer.WriteElementString(StringTable.AttributeTag(), Attribute.ToString());
			// Data is omitted when null.
			if (Data != null)
			{
				writer.WriteElementString(StringTable.DataTag(), EcXmlUtility.ToHexBinary(Data));
			}
			// A disabled element is written only when Disabled is true; false leaves it out rather
			// than writing a false value.
			if (Disabled)
			{
				writer.WriteElementString(StringTable.DisabledName(), StringTable.GetString52());
			}
			writer.WriteEndElement(); // Cmd element
		}

		#endregion
	}
}

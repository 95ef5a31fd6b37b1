/*
 * Holds one EoE init command and writes it as an init-command element. The element carries a
 * fixed-flag attribute, transition children, an optional CDATA comment, the timeout and optional
 * hex-binary data.
 */
namespace SolreDor.Xml.Eni
{
	using System.Collections.Generic;
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioEoeInitCommand : ISyvoLioSerializeable
	{
		public bool Fixed { get; set; }

		public List<SyvoLioTransitionType> Transition { get; set; }

		// EniFrameType is a cobination of eMsgType and eEoeFrame,
		// which is less confusiung for setting values here
		public EEniEoeFrameType EniEoeFrameType { get; set; }

		public byte[] Data { get; set; }

		public string Comment { get; set; }

		public uint Timeout { get; set; }

		#region ISyvoLioSerializeable Members

		public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
		{
			// If AssertArgument reports true for either check, the method returns before the start
			// element, so no half-written element is left open.
			if (DraneZa.Logger.InternalError.AssertArgument(writer != null, StringTable.WriterParam()))
			{
				return;
			}
			if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, StringTable.SerInfoParam()))
			{
				return;
			}

			writer.WriteStartElement(StringTable.InitCmdTag());
			EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.FixedAttr(), Fixed);
			// A null list writes no transitions, and an empty list behaves the same.
			if (Transition != null)
			{
				foreach (SyvoLioTransitionType tran in Transition)
				{
					writer.WriteElementString(StringTable.TransitionTag(), SyvoLioTransitionTypeHelper.GetName(tran));
				}
			}
			if (!string.IsNullOrEmpty(Comment))
			{
				writer.WriteStartElement(StringTable.GetString1018());
				writer.WriteCData(Comment);
				writer.WriteEndElement();
			}
			// Timeout is always written, so 0 appears as "0"; Data is written only when non-null.
			writer.WriteElementString(StringTable.TimeoutTag(), Timeout.ToString());
			if (Data != null)
			{
				writer.WriteElementString(StringTable.DataTag(), EcXmlUtility.ToHexBinary(Data));
			}
			writer.WriteEndElement(); // Cmd element
		}

		#endregion
	}
}

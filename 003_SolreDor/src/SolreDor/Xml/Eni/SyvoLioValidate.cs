/*
 * Writes the expected result of a command as a validate element. It contains an optional type
 * attribute, the signed attribute, the data as hex binary, and an optional mask and timeout.
 */
namespace SolreDor.Xml.Eni
{
	using System;
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioValidate : ISyvoLioSerializeable
	{
		public byte[] Data { get; set; }

		public byte[] DataMask { get; set; }

		public uint? Timeout { get; set; }

		public SyvoLioValidateType Type { get; set; }

		public bool? Signed { get; set; }

		#region ISyvoLioSerializeable Members

		public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(writer != null, StringTable.WriterArg()))
			{
				return;
			}
			if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, StringTable.SerInfoParam()))
			{
				return;
			}

			writer.WriteStartElement(StringTable.ValidateTag());
			// EUndefined suppresses the type attribute; any other type is written by name.
			if (Type != SyvoLioValidateType.EUndefined)
				EcXmlUtility.WriteOptionalStringAttr(writer, StringTable.GetString915(), SyvoLioValidateTypeHelper.GetName(Type));
			EcXmlUtility.WriteOptionalBoolAttr2(writer, StringTable.SignedAttr(), Signed);
			writer.WriteElementString(StringTable.DataTag(), EcXmlUtility.ToHexBinary(Data));
			// DataMask and Timeout are omitted when null, so only Data is written as a child every
			// time.
			if (DataMask != null)
			{
				writer.WriteElementString(StringTable.DataMaskTag(), EcXmlUtility.ToHexBinary(DataMask));
			}
			if (Timeout.HasValue)
			{
				writer.WriteElementString(StringTable.TimeoutTag(), Timeout.ToString());
			}
			writer.WriteEndElement(); // validate
		}

		#endregion
	}
}

namespace SolreDor.Xml.Eni
{
	using System.Collections.Generic;
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioInitCommand : ISyvoLioSerializeable
	{
		public List<SyvoLioTransitionType> Transition { get; set; }

		public bool? BeforeSlave { get; set; }

		public string Comment { get; set; }

		public SyvoLioRequiresType Requires { get; set; }

		public SyvoLioCommandType Cmd { get; set; }

		public uint? Adp { get; set; }

		public uint? Ado { get; set; }

		public uint Addr { get; set; }

		public byte[] Data { get; set; }

		public uint DataLength { get; set; }

		public uint? Cnt { get; set; }

		public uint? Retries { get; set; }

		public SyvoLioValidate Validate { get; set; }

		public uint? Timeout { get; set; }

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
			GenerateXmlElement(writer, serInfo, StringTable.InitCmdTag());
		}

		internal void GenerateXmlElement(XmlWriter writer, SyvoLioSerializationInfo serInfo, string tag)
		{
			writer.WriteStartElement(tag);
			foreach (SyvoLioTransitionType tran in Transition)
			{
				writer.WriteElementString(StringTable.TransitionTag(), SyvoLioTransitionTypeHelper.GetName(tran));
			}
			EcXmlUtility.WriteOptionalBoolValue(writer, StringTable.BeforeSlaveTag(), BeforeSlave);
			if (!string.IsNullOrEmpty(Comment))
			{
				writer.WriteStartElement(StringTable.GetString1018());
				writer.WriteCData(Comment);
				writer.WriteEndElement();
			}

			// since ENI V11.02, Requires is optional, and should be omitted if SyvoLioRequiresType.EUndefined is used
			if (Requires != SyvoLioRequiresType.EUndefined)
				writer.WriteElementString(StringTable.RequiresTag(), SyvoLioRequiresTypeHelper.GetName(Requires));

			writer.WriteElementString(StringTable.CmdTag(), ((uint)Cmd).ToString());
			if (Adp.HasValue)
			{
				// only used in init commands
				writer.WriteElementString(StringTable.AdpTag(), Adp.ToString());
			}
			if (!Ado.HasValue)
			{
				// address is a setup parameter for ENI V1.0.0
				writer.WriteElementString(StringTable.AddrTag(), Addr.ToString());
			}
			else
			{
				// use Ado subelement for addresses if EcMacAddressOffset is used
				// since ENI V11.02, Ado is optional, and should be omitted if EcMacroAddressOffset.None is used
				writer.WriteElementString(StringTable.AdoTag(), Ado.ToString());
			}
			if (Data == null || Data.Length == 0)
			{
				writer.WriteElementString(StringTable.DataLengthTag(), DataLength.ToString());
			}
			else
			{
				writer.WriteElementString(StringTable.DataTag(), EcXmlUtility.ToHexBinary(Data));
			}
			if (Cnt.HasValue)
			{
				// buscycle of init commands
				writer.WriteElementString(StringTable.CntTag(), Cnt.ToString());
			}
			//  since ENI V11.02 this is optional, and should be omitted if 0 (no retires in case of timeout)
			if (Retries.HasValue)
			{
				writer.WriteElementString(StringTable.RetriesTag(), Retries.ToString());
			}
			if (Validate != null)
			{
				Validate.GenerateXml(writer, serInfo);
			}
			// since Spec V1.1.0, the master has a "Timeout" parameter per command
			if (!serInfo.EniFile.CompatibleToEniSpecV100)
			{
				if (Timeout.HasValue)
				{
					writer.WriteElementString(StringTable.TimeoutTag(), Timeout.ToString());
				}
			}
			writer.WriteEndElement();
		}

		#endregion
	}
}

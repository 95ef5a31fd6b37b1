/*
 * Writes a slave's CoE mailbox settings: each CoE init command inside an init-command container,
 * followed by the profile. Nothing is written when there are no commands and no profile, although
 * SyvoLioMailbox still emits a protocol marker for any non-null object.
 */
namespace SolreDor.Xml.Eni
{
	using System.Collections.Generic;
	using System.Xml;
	using App.Strings;
using DraneZa;

	public class SyvoLioMailboxCoe : ISyvoLioSerializeable
	{
		public List<SyvoLioCoeInitCommand> CoeInitCommands { get; set; }

		public SyvoLioCoeProfile Profile { get; set; }

		public SyvoLioMailboxCoe()
		{
			CoeInitCommands = new List<SyvoLioCoeInitCommand>();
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

			// 11.03: if no data at all, Coe can be omitted
			if ((CoeInitCommands == null || CoeInitCommands.Count == 0) && Profile == null)
				return;

			writer.WriteStartElement(StringTable.GetString932());
			// CoE init cmd container is optional
			if (CoeInitCommands != null)
			{
				// The container appears only when at least one command exists, so a profile-only
				// CoE element has no empty command wrapper.
				if (CoeInitCommands.Count != 0)
				{
					writer.WriteStartElement(StringTable.InitCmdsTag());
				}
				foreach (SyvoLioCoeInitCommand ic in CoeInitCommands)
				{
					ic.GenerateXml(writer, serInfo);
				}
				if (CoeInitCommands.Count != 0)
				{
					writer.WriteEndElement();
				}
			}
			// since ENI V1.0.01 the profile follows after all init commands
			if (Profile != null)
			{
				Profile.GenerateXml(writer, serInfo);
			}

			writer.WriteEndElement(); // Coe
		}
	}
}

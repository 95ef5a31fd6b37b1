/*
 * Holds master-level EoE limits for ports, frames and MAC addresses and writes them as three
 * decimal child elements of one container.
 */
namespace SolreDor.Xml.Eni
{
	using System.Xml;
	using App.Strings;
using DraneZa;

	// EoE is only present in master
	public class SyvoLioEoE : ISyvoLioSerializeable
	{
		public uint MaxPorts { get; set; }

		public uint MaxFrames { get; set; }

		public uint MaxMacs { get; set; }

		/// <summary>
		/// New instances start from the values Init sets: one port, 100 frames and 100 MACs.
		/// </summary>
		public SyvoLioEoE()
		{
			Init();
		}

		/// <summary>
		/// Can be called again to reset all three limits to these defaults.
		/// </summary>
		public void Init()
		{
			// set resonable values
			MaxPorts = 1;
			MaxFrames = 100;
			MaxMacs = 100;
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

			writer.WriteStartElement(StringTable.GetString350());
			writer.WriteElementString(StringTable.MaxPortsTag(), MaxPorts.ToString());
			writer.WriteElementString(StringTable.MaxFramesTag(), MaxFrames.ToString());
			writer.WriteElementString(StringTable.MaxMacsTag(), MaxMacs.ToString());
			writer.WriteEndElement(); // Eoe
		}
	}
}

/*
 * Lists the sub-devices from the device description of the slave being serialized, copying each
 * entry's product code, revision and its previous device and port links.
 */
using SolreDor;
using System.Collections.Generic;

namespace App.Options
{
	internal class SubDevice
	{
		public uint? ProductCode { get; set; }

		public uint? RevisionNo { get; set; }

		public uint? PreviousDevice { get; set; }

		public uint? PreviousPortNo { get; set; }

		public static List<SubDevice> FromConfiguration(SolreDor.EcSerializationInfo info)
		{
			// Returns null, not an empty list, when the description has no sub-device list;
			// otherwise one entry per source item, in the same order.
			if (info.SlaveConfiguration.B().SubDevices == null)
			{
				return null;
			}
			List<SubDevice> list = new List<SubDevice>();
			foreach (SolreDor.Xml.Esi.EcEsiInfoSubDevice current in info.SlaveConfiguration.B().SubDevices)
			{
				SubDevice item = new SubDevice
				{
					ProductCode = current.ProductCode,
					RevisionNo = current.RevisionNo,
					PreviousDevice = current.PreviousDevice,
					PreviousPortNo = current.PreviousPortNo
				};
				list.Add(item);
			}
			return list;
		}
	}
}

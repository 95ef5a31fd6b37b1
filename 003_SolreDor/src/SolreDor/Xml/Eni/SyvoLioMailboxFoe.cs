/*
 * Both methods are empty, so this FoE entry writes no XML itself.
 */
namespace SolreDor.Xml.Eni
{
	using System.Xml;
using DraneZa;

	public class SyvoLioMailboxFoe : ISyvoLioSerializeable
	{
		public void Update()
		{
		}

		public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
		{
		}
	}
}

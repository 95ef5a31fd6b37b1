/*
 * GenerateXml is empty, so this VoE entry writes no XML itself.
 */
namespace SolreDor.Xml.Eni
{
	using System.Xml;
using DraneZa;

	public class SyvoLioMailboxVoe : ISyvoLioSerializeable
	{
		public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
		{
		}
	}
}

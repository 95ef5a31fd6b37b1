namespace SolreDor.Xml.Esi {
    using System;
    using System.Collections.Generic;
    using System.Xml.XPath;
    using System.Xml;

    /// <summary>
    /// Provides extension on a typed list
    /// </summary>
    public class EcEsiSerializeableList<T> where T : IEcEsiSerializeable {
        /// <summary>
        /// Serializes the XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="objList">The obj list.</param>
        /// <param name="tagName">Name of the tag.</param>
        public static void SerializeXml(XmlWriter writer, List<T> objList, string tagName = null) {
            if (objList == null || objList.Count == 0)
                return;
            if (tagName != null)
                writer.WriteStartElement(tagName);
            foreach (T obj in objList) {
                obj.SerializeXml(writer);
            }
            if (tagName != null)
                writer.WriteEndElement();
        }

        /// <summary>
        /// Deserializes the XML.
        /// </summary>
        /// <param name="serInfo">The ser info.</param>
        /// <param name="nodeIt">The node iterator.</param>
        /// <param name="args">Arguments passed to constructor. If null the default constructor will be used.</param>
        /// <returns></returns>
        public static List<T> DeserializeXml(EcEsiSerializationInfo serInfo, XPathNodeIterator nodeIt, params object[] args) {
            List<T> list = new List<T>();
            if (nodeIt == null)
                return list;
            while (nodeIt.MoveNext()) {
                T obj = (T)Activator.CreateInstance(typeof(T), args);
                if (obj.DeserializeXml(serInfo, nodeIt.Current))
                    list.Add(obj);
            }
            return list;
        }
    }
}

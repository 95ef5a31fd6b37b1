using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace SolreDor
{
    /// <summary>
    /// Reads and writes the project's serializable document types (the generated ESI model
    /// <c>EtherCATInfo</c>, the ESI cache) either as XML or in the binary form of the
    /// <c>[Serializable]</c> types. Reading recognises the form by the first byte of the stream.
    /// </summary>
    internal sealed class SyvoLioTypeSerializer
    {
        /// <summary>
        /// The first byte of a binary formatter stream (its serialization header record).
        /// </summary>
        private const int BinaryHeaderRecord = 0x00;

        /// <summary>
        /// XML serializers by document type.
        /// </summary>
        private readonly Dictionary<Type, XmlSerializer> _xmlSerializers = new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// The shared instance.
        /// </summary>
        public static SyvoLioTypeSerializer Instance { get; } = new SyvoLioTypeSerializer();

        private SyvoLioTypeSerializer()
        {
        }

        /// <summary>
        /// Reads an object of the given type from an XML or binary stream.
        /// </summary>
        /// <param name="stream">Stream to read from.</param>
        /// <param name="type">Type of the document.</param>
        /// <returns>The object read.</returns>
        public object Deserialize(Stream stream, Type type)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            if (type == null) throw new ArgumentNullException(nameof(type));

            if (!stream.CanSeek)
            {
                var memory = new MemoryStream();
                stream.CopyTo(memory);
                memory.Position = 0;
                stream = memory;
            }

            long start = stream.Position;
            int first = stream.ReadByte();
            stream.Position = start;

            if (first == BinaryHeaderRecord)
            {
                var formatter = new BinaryFormatter { Binder = new DocumentBinder(type) };
                object result = formatter.Deserialize(stream);
                if (result != null && !type.IsInstanceOfType(result))
                    throw new SerializationException(type.FullName + " expected, " + result.GetType().FullName + " found.");
                return result;
            }

            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = false, IgnoreComments = true, DtdProcessing = DtdProcessing.Prohibit }))
            {
                return GetXmlSerializer(type).Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes an object to a stream.
        /// </summary>
        /// <param name="stream">Stream to write to.</param>
        /// <param name="value">Object to write.</param>
        /// <param name="binary">Whether to write the binary form instead of XML.</param>
        public void Serialize(Stream stream, object value, bool binary)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            if (value == null) throw new ArgumentNullException(nameof(value));

            if (binary)
            {
                new BinaryFormatter().Serialize(stream, value);
                return;
            }

            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false };
            using (var writer = XmlWriter.Create(stream, settings))
            {
                GetXmlSerializer(value.GetType()).Serialize(writer, value);
            }
        }

        private XmlSerializer GetXmlSerializer(Type type)
        {
            lock (_xmlSerializers)
            {
                XmlSerializer serializer;
                if (!_xmlSerializers.TryGetValue(type, out serializer))
                {
                    serializer = new XmlSerializer(type);
                    _xmlSerializers.Add(type, serializer);
                }
                return serializer;
            }
        }

        /// <summary>
        /// Lets the binary formatter create only types of the document's own assembly and of the
        /// core library's plain values (strings, primitives, arrays of them), nothing else a stream may name.
        /// </summary>
        private sealed class DocumentBinder : SerializationBinder
        {
            private readonly Type _documentType;

            public DocumentBinder(Type documentType)
            {
                _documentType = documentType;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = _documentType.Assembly.GetType(typeName, false);
                if (type == null)
                {
                    type = typeof(object).Assembly.GetType(typeName, false);
                    if (type != null && !IsPlainValue(type))
                        type = null;
                }
                if (type == null)
                    throw new SerializationException("Type " + typeName + " is not part of the document.");
                return type;
            }

            private static bool IsPlainValue(Type type)
            {
                while (type.IsArray)
                    type = type.GetElementType();
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object) ||
                       type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
            }
        }
    }
}

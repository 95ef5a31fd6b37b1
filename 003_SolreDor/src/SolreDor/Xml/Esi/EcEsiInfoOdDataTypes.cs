/*
 * Models object dictionary data types read from ESI XML. An abstract base ties each type to its
 * owning dictionary and holds its name, bit size and properties. An enum type is a list of named
 * integer constants, and a complex type is a set of sub-items kept in a dictionary sorted by
 * sub-index. Each class reads itself from an XPathNavigator node and writes itself back through an
 * XmlWriter. The enum and complex types first run the shared DeserializeCommon step of
 * EcEsiInfoOdDataTypeSimple, then read their own children, and each sub-item keeps a link to the
 * complex type that created it.
 */
namespace SolreDor.Xml.Esi {
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;
    using System.Xml.XPath;
    using DraneZa.Logger;
    using System;
    using App.Strings;

    /// <summary>
    /// Subclasses supply the XML reading and writing. The base only requires an owning dictionary
    /// and starts Properties as an empty list, so Properties is not null unless a caller assigns
    /// null.
    /// </summary>
    public abstract class EcEsiInfoOdDataType : IEcEsiSerializeable {
        protected EcEsiInfoOdDataType(EcEsiInfoOd od) {
            // A true result from the argument check means od was null, and construction stops with
            // ArgumentNullException, so a constructed instance always starts with an owner.
            if (InternalError.AssertArgument(od != null, StringTable.GetString1831())) {
                throw new ArgumentNullException(StringTable.GetString1543());
            }
            Od = od;
            Properties = new List<EcEsiInfoOdProperty>();
        }
        public override string ToString() {
            // Returns Name as is, so the result is null until something assigns Name.
            return Name;
        }
        #region Implementation of IEcEsiSerializeable

        public abstract bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node);
        public abstract void SerializeXml(XmlWriter writer);

        #endregion

        public EcEsiInfoOd Od { get; set; }
        public string Name { get; set; }
        public uint BitSize { get; set; }
        public List<EcEsiInfoOdProperty> Properties { get; set; }
    }

    /// <summary>
    /// One named value of an enum data type, holding a multi-language label and an integer value,
    /// which SerializeXml writes as one element.
    /// </summary>
    public class EcEsiInfoOdDataTypeEnumConstant : IEcEsiSerializeable {
        public override string ToString() {
            if (Text == null)
                return StringTable.GetString58();
            // Text can hold several languages; only the entry for language code 1033 is shown, and
            // a null Text gives a fixed string instead of throwing.
            return Text.Get(1033);
        }
        #region IEcEsiSerializeable
        [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node) {
            // On a null argument the method returns false before assigning anything, so Text and
            // Enum keep their previous values.
            if (InternalError.AssertArgument(serInfo != null && node != null, StringTable.GetString1806())) return false;
            Text = EcXmlUtility.ParseMultiLangText(node, StringTable.GetString1832());
            var navConstVal = node.SelectSingleNode(StringTable.GetString102());
            // The value element is looked up without a null check, so a missing element is passed
            // on to ParseInt to handle.
            Enum = EcXmlUtility.ParseInt(serInfo, navConstVal);
            return true;
        }

        public void SerializeXml(XmlWriter writer) {
            if (InternalError.AssertArgument(writer != null, StringTable.GetString963())) return;
            writer.WriteStartElement(StringTable.GetString1799());
            EcXmlUtility.WriteMultiLangText(writer, StringTable.GetString1832(), Text);
            // Enum is written as the decimal text from int.ToString, the same form ParseInt reads
            // back.
            writer.WriteElementString(StringTable.GetString102(), Enum.ToString());
            writer.WriteEndElement();
        }

        #endregion

        public EcEsiText Text;
        public int Enum;
    }

    /// <summary>
    /// Enum data type whose constants are read from repeated child elements, with an optional base
    /// type name kept alongside them.
    /// </summary>
    public class EcEsiInfoOdDataTypeEnum : EcEsiInfoOdDataType {
        public EcEsiInfoOdDataTypeEnum(EcEsiInfoOd od)
            : base(od) {
            Constants = new List<EcEsiInfoOdDataTypeEnumConstant>();
        }
        [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node) {
            if (InternalError.AssertArgument(serInfo != null && node != null, StringTable.GetString2174())) return false;

            // Shared fields are read first by the simple type's helper, then the enum-specific
            // children.
            EcEsiInfoOdDataTypeSimple.DeserializeCommon(serInfo, this, node);

            var navBaseType = node.SelectSingleNode(StringTable.GetString2172());
            // BaseTypeName stays null when the element is absent, and SerializeXml then leaves it
            // out, so the optional element round-trips.
            if (navBaseType != null)
                BaseTypeName = navBaseType.Value;

            var navConst = node.Select(StringTable.GetString1799());
            // The whole Constants list is replaced by the list built from the matching children,
            // so constants added before this call are dropped.
            Constants = EcEsiSerializeableList<EcEsiInfoOdDataTypeEnumConstant>.DeserializeXml(serInfo, navConst);

            return true;
        }

        public override void SerializeXml(XmlWriter writer) {
            if (InternalError.AssertArgument(writer != null, StringTable.GetString2171())) return;
            writer.WriteStartElement(StringTable.GetString981());
            writer.WriteElementString(StringTable.GetString909(), Name);
            if (BaseTypeName != null)
                writer.WriteElementString(StringTable.GetString2172(), BaseTypeName);
            writer.WriteElementString(StringTable.GetString1181(), BitSize.ToString());
            // Constants are passed null where Properties get a wrapper element name, so the two
            // lists are written in different shapes.
            EcEsiSerializeableList<EcEsiInfoOdDataTypeEnumConstant>.SerializeXml(writer, Constants, null);
            EcEsiSerializeableList<EcEsiInfoOdProperty>.SerializeXml(writer, Properties, StringTable.GetString1811());
            writer.WriteEndElement();
        }

        public string BaseTypeName { get; set; }
        public List<EcEsiInfoOdDataTypeEnumConstant> Constants { get; private set; }
    }

    /// <summary>
    /// Member of a complex type, with its position given by an optional sub-index and a bit offset
    /// and size inside the parent.
    /// </summary>
    public class EcEsiInfoOdDataTypeSubItem : IEcEsiSerializeable {
        public EcEsiInfoOdDataTypeSubItem(EcEsiInfoOdDataTypeComplex dt) {
            Parent = dt;
        }
        public override string ToString() {
            return Name;
        }
        public EcEsiInfoOdDataTypeComplex Parent { get; set; }
        /// <summary>
        /// Null when the XML has no sub-index element; the complex type then gives this item a key
        /// from its own counter.
        /// </summary>
        public uint? SubIndex { get; set; }
        public string Name { get; set; }
        public EcEsiInfoOdDataType Type { get; set; }
        public string TypeName { get; set; }
        public uint BitSize { get; set; }
        public uint BitOffs { get; set; }
        public EcEsiInfoOdFlags Flags { get; set; }
        public byte[] Data { get; set; }

        #region IEcEsiSerializeable
        [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node) {
            if (InternalError.AssertArgument(serInfo != null && node != null, StringTable.GetString1806())) return false;

            var navSubIndex = node.SelectSingleNode(StringTable.GetString1833());
            if (navSubIndex != null) {
                // The sub-index is read with the hex-aware parser; it is only set when its element
                // exists.
                SubIndex = EcXmlUtility.ParseHexInt(serInfo, navSubIndex);
            }
            var navName = node.SelectSingleNode(StringTable.GetString909());
            Name = navName.Value;
            var navType = node.SelectSingleNode(StringTable.GetString915());
            TypeName = navType.Value;
            var navBitOffs = node.SelectSingleNode(StringTable.GetString1182());
            BitOffs = EcXmlUtility.ParseUint(serInfo, navBitOffs);
            var navBitSize = node.SelectSingleNode(StringTable.GetString1181());
            BitSize = EcXmlUtility.ParseUint(serInfo, navBitSize);
            var navFlags = node.SelectSingleNode(StringTable.GetString1808());
            if (navFlags != null) {
                // Flags is only created when its element exists, so it stays null otherwise and
                // SerializeXml then writes no flags.
                Flags = new EcEsiInfoOdFlags();
                Flags.DeserializeXml(serInfo, navFlags);
            }
            return true;
        }

        public void SerializeXml(XmlWriter writer) {
            if (InternalError.AssertArgument(writer != null, StringTable.GetString963())) return;
            writer.WriteStartElement(StringTable.GetString1800());
            if (SubIndex != null)
                writer.WriteElementString(StringTable.GetString1833(), SubIndex.ToString());
            writer.WriteElementString(StringTable.GetString909(), Name);
            writer.WriteElementString(StringTable.GetString915(), TypeName);
            writer.WriteElementString(StringTable.GetString1181(), BitSize.ToString());
            writer.WriteElementString(StringTable.GetString1182(), BitOffs.ToString());
            if (Flags != null)
                Flags.SerializeXml(writer);
            writer.WriteEndElement();
        }

        #endregion
    }

    /// <summary>
    /// Complex data type whose sub-items are stored by sub-index in a SortedDictionary, so they are
    /// always written in ascending key order.
    /// </summary>
    public class EcEsiInfoOdDataTypeComplex : EcEsiInfoOdDataType {
        public EcEsiInfoOdDataTypeComplex(EcEsiInfoOd od) : base(od) {
            SubItems = new SortedDictionary<uint, EcEsiInfoOdDataTypeSubItem>();
        }

        [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node) {
            if (InternalError.AssertArgument(serInfo != null && node != null, StringTable.GetString1806())) return false;

            EcEsiInfoOdDataTypeSimple.DeserializeCommon(serInfo, this, node);

            var navItems = node.Select(StringTable.GetString1800());
            // Items without their own sub-index get the key 65536 plus their position. For
            // example, items with sub-index 2, none and 1 get keys 2, 65537 and 1, and they are
            // written in the order 1, 2, 65537.
            uint autoIndex = 65536u;
            while (navItems.MoveNext()) {
                var subItem = new EcEsiInfoOdDataTypeSubItem(this);
                // The sub-item's own result is not checked, so its key comes from whatever it
                // managed to read.
                subItem.DeserializeXml(serInfo, navItems.Current);
                uint subIndex = subItem.SubIndex ?? autoIndex;
                // A repeated key, whether explicit or generated, stops the read with false, and
                // the items added before it stay in SubItems.
                if (SubItems.ContainsKey(subIndex)) {
                    EcXmlUtility.ReportEsiError(serInfo, navItems.Current, StringTable.GetString2175());
                    return false;
                }
                SubItems.Add(subIndex, subItem);
                // The counter advances for every item, including those with an explicit sub-index,
                // so generated keys track each item's position in the document.
                autoIndex++;
            }
            return true;
        }

        public override void SerializeXml(XmlWriter writer) {
            if (InternalError.AssertArgument(writer != null, StringTable.GetString2171())) return;
            writer.WriteStartElement(StringTable.GetString981());
            writer.WriteElementString(StringTable.GetString909(), Name);
            writer.WriteElementString(StringTable.GetString1181(), BitSize.ToString());
            foreach (var kvp in SubItems) {
                kvp.Value.SerializeXml(writer);
            }
            EcEsiSerializeableList<EcEsiInfoOdProperty>.SerializeXml(writer, Properties, StringTable.GetString1811());
            writer.WriteEndElement();
        }

        public SortedDictionary<uint, EcEsiInfoOdDataTypeSubItem> SubItems { get; private set; }
    }
}

namespace SolreDor
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Xml;
    using System.Xml.XPath;
    using System.Text;
    using SolreDor.Xml.Esi;
    using DraneZa;
    using System.Diagnostics;
    using System.Linq;
    using App.Strings;
    using App.Configuration;

    /// <summary>
    /// Utilities for serializing and deserializing ESI data.
    /// </summary>
    public class EcXmlUtility
    {
        /// <summary>
        /// Represents the operating system platform.
        /// </summary>
        public enum EOsPlatform
        {
            /// <summary>
            /// An unknown platform.
            /// </summary>
            EUnknown,

            /// <summary>
            /// A Windows platform.
            /// </summary>
            EWindows,

            /// <summary>
            /// A Unix platform.
            /// </summary>
            EUnix,

            /// <summary>
            /// A Mac platform.
            /// </summary>
            EMac
        }

        /// <summary>
        /// Represents the operating system architecture (32-bit or 64-bit).
        /// </summary>
        public enum EOsArchitecture
        {
            /// <summary>
            /// An unknown platform.
            /// </summary>
            EUnknown,

            /// <summary>
            /// 32-bit architecture.
            /// </summary>
            EX86,
            
            /// <summary>
            /// 64-bit architecture.
            /// </summary>
            EX64,
            
            /// <summary>
            /// ARM architecture.
            /// </summary>
            EArm,
            
            /// <summary>
            /// ARM64 architecture.
            /// </summary>
            EArm64
        }

        /// <summary>
        /// Renders a byte as the HexBinary datatype.
        /// </summary>
        /// <param name="data">The byte array to be written as a HexBinary</param>
        /// <returns>The data rendered as a HexBinary or the empty string if data is null.</returns>
        public static string ToHexBinary( byte[] data )
        {
            if( data == null )
            {
                return ( String.Empty );
            }
            else
            {
                return string.Join("", data.Select(b => b.ToString("X2")).ToArray());
            }
        }

        /// <summary>
        /// Renders an uint32 value as an HexDec datatype.
        /// </summary>
        /// <param name="val">The value to be converted.</param>
        /// <returns>The value rendered as HexDec datatype.</returns>
        public static string ToHexDec( uint val )
        {
            return ( "#x" + val.ToString( "X8" ) );
        }

        /// <summary>
        /// Renders an uint64 value as an HexDec datatype.
        /// </summary>
        /// <param name="val">The value to be converted.</param>
        /// <returns>The value rendered as HexDec datatype.</returns>
        public static string ToHexDec( ulong val )
        {
            return ( "#x" + val.ToString( "X8" ) );
        }

        /// <summary>
        /// Write an optional attribute only when it is "true".
        /// </summary>
        /// <param name="writer">The Xml writer to output the attribute.</param>
        /// <param name="attrName">The name of the attribute.</param>
        /// <param name="attrValue">The value of the attribute.</param>
        public static void WriteOptionalBoolAttr( XmlWriter writer, string attrName, bool? attrValue )
        {
            if( writer != null && attrValue != null && attrValue == true )
            {
                WriteOptionalBoolAttr2(writer, attrName, true);
            }
        }

        /// <summary>
        /// Write an optional attribute.
        /// </summary>
        /// <param name="writer">The Xml writer to output the attribute.</param>
        /// <param name="attrName">The name of the attribute.</param>
        /// <param name="attrValue">The value of the attribute.</param>
        public static void WriteOptionalBoolAttr2(XmlWriter writer, string attrName, bool? attrValue)
        {
            if (writer != null && attrValue != null)
            {
                if (SolreDorDefaults.CompatibilityMode == SolreDorDefaults.ECompatibilityMode.ETwinCat2 ||
                    SolreDorDefaults.CompatibilityMode == SolreDorDefaults.ECompatibilityMode.ETwinCat3)
                {
                    writer.WriteAttributeString(attrName, ((bool)attrValue)?"True":"False");
                }

                else
                {
                    writer.WriteAttributeString(attrName, ((bool)attrValue) ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Write an optional integer attribute.
        /// </summary>
        /// <param name="writer">The Xml writer to output the attribute.</param>
        /// <param name="attrName">The name of the attribute.</param>
        /// <param name="attrValue">The value of the attribute.</param>
        public static void WriteOptionalIntAttr(XmlWriter writer, string attrName, uint? attrValue)
        {
            if (writer != null && attrValue != null)
            {
                writer.WriteAttributeString(attrName, attrValue.ToString());
            }
        }

        /// <summary>
        /// Write an optional integer attribute.
        /// </summary>
        /// <param name="writer">The Xml writer to output the attribute.</param>
        /// <param name="attrName">The name of the attribute.</param>
        /// <param name="attrValue">The value of the attribute.</param>
        public static void WriteOptionalIntAttr(XmlWriter writer, string attrName, int? attrValue)
        {
            if (writer != null && attrValue != null)
            {
                writer.WriteAttributeString(attrName, attrValue.ToString());
            }
        }

        /// <summary>
        /// Write an optional hex integer attribute.
        /// </summary>
        /// <param name="writer">The Xml writer to output the attribute.</param>
        /// <param name="attrName">The name of the attribute.</param>
        /// <param name="attrValue">The value of the attribute.</param>
        public static void WriteOptionalHexAttr(XmlWriter writer, string attrName, uint? attrValue)
        {
            if (writer != null && attrValue != null)
            {
                writer.WriteAttributeString(attrName, EcXmlUtility.ToHexDec((uint)attrValue));
            }
        }

        /// <summary>
        /// Writes an optional string attribute.
        /// </summary>
        /// <param name="writer">The Xml writer to output the attribute.</param>
        /// <param name="attrName">The name of the attribute.</param>
        /// <param name="attrValue">The value of the attribute.</param>
        public static void WriteOptionalStringAttr(XmlWriter writer, string attrName, string attrValue)
        {
            if( writer != null && attrValue != null )
            {
                writer.WriteAttributeString( attrName, attrValue );
            }
        }

        /// <summary>
        /// Writes an optional bool element with a value.
        /// </summary>
        /// <param name="writer">The Xml writer to output the element.</param>
        /// <param name="name">The name of the element.</param>
        /// <param name="value">The value of the element.</param>
        public static void WriteOptionalBoolValue(XmlWriter writer, string name, bool? value)
        {
            if( writer != null && value != null )
            {
                if (SolreDorDefaults.CompatibilityMode == SolreDorDefaults.ECompatibilityMode.ETwinCat2 ||
                    SolreDorDefaults.CompatibilityMode == SolreDorDefaults.ECompatibilityMode.ETwinCat3)
                {
                    writer.WriteElementString(name, ((bool)value)?"True":"False");
                }
                else
                {
                    writer.WriteElementString(name, ((bool)value) ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// Write a comment. It replaces consecutive hyphens (double-hyphens) with single hyphens.
        /// </summary>
        /// <param name="writer">XmlWriter for ML.</param>
        /// <param name="comment">Comment to be exported.</param>
        public static void WriteXmlComment( XmlWriter writer, string comment )
        {

            if( writer != null && comment != null && comment.Length > 0 )
            {
                comment = comment.Replace( "--", "-" );
                writer.WriteComment( comment );
            }

        }

        /// <summary>
        /// Write a MultiLang Text element.
        /// </summary>
        /// <param name="writer">The Xml writer to output the comment.</param>
        /// <param name="name">The element name.</param>
        /// <param name="text">The text to be output.</param>
        public static void WriteMultiLangText( XmlWriter writer, string name, EcEsiText text )
        {
            if( text == null )
            {
                return;
            }

            foreach( EcEsiText.Language l in text.Languages )
            {
                // first create non-localized string
                writer.WriteStartElement( name );
                if( ( l.LcId > 0 ) && ( l.LcId != 0x0409 ) )
                {
                    // write LCID only if not "0" and not "english"
                    EcXmlUtility.WriteOptionalStringAttr( writer, "LcId", l.LcId.ToString() );
                }
                writer.WriteValue( l.Text );
                writer.WriteEndElement();
            }

        }

        /// <summary>
        /// Reports an ESI error for the given slave configuration.
        /// </summary>
        /// <param name="slaveConfiguration">The slave the error refers to.</param>
        /// <param name="msg">The error message.</param>
        internal static void ReportSlaveError( LayoutItem slaveConfiguration, string msg )
        {
            ReportEsiError( new EcSerializationInfo() { SlaveConfiguration = slaveConfiguration }, null, msg );
        }

        /// <summary>
        /// Reports an ESI error, completed by the slave type, the source file and the position within it.
        /// </summary>
        /// <param name="serInfo">Error reporting interface; nothing is reported if null.</param>
        /// <param name="dtNode">The node the error refers to, may be null.</param>
        /// <param name="msg">The error message.</param>
        public static void ReportEsiError( IEcSerializationInfo serInfo, XPathNavigator dtNode, string msg )
        {
            string location = String.Empty;
            if( serInfo == null )
            {
                return;
            }

            if( !String.IsNullOrEmpty( serInfo.GetSlaveType() ) )
            {
                location += String.Format( StringTable.GetString267(), serInfo.GetSlaveType() );
            }

            string xmlSource = serInfo.GetXmlSource();
            if( !String.IsNullOrEmpty( xmlSource ) && xmlSource.ToLower().EndsWith( StringTable.GetString268() ) )
            {
                string fileName = xmlSource;
                int separatorPos = xmlSource.LastIndexOf( Path.DirectorySeparatorChar );
                if( separatorPos != -1 )
                {
                    fileName = xmlSource.Substring( separatorPos + 1 );
                }
                location += String.Format( StringTable.GetString269(), fileName );

                IXmlLineInfo lineInfo = dtNode as IXmlLineInfo;
                if( lineInfo != null )
                {
                    location += String.Format( StringTable.GetString270(), lineInfo.LineNumber, lineInfo.LinePosition );
                }
            }

            location = location.Trim();
            location = location.TrimEnd( ',' );
            location = location.Trim();
            if( location.Length > 0 )
            {
                location = StringTable.GetString271() + location + StringTable.GetString57();
            }
            serInfo.ReportError( msg, location );
        }

        /// <summary>
        /// Returns the digits following a "#x" or "0x" prefix, or null if the string has no such prefix.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string ExtractHexPrefix( string str )
        {
            if( str.Length > 2 && ( str[0] == '#' || str[0] == '0' ) && str[1] == 'x' )
            {
                return ( str.Substring( 2 ) );
            }
            return ( null );
        }

        /// <summary>
        /// Extracts the text of the child elements with the given name in the language of the serialization info.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ParseMultiLangText( IEcSerializationInfo serInfo, XPathNavigator node, string name )
        {
            if( DraneZa.Logger.InternalError.AssertArgument( serInfo != null, StringTable.GetString272() ) )
            {
                return ( null );
            }
            if( DraneZa.Logger.InternalError.AssertArgument( node != null, StringTable.GetString273() ) )
            {
                return ( null );
            }
            if( DraneZa.Logger.InternalError.AssertArgument( name != null, StringTable.GetString274() ) )
            {
                return ( null );
            }
            return ( ParseMultiLangText( node, name, serInfo.GetLanguageTag() ) );
        }

        /// <summary>
        /// Extracts the text of the child elements with the given name in the given language, falling back to english.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="name"></param>
        /// <param name="langTag"></param>
        /// <returns></returns>
        public static string ParseMultiLangText( XPathNavigator node, string name, string langTag )
        {
            if( DraneZa.Logger.InternalError.AssertArgument( node != null, StringTable.GetString273() ) )
            {
                return ( null );
            }
            if( DraneZa.Logger.InternalError.AssertArgument( name != null, StringTable.GetString274() ) )
            {
                return ( null );
            }
            if( DraneZa.Logger.InternalError.AssertArgument( langTag != null, StringTable.GetString275() ) )
            {
                return ( null );
            }

            EcEsiText text = ParseMultiLangText( node, name );
            if( text == null )
            {
                return ( null );
            }
            return ( text.Get( langTag ) ?? text.Get( 0x0409 ) );
        }

        /// <summary>
        /// Collects all child elements with the given name into a multi-language text.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="name"></param>
        /// <returns>The text or null if no such child element exists.</returns>
        public static EcEsiText ParseMultiLangText( XPathNavigator node, string name )
        {
            if( DraneZa.Logger.InternalError.AssertArgument( node != null, StringTable.GetString273() ) )
            {
                return ( null );
            }
            if( DraneZa.Logger.InternalError.AssertArgument( name != null, StringTable.GetString274() ) )
            {
                return ( null );
            }
            if( !node.MoveToFirstChild() )
            {
                return ( null );
            }

            EcEsiText text = null;
            do
            {
                if( node.Name.Equals( name ) )
                {
                    string lcId = node.GetAttribute( "LcId", String.Empty );
                    if( text == null )
                    {
                        text = new EcEsiText();
                    }
                    text.Set( node.Value, lcId );
                }
            } while( node.MoveToNext() );

            node.MoveToParent();
            return ( text );
        }

        /// **********
        /// Deserialization of data types
        ///

        /// <summary>
        /// Extracts an integer value of Hex52 datatype from the given Xml Node.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static uint ParseHexInt( IEcSerializationInfo serInfo, XPathNavigator node )
        {
            if( node == null )
            {
                return ( 0x0000 );
            }
            return ( EcXmlUtility.ParseHexUInt32( node.Value, serInfo, node ) );
        }

        /// <summary>
        /// Try to extract an integer value of Hex52 datatype from the given Xml Node.
        /// If it fails null is returned.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static uint? ParseHexIntB(IEcSerializationInfo serInfo, XPathNavigator node)
        {
            if (node == null)
            {
                return (0x0000);
            }
            return (EcXmlUtility.ParseHexUInt32B(node.Value, serInfo, node));
        }

        /// <summary>
        /// Tries to extracts the integer from a hex string.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static uint ParseHexInt(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            return (EcXmlUtility.ParseHexUInt32(str, serInfo, node));
        }

        /// <summary>
        /// Tries to extracts the integer from a hex string.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static uint? ParseHexIntB(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            return (EcXmlUtility.ParseHexUInt32B(str, serInfo, node));
        }

        /// <summary>
        /// Extracts an uint32 value of Hex52 datatype from the given Xml Node and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static uint ParseHexUInt32( IEcSerializationInfo serInfo, XPathNavigator node )
        {
            if( DraneZa.Logger.InternalError.AssertArgument( node != null && node.Value != null, "ParseHexUInt32: node null" ) )
            {
                return ( UInt32.MaxValue );
            }
            return ( EcXmlUtility.ParseHexUInt32( node.Value, serInfo, node ) );
        }

        /// <summary>
        /// Extracts an uint32 value of Hex52 datatype from a string and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static uint ParseHexUInt32(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            uint? strU32 = EcXmlUtility.ParseHexUInt32B(str, serInfo, node);
            return ( strU32 == null ? UInt32.MaxValue : (uint)strU32 );
        }

        /// <summary>
        /// Extracts an integer value of Hex52 datatype from the given Xml Node and returns a null on error.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static uint? ParseHexUInt32B(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            if (str == null)
            {
                return null;
            }
            try
            {
                string strHex = ExtractHexPrefix(str);
                uint u32 = (strHex != null ? System.Convert.ToUInt32(strHex, 16) : System.Convert.ToUInt32(str, 10));
                return ( u32 );
            }
            catch (Exception)
            {
                EcXmlUtility.ReportEsiError(serInfo, node, "Element contains invalid value '" + str + "'.");
                uint? u32 = null;
                return ( u32 );
            }
        }

        /// <summary>
        /// Extracts an int value of Hex52 datatype from the given Xml Node and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static int ParseHexInt32( IEcSerializationInfo serInfo, XPathNavigator node )
        {
            if( DraneZa.Logger.InternalError.AssertArgument( node != null && node.Value != null, "ParseHexInt32: node null" ) )
            {
                return ( Int32.MaxValue );
            }
            return ( EcXmlUtility.ParseHexInt32( node.Value, serInfo, node ) );
        }

        /// <summary>
        /// Extracts an int32 value of Hex52 datatype from a string and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static int ParseHexInt32(string str, IEcSerializationInfo serInfo, XPathNavigator node = null)
        {
            if( str == null )
            {
                return ( Int32.MaxValue );
            }
            try
            {
                string strHex = ExtractHexPrefix(str);
                return ( strHex != null ? Convert.ToInt32( strHex, 16 ) : Convert.ToInt32( str, 10 ) );
            }
            catch( Exception )
            {
                EcXmlUtility.ReportEsiError( serInfo, node, "Element contains invalid value '" + str + "'." );
                return ( Int32.MaxValue );
            }
        }

        /// <summary>
        /// Extracts an int64 value of Hex52 datatype from the given Xml Node and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static long ParseHexInt64( IEcSerializationInfo serInfo, XPathNavigator node )
        {
            if (DraneZa.Logger.InternalError.AssertArgument(node != null && node.Value != null, 
                "EcXmlUtility.ParseHexInt64: ParseHexInt64: node null") )
            {
                return ( Int64.MaxValue );
            }
            return ( EcXmlUtility.ParseHexInt64( node.Value, serInfo, node ) );
        }

        /// <summary>
        /// Extracts an int64 value of Hex52 datatype from a string and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static long ParseHexInt64(string str, IEcSerializationInfo serInfo, XPathNavigator node = null)
        {
            if( str == null )
            {
                return ( Int64.MaxValue );
            }
            try
            {
                string strHex = ExtractHexPrefix( str );
                return ( strHex != null ? Convert.ToInt64( strHex, 16 ) : Convert.ToInt64( str, 10 ) );
            }
            catch( Exception )
            {
                EcXmlUtility.ReportEsiError( serInfo, node, "Element contains invalid value '" + str + "'." );
                return ( Int64.MaxValue );
            }
        }

        /// <summary>
        /// Extracts an uint64 value of Hex52 datatype from the given Xml Node and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static ulong ParseHexUInt64( IEcSerializationInfo serInfo, XPathNavigator node )
        {
            if( DraneZa.Logger.InternalError.AssertArgument( node != null && node.Value != null, "ParseHexUInt64: node null" ) )
            {
                return ( UInt64.MaxValue );
            }
            return ( EcXmlUtility.ParseHexUInt64( node.Value, serInfo, node ) );
        }

        /// <summary>
        /// Extracts an uint64 value of Hex52 datatype from a string and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static ulong ParseHexUInt64(string str, IEcSerializationInfo serInfo, XPathNavigator node = null)
        {
            if( str == null )
            {
                return ( UInt64.MaxValue );
            }
            try
            {
                string strHex = ExtractHexPrefix( str );
                return ( strHex != null ? Convert.ToUInt64( strHex, 16 ) : Convert.ToUInt64( str, 10 ) );
            }
            catch( Exception )
            {
                EcXmlUtility.ReportEsiError( serInfo, node, "Element contains invalid value '" + str + "'." );
                return ( UInt64.MaxValue );
            }
        }

        /// <summary>
        /// Extracts an uint value from the given xml node and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static uint ParseUint( IEcSerializationInfo serInfo, XPathNavigator node )
        {
            if( DraneZa.Logger.InternalError.AssertArgument( node != null && node.Value != null, "ParseUint: node null" ) )
            {
                return ( UInt32.MaxValue );
            }
            return ( EcXmlUtility.ParseUint( node.Value, serInfo, node ) );
        }

        /// <summary>
        /// Extracts an uint value from a string and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static uint ParseUint(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            uint ret;
            if( UInt32.TryParse( str, out ret ) )
            {
                return ( ret );
            }
            EcXmlUtility.ReportEsiError( serInfo, node, "Element contains invalid value '" + str + "'." );
            return ( UInt32.MaxValue );
        }

        /// <summary>
        /// Extracts an integer value from the given xml node and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static int ParseInt( IEcSerializationInfo serInfo, XPathNavigator node )
        {
            if( DraneZa.Logger.InternalError.AssertArgument( node != null && node.Value != null, "ParseInt: node null" ) )
            {
                return ( Int32.MaxValue );
            }
            return ( EcXmlUtility.ParseInt( node.Value, serInfo, node ) );
        }

        /// <summary>
        /// Extracts an integer value from a string and reports an error if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static int ParseInt(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            int? ret = EcXmlUtility.ParseIntB( str, serInfo, node );
            return ( ret == null ? Int32.MaxValue : ( int )ret );
        }

        /// <summary>
        /// Extracts an integer value from a string and returns null if parsing fails.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public static int? ParseIntB(string str, IEcSerializationInfo serInfo = null, XPathNavigator node = null)
        {
            if ((str == null) || (str.Length == 0))
            {
                return ( null );
            }
            int ret;
            if (Int32.TryParse(str, out ret))
            {
                return ( ret );
            }
            EcXmlUtility.ReportEsiError(serInfo, node, "Element contains invalid value '" + str + "'.");
            return ( null );
        }

        /// <summary>
        /// Extracts a sequence of byte values from a string, encoded as hex pairs separated
        /// by whitespace.
        /// </summary>
        /// <param name="str"></param>
        public static byte[] ParseHexBinary( string str )
        {
            return ( EcXmlUtility.ParseHexBinary( null, str ) );
        }

        /// <summary>
        /// Extracts a sequence of byte values from a string, encoded as hex pairs separated
        /// by whitespace.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="str"></param>
        public static byte[] ParseHexBinary( IEcSerializationInfo serInfo, string str )
        {
            if( str == null || str.Length == 0 )
            {
                return ( null );
            }

            // remove whitespace
            str = str.Trim();

            if( ( str.Length % 2 ) != 0 )
            {
                // remove last character in case string has odd character count
                str = str.Substring( 0, str.Length - 1 );
            }

            try
            {
                byte[] data = new byte[str.Length / 2];
                int pos = 0;
                for( int i = 0; i < data.Length; i++ )
                {
                    string s = new string( new char[] { str[pos], str[pos + 1] } );
                    data[i] = ( byte )Convert.ToInt32( s, 16 );
                    pos += 2;
                }
                return ( data );
            }
            catch( Exception )
            {
                EcXmlUtility.ReportEsiError( serInfo, null, "Element contains invalid value '" + str + "'." );
                return ( null );
            }
        }

        public static bool ParseBoolean( string str )
        {
            return ( EcXmlUtility.ParseBoolean( null, str ) );
        }


        /// <summary>
        /// Parses a Boolean from Xml data.
        /// </summary>
        /// <remarks>
        /// This Boolean may be represented by the String's "True"/"False" or "1"/"0"
        /// </remarks>
        /// <param name="str"></param>
        public static bool ParseBoolean( IEcSerializationInfo serInfo, string str )
        {
            if( String.IsNullOrEmpty(str) )
            {
                return ( false );
            }
            else
            {
                if( str.Equals( "1" ) || str.Equals("True") | str.Equals("true") )
                {
                    return ( true );
                }
                else if( str.Equals( "0" ) || str.Equals("False") || str.Equals("false") )
                {
                    return ( false );
                }
                else
                {
                    ReportEsiError( serInfo, null, "Element contains invalid value '" + str + "'." );
                    return ( false );
                }
            }
        }

        /// <summary>
        /// Pares a double.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double ParseDouble(IEcSerializationInfo serInfo, string str, XPathNavigator node=null)
        {
            if( str == null || str.Length == 0 )
            {
                return ( 0.0 );
            }
            try
            {
                NumberFormatInfo provider = new NumberFormatInfo();
                provider.NumberDecimalSeparator = ".";
                return Double.Parse( str, provider );
            }
            catch( Exception )
            {
                EcXmlUtility.ReportEsiError( serInfo, node, "Element contains invalid value '" + str + "'." );
                return ( 0.0 );
            }
        }

        /// <summary>
        /// This method is used to create a string that can be written to an ESI/ETG XML file.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ParseDoubleToString( double value )
        {
            NumberFormatInfo numFormat = new NumberFormatInfo();
            numFormat.NumberDecimalSeparator = ".";
            return value.ToString( numFormat );
        }

        /// <summary>
        /// Parses an image. Also accepts "<FileName>" elements.
        /// </summary>
        /// <remarks>
        /// Opens a file in the given path (fileName) and reads all content into a byte-array.
        /// </remarks>
        /// <param name="serInfo"></param>
        /// <param name="parentNode"></param>
        /// <param name="referrerXml"></param>
        /// <returns></returns>
        public static byte[] ParseImage( IEcSerializationInfo serInfo, XPathNavigator parentNode, string referrerXml=null )
        {
            if( parentNode == null )
            {
                return ( null );
            }

            byte[] content = null;
            XPathNavigator nav;

            if( ( nav = parentNode.SelectSingleNode( "String" ) ) != null )
            {
                /// "String" elements are used with ETG3000
                ///
                content = EcXmlUtility.EncodeImage( serInfo, nav.Value );
            }
            else if( ( nav = parentNode.SelectSingleNode( "FileName" ) ) != null )
            {
                /// "FileName" elements are used <v1.14, which was an official known standard format (at least for XTI, but should also work fine for ETG3000).
                ///
                content = LoadImageFromFile( serInfo, nav.Value, referrerXml );
            }
            else if( ( nav = parentNode.SelectSingleNode( "Image" ) ) != null )
            {
                /// "Image" is an unofficial legacy format.
                ///
                content = EcXmlUtility.EncodeImage( serInfo, nav.Value );
            }
            return ( content );
        }

        /// <summary>
        /// Parses an image. Also accepts "<FileName>" element.
        /// </summary>
        /// <remarks>
        /// Opens a file in the given path (fileName) and reads all content into a byte-array.
        /// </remarks>
        /// <param name="name"></param>
        /// <param name="imageData"></param>
        /// <returns></returns>
        public static byte[] ParseImage( string name, string imageData, string imgSearchPath=null )
        {
            return ( EcXmlUtility.ParseImage( null, name, imageData, imgSearchPath ) );
        }

        /// <summary>
        /// Parses an image. Also accepts "<FileName>" elements.
        /// </summary>
        /// <remarks>
        /// Opens a file in the given path (fileName) and reads all content into a byte-array.
        /// </remarks>
        /// <param name="serInfo"></param>
        /// <param name="name"></param>
        /// <param name="imageData"></param>
        /// <param name="imgSearchPath">if the image is referenced by name (i.e. contained in a CAB) then this is the path within the CAB</param>
        /// <remarks>
        /// The search path (within a CAB) is usually the folder containing the file that references the picture.
        /// </remarks>
        /// <returns></returns>
        public static byte[] ParseImage( IEcSerializationInfo serInfo, string name, string imageData, string imgSearchPath=null )
        {
            if( name == null || imageData == null )
            {
                return ( null );
            }

            byte[] content = null;

            switch( name )
            {
                case "String":
                    /// "String" elements are used with ETG3000
                    ///
                    content = EcXmlUtility.EncodeImage( serInfo, imageData );
                    break;
                case "Image":
                    /// legacy images
                    ///
                    content = EcXmlUtility.EncodeImage( serInfo, imageData );
                    break;
                case "FileName":
                    /// "FileName" elements are used <v1.14, which was an official known standard format (at least for XTI, but should also work fine for ETG3000).
                    ///
                    content = LoadImageFromFile( serInfo, imageData, imgSearchPath );
                    break;
            }
            return ( content );
        }

        /// <summary>
        /// Loads the image from the file.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="filename"></param>
        /// <param name="referrerXml"></param>
        /// <returns></returns>
        public static byte[] LoadImageFromFile( IEcSerializationInfo serInfo, string filename, string referrerXml )
        {
            // open file an get content
            Stream fs = null;
            try
            {
                fs = SyvoLioFile.GlobalIoManager.GetReadRelativeFileStream(filename, referrerXml);
                if (fs == null)
                {
                    throw new FileNotFoundException();
                }
                byte[] fileContent = new byte[fs.Length];

                if( fs.Read( fileContent, 0, fileContent.Length ) != fileContent.Length )
                {
                    throw new FileNotFoundException();
                }

                return ( fileContent );
            }
            catch( Exception )
            {
                EcXmlUtility.ReportEsiError( serInfo, null, "Failed to load image from file '" + filename + "'." );
                return ( null );
            }
            finally
            {
                if( fs != null )
                {
                    fs.Dispose(); 
                    fs = null;
                }
            }
        }

        /// <summary>
        /// Tries to create an ETC image byte-array from a hex-byte string.
        /// </summary>
        /// <param name="imageData"></param>
        /// <returns></returns>
        public static byte[] EncodeImage(string imageData)
        {
            return ( EcXmlUtility.EncodeImage( null, imageData ) );
        }

        /// <summary>
        /// Tries to create an ETC image byte-array from a hex-byte string.
        /// </summary>
        /// <param name="serInfo">Error reporting interface</param>
        /// <param name="imageData"></param>
        /// <returns></returns>
        public static byte[] EncodeImage( IEcSerializationInfo serInfo, string imageData )
        {
            try
            {
                return ( EncodeHex( serInfo, imageData ) );
            }
            catch( Exception )
            {
                EcXmlUtility.ReportEsiError( serInfo, null, "Failed to load image from hex-bytes '" + imageData + "'." );
                return ( null );
            }
        }

        /// <summary>
        /// Encodes a hex-encoded string of bytes as an array of byte.
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="imageData"></param>
        /// <returns></returns>
        private static byte[] EncodeHex( IEcSerializationInfo serInfo, string imageData )
        {
            if( String.IsNullOrEmpty(imageData) || imageData.Length < 2 )
            {
                return ( null );
            }

            imageData = imageData.Trim( "\n\r\t ".ToCharArray() );
            if( imageData.Length < "BM".Length * 5 )
            {
                return ( null );
            }

            byte[] content = new byte[imageData.Length / 2];
            int idx = 0;
            for( int i = 0; i < imageData.Length; i += 2 )
            {
                try
                {
                    content[idx++] = System.Convert.ToByte( imageData.Substring( i, 2 ), 16 );
                }
                catch( Exception )
                {
                    EcXmlUtility.ReportEsiError( serInfo, null, "Element contains invalid value '" + imageData + "'." );
                    return ( null );
                }
            }

            if( IsTruncatedBitmap( content ) )
            {
                return ( null );
            }
            else
            {
                return ( content );
            }
        }

        /// <summary>
        /// Tests if the data is a bitmap ("BM") whose declared size exceeds the available data.
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        private static bool IsTruncatedBitmap( byte[] img )
        {
            if( img == null || img.Length < ( "BM".Length * 5 ) )
            {
                return ( false );
            }

            if( img[0] != 'B' || img[1] != 'M' )
            {
                return ( false );
            }

            uint bmpLength = BitConverter.ToUInt32( img, 2 );
            if( img.Length < bmpLength )
            {
                return ( true );
            }
            return ( false );
        }

        /// <summary>
        /// Prepend the computer name to relative paths used for issues with the UNC 260 Character Limitation.
        /// </summary>
        /// <param name="path">path to prepend</param>
        /// <returns>path that was passed in, with the computer name prepended if is was an absolute path without drive letter</returns>
        public static string FixPlatformPath(string path)
        {
            return EcResFileIo.FixPlatformPath(path);
        }

        /// <summary>
        /// Copy a Stream into another Stream.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        public static void CopyStream( Stream source, Stream target )
        {
            if( DraneZa.Logger.InternalError.AssertStreamArgument( source, false, StringTable.GetString299() ) )
            {
                return;
            }
            if( DraneZa.Logger.InternalError.AssertStreamArgument( target, true, StringTable.GetString300() ) )
            {
                return;
            }

            try
            {
                byte[] buffer = new byte[4096];
                int count;
                while( ( count = source.Read( buffer, 0, 4096 ) ) > 0 )
                {
                    target.Write( buffer, 0, count );
                }
            }
            catch( Exception e )
            {
                if( DraneZa.Logger.InternalError.PexMode )
                {
                    DraneZa.Logger.LogManager.GlobalLogger.LogException( "EcXmlUtility.IsStreamGzipCompressed", e );
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Tests if passed stream contains gzip file data.
        /// </summary>
        /// <param name="file"></param>
        /// <returns>false o invalid input, or no gzip.</returns>
        public static bool IsStreamGzipCompressed( Stream file )
        {
            if( DraneZa.Logger.InternalError.AssertArgument( ( file != null && file.CanRead ), "EcXmlUtility.IsStreamGzipCompressed: argument null" ) )
            {
                return ( false );
            }

            /// Gzip: 1f8b0800 00000000 00000000
            byte[] GZipHdr = new byte[] { 0x1f, 0x8b, 0x08 };

            return ( Is_SequenceAt( file, GZipHdr ) );
        }

        /// <summary>
        /// Tests if a byte sequence is present at the current stream position.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="sequence"></param>
        /// <returns></returns>
        private static bool Is_SequenceAt( Stream stream, byte[] sequence )
        {
            if( stream.Length < sequence.Length )
            {
                return ( false );
            }
            /// read next sizeof(sequence) bytes
            byte[] data = new byte[sequence.Length];
            int numToRead = data.Length;
            int numRead = 0;

            while( numToRead > 0 )
            {
                int n = stream.Read( data, numRead, numToRead );
                if( n == 0 )
                {
                    return ( false );
                }
                numToRead -= n;
                numRead += n;
            }
            stream.Position = 0;

            return ( data.SequenceEqual<byte>( sequence ) );
        }

        /// <summary>
        /// Uncompresses a passed stream and copies the uncompressed content to another stream.
        /// </summary>
        /// <param name="inStream"></param>
        /// <param name="outStream"></param>
        /// <returns></returns>
        public static bool UncompressStream( Stream inStream, Stream outStream )
        {
            try
            {
                inStream.Position = 0; /// relying on fact that stream was used before, thus postition at the end
                using( GZipStream uncompressor = new GZipStream( inStream, CompressionMode.Decompress ) )
                {
                    EcXmlUtility.CopyStream( uncompressor, outStream );
                    return ( true );
                }
            }
            catch( Exception )
            {
                return ( false );
            }
        }

        /// <summary>
        /// Given the input stream will write an indented version of the XML document to the output stream.
        /// </summary>
        /// <param name="inStream">XML file to indent.</param>
        /// <param name="outStream">The output is the indented version of the XML file.</param>
        /// <returns></returns>
        public static bool IndentXmlStream( Stream inStream, Stream outStream )
        {
            try
            {
                inStream.Position = 0; /// relying on fact that stream was used before, thus postition at the end
                XmlReader xr = XmlReader.Create(inStream);
                XmlTextWriter xtw = new XmlTextWriter(outStream, Encoding.UTF8);
                if (SolreDorDefaults.IndentXmlFiles)
                {
                    xtw.Formatting = Formatting.Indented;
                    xtw.Indentation = SolreDorDefaults.IndentCharsForXmlFiles.Length;
                    xtw.IndentChar = SolreDorDefaults.IndentCharsForXmlFiles[0];
                }
                xtw.WriteNode(xr, true);
                xtw.Close();
                return (true);
            }
            catch( Exception )
            {
                return ( false );
            }
        }

        /// <summary>
        /// Test if the string contains only ASCII characters.
        /// </summary>
        /// <returns>true, if conversion of string from UTF-8 to ASCII is lossless, false otherwise</returns>
        public static bool StringContainsOnlyAsciiChars(string str)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(str != null, "Parameter 'str' null in EcXmlUtility.AsciiConversionIsLossless"))
            {
                return (false);
            }

            System.Text.Encoding ascii = System.Text.Encoding.GetEncoding(StringTable.GetString304());
            Byte[] encodedBytes = ascii.GetBytes(str);

            /// toggle char-codes greater than 127
            /// The downconversion from Unicode to ASCII is basically a cast from char->byte.
            /// If we set all performed by casting to byte changed character codes back to their original state, we effeticely verify that there was no information loss.
            string strTmp = str;
            byte[] textBytes = new byte[strTmp.Length];
            for (int i = 0; i < strTmp.Length; ++i)
            {
                textBytes[i] = (byte)strTmp[i];
            }
            string modifiedString = System.Text.Encoding.UTF8.GetString(textBytes, 0, textBytes.Length);

            /// finally get ascii roundtrip encoded string
            string str2 = ascii.GetString(encodedBytes);

            /// compare
            if ((modifiedString == str) || (str2 == str))
            {
                /// no information loss
                return (true);
            }

            /// at least one character in above-ASCII range
            return (false);
        }

        /// <summary>
        /// Writes a message to computers stdout stream.
        /// </summary>
        /// <param name="msg">Message payload.</param>
        public static void LogConsole(string msg)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(msg != null, "String argument 'msg' is null in EcXmlUtility.LogConsole"))
            {
                return;
            }
            Console.WriteLine(System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ": " + msg);
        }

        /// <summary>
        /// Queries the type of the operating system platform calling the method.
        /// </summary>
        /// <returns>The enum representing the operating system platform.</returns>
        public static EOsPlatform GetOsPlatform()
        {
            if (System.Environment.OSVersion.Platform == PlatformID.Unix)
                return (EOsPlatform.EUnix);
            if(System.Environment.OSVersion.Platform == PlatformID.Win32NT)
                return (EOsPlatform.EWindows);
            if (System.Environment.OSVersion.Platform == PlatformID.MacOSX)
                return (EOsPlatform.EMac);

            return (EOsPlatform.EUnknown);
        }

        /// <summary>
        /// Queries the architecture type of the operating system calling the method.
        /// </summary>
        /// <returns>The enum representing the operating system architecture type.</returns>
        public static EOsArchitecture GetOsArchitecture()
        {
            if (Environment.Is64BitOperatingSystem == false)
                return (EOsArchitecture.EX86);
            if (Environment.Is64BitOperatingSystem == true)
                return (EOsArchitecture.EX64);
            return (EOsArchitecture.EUnknown);
        }


        /// <summary>
        /// Test if given command line parameter without the switch string is present in the command line parameters.
        /// </summary>
        /// <param name="args"></param>
        /// <param name="param">Parameter to test. Must not contain switch string, ie '-'</param>
        /// <returns>true if set</returns>
        public static bool CmdLineIsParamSet(string[] args, string param)
        {
            return (CmdLineGetParamValue(args, param).Length > 0);
        }

        /// <summary>
        /// Get the value of the given command line parameter.
        /// </summary>
        /// <param name="args"></param>
        /// <param name="param">Parameter to test. Must not contain switch string.</param>
        /// <returns>param value, Parameter exists and has no value: "true", Parameter not present at all: empty string</returns>
        public static string CmdLineGetParamValue(string[] args, string param)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(param != null, "Parameter 'param' must not be null in EcXmlUtility.CmdLineGetParamValue"))
            {
                return ("");
            }
            if (args == null || args.Length == 0)
            {
                return ("");
            }

            string[] debugSwitches = new string[] {
                "/",
                "--",
                "-"
            };
            foreach (string arg in args)
            {
                if (arg == null)
                {
                    continue;
                }
                foreach (string debugSwitch in debugSwitches)
                {
                    if (arg.ToUpper().Equals(debugSwitch + param))
                    {
                        return ("true");
                    }
                    if (arg.ToUpper().StartsWith(debugSwitch + param + "="))
                    {
                        return arg.Substring(debugSwitch.Length + param.Length + 1);
                    }
                }
            }
            return ("");
        }

        /// <summary>
        /// Opens a file with the default application, using .NETs Process.Start method.
        /// </summary>
        /// <param name="file"></param>
        public static void OpenFileWithDefaultApp(string file)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(file != null, "Argument 'file' must not be null in EcXmlUtility.OpenFileWithDefaultApp"))
            {
                return;
            }

            using (Process p = new Process())
            {
                p.StartInfo.FileName = file;
                p.StartInfo.UseShellExecute = true;
                p.Start();
            }
        }
    }
}

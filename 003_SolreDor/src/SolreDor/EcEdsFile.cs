/*
 * Reads an EDS-style text file from a byte array into typed section objects. ParseEds first scans
 * the lines, turning tabs into spaces, cutting '$' comments and dropping blank lines, and groups
 * what is left under its bracketed section header. It then joins each section's lines into
 * terminated statements and splits them into key/value pairs held in EdsSection objects. The
 * Get...Section helpers each look up one section by exact name and map its keys into the public
 * section classes, with GetParamValues splitting comma lists whose quoted fields may contain
 * commas. A missing section leaves its property null, and any exception turns into a false result
 * with an error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;

using DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Holds the parsed sections. Instances are built by Parse, and each section property stays
    /// null when that section is absent from the input.
    /// </summary>
    public class EcEdsFile
    {
        //
        // File Section 
        //

        public class FileSection
        {
            /// <summary>
            /// DescText has its quotes stripped, while the date, time and revision fields keep
            /// their text exactly as written, quotes included.
            /// </summary>
            public String DescText { get; set; }
            public String CreateDate { get; set; }
            public String CreateTime { get; set; }
            public String ModDate { get; set; }
            public String ModTime { get; set; }
            public String Revision { get; set; }
            /// <summary>
            /// Filled from the key HomeURL with its quotes stripped; key lookup is case-sensitive.
            /// </summary>
            public String HomeUrl { get; set; }

            public FileSection() {}
        }

        //
        // Device Section
        //

        public class DeviceSection
        {
            /// <summary>
            /// The vendor, product type, product code and revision fields go through GetUInt, so a
            /// missing or unparsable value becomes 0; decimal and 0x-prefixed hex are both
            /// accepted.
            /// </summary>
            public UInt16 VendCode { get; set; }
            public String VendName { get; set; }
            public UInt16 ProdType { get; set; }
            public String ProdTypeStr { get; set; }
            public UInt16 ProdCode { get; set; }
            public Byte MajRev { get; set; }
            public Byte MinRev { get; set; }
            public String ProdName { get; set; }
            public String Catalog { get; set; }

            public DeviceSection() { }
        }

        //
        // Io Section
        //

        public class IoInfoSection
        {
            /// <summary>
            /// Raw values from the IoInfo keys, quotes included.
            /// </summary>
            public String Default { get; set; }
            public String PollInfo { get; set; }
            public String StrobeInfo { get; set; }
            /// <summary>
            /// Filled from the key COSInfo, matched case-sensitively.
            /// </summary>
            public String CosInfo { get; set; }
            public String CyclicInfo { get; set; }
            /// <summary>
            /// Values of Input1, Input2 and so on up to the first missing number, so a gap ends the
            /// list; Outputs works the same with OutputN.
            /// </summary>
            public String[] Inputs { get; set; }
            public String[] Outputs { get; set; }          

            public IoInfoSection() { }
        }

        //
        // Groups Section
        //

        public class GroupsEntry
        {
            public String Name { get; set; }
            /// <summary>
            /// The trimmed tokens that follow the group's count, exactly as many as the count says.
            /// </summary>
            public String[] Params { get; set; }

            public GroupsEntry() { }
        }

        public class GroupsSection
        {
            public GroupsEntry[] Entries { get; set; }

            public GroupsSection() { }
        }

        //
        // Parameters Section
        //

        public class ParamsEntry
        {
            /// <summary>
            /// Taken from the number after Param in the key, not from the value list, whose first
            /// field is not stored.
            /// </summary>
            public UInt32 Instance { get; set; }
            public String PathSize { get; set; }
            public String Path { get; set; }
            public String Descriptor { get; set; }
            public String DataType { get; set; }
            public String DataSize { get; set; }
            public String Name { get; set; }
            public String Help { get; set; }
            public String Units { get; set; }
            public String Min { get; set; }
            public String Max { get; set; }
            public String DefaultDataValues { get; set; }
            /// <summary>
            /// Each item is the enum value, a '[' and its text, e.g. 1[On. It is null when no EnumN
            /// key has this instance's number.
            /// </summary>
            public String[] Enums { get; set; }

            public ParamsEntry() { }
        }

        public class ParamsSection
        {
            public ParamsEntry[] Entries { get; set; }

            public ParamsSection() { }
        }

        //
        // Elements
        //

        private class IndexedEntry
        {
            /// <summary>
            /// Number parsed from the key suffix, e.g. 12 for Param12; the value is the raw text
            /// after '='.
            /// </summary>
            private UInt32 _index;
            public UInt32 GetIndex() { return _index; }
            public void SetIndex( UInt32 value ) { _index = value; }

            private String _val;
            public String GetValue() { return _val; }
            public void SetValue( String value ) { _val = value; }

            public override string ToString()
            {
                return String.Format( "{0} {1}", GetIndex(), GetValue() );
            }
        }

        // 
        // EnumPar Section
        //

        public class EnumParEntry
        {
            /// <summary>
            /// Number from the ParamN key in the EnumPar section.
            /// </summary>
            public UInt32 Param { get; set; }
            /// <summary>
            /// Each item is the text's position in the list, a '[' and the text, e.g. 0[Low.
            /// </summary>
            public String[] Enums { get; set; }

            public EnumParEntry() { }
        }

        public class EnumParSection
        {
            public EnumParEntry[] Entries { get; set; }

            public EnumParSection() { }
        }

        private class EdsSection
        {
            private String _key;
            public String GetSectionName() { return _key; }
            public void SetSectionName( String value ) { _key = value; }

            /// <summary>
            /// Maps key to raw value for one section. The default comparer makes keys
            /// case-sensitive, and adding a repeated key during parsing throws.
            /// </summary>
            private Dictionary<String,String> _elements;
            public Dictionary< String, String > GetValues() { return _elements; }
            public void SetValues( Dictionary< String, String > value ) { _elements = value; }

            /// <summary>
            /// Returns the stored value unchanged, quotes included, or defVal when the key is
            /// absent.
            /// </summary>
            public String GetText( String name, String defVal = null )
            {
                if ( !GetValues().ContainsKey( name ) ) { return defVal; }
                return GetValues()[name];
            }

            /// <summary>
            /// Strips every leading and trailing double quote, so a quoted name loses its outer
            /// quotes while inner quotes stay.
            /// </summary>
            public String GetUnquotedText( String name, String defVal = null )
            {
                if ( !GetValues().ContainsKey( name ) ) { return defVal; }
                return GetValues()[ name ].Trim( '\"' );
            }

            /// <summary>
            /// Accepts hex with a 0x prefix in either case, parsed with the invariant culture, or
            /// plain decimal parsed with the current culture; "0x1A" and "26" both give 26. A
            /// missing key or text that fails to parse returns defVal instead of throwing.
            /// </summary>
            public UInt32 GetUInt( String name, UInt32 defVal = 0 )
            {
                if ( !GetValues().ContainsKey( name ) ) { return defVal; }
                UInt32 val;
                String text = GetValues()[ name ].Trim();
                if ( text.StartsWith( "0x", StringComparison.OrdinalIgnoreCase ) )
                {
                    return UInt32.TryParse( text.Substring( 2 ), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out val ) ? val : defVal;
                }
                if ( !UInt32.TryParse( text, out val ) ) { return defVal; }
                return val;
            }
        }

        //
        // Data members
        //

        #region Data Members

        public FileSection File { get; set; }
        public DeviceSection Device { get; set; }
        public IoInfoSection IoInfo { get; set; }
        public ParamsSection Params { get; set; }
        public EnumParSection EnumPar { get; set; }
        public GroupsSection Groups { get; set; }

        #endregion

        /// <summary>
        /// Returns true with edsContent filled, or false with edsErrMsg set.
        /// </summary>
        public static Boolean Parse( byte[] bytes, out EcEdsFile edsContent, out String edsErrMsg )
        {
            return ParseEds( bytes, out edsContent, out edsErrMsg );
        }

        private static bool ParseEds( byte[] bytes, out EcEdsFile edsContent, out String edsErrMsg )
        {
            edsContent = null;
            edsErrMsg = null;
            // Counts non-blank, non-header lines, including any before the first header. The error
            // message reports this count, which is the whole file's count once the read loop has
            // finished.
            Int32 totalLines = 0;

            try
            {
                // Created before reading, so on failure the out parameter still holds this object
                // with whatever sections were set before the exception.
                edsContent = new EcEdsFile();

                using (StreamReader reader = new StreamReader( new MemoryStream( bytes ) ))
                {
                    String section = null;
                    List<String> sections = new List<string>();
                    // Maps a section name to its content lines in file order, while sections keeps
                    // the order of the headers.
                    Dictionary<String, List<String>> lines = new Dictionary<string, List< String >>(); 

                    // Get data line
                    //

                    String line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Remove tabs and replace with a space
                        //

                        if ( line.IndexOf( '\t' ) != -1 )
                        {
                            line = line.Replace("\t", " " );
                        }

                        // Remove a comment if any present
                        //

                        if (line.IndexOf( '$' ) != -1 )
                        {
                            // Everything from the first '$' onward is dropped, even when the '$'
                            // sits inside a quoted string.
                            line = line.Substring( 0, line.IndexOf( '$' ) );
                        }

                        line = line.Trim(); 

                        if (line.Length > 0)
                        {
                            //Section found
                            //
                            if ( line.StartsWith("[" ) && line.EndsWith("]" ) )
                            {
                                // A header such as [Device] yields Device. A repeated header makes
                                // lines.Add throw, which fails the parse.
                                section = line.Substring(1, line.Length - 2);
                                sections.Add( section );
                                lines.Add( section, new List< string>() );
                                continue;
                            }

                            // Append line to list
                            //
                            if (section != null)
                            {
                                // Lines before the first header belong to no section and are
                                // discarded.
                                lines[section].Add( line );
                            }

                            totalLines++;
                        }
                    }

                    // Get Key/Value
                    //

                    List<EdsSection> list = new List<EdsSection>();

                    foreach (String sec in sections)
                    {
                        EdsSection keyValuePair = new EdsSection();
                        keyValuePair.SetSectionName( sec );
                        keyValuePair.SetValues( new Dictionary<string, string>() );
                        EdsSection element = keyValuePair;

                        // Collects continuation lines. Consecutive lines are concatenated with no
                        // separator until one ends with the terminator string from the string
                        // table.
                        String conStr = "";

                        foreach (String line2 in lines[ sec ])
                        {
                            conStr += line2;

                            // A line without the terminator is a partial statement, so collecting
                            // goes on; any lines left after a section's last terminator are
                            // discarded.
                            if ( !line2.EndsWith( App.Strings.StringTable.GetString64() ) ) { continue; }

                            // Only the first '=' splits the statement, so values may contain '='.
                            // A statement without '=' is ignored.
                            Int32 index = conStr.IndexOf( '=' );

                            if ( index != -1 )
                            {
                                String key = conStr.Substring( 0, index ).Trim();
                                // Trailing ';' characters are removed before trimming, so
                                // "VendCode = 0x0001;" gives key VendCode and value 0x0001. Adding
                                // a key already present throws and fails the parse.
                                String val = conStr.Substring( index + 1 ).TrimEnd( new char[] { ';' } ).Trim();
                                element.GetValues().Add( key, val );
                            }

                            conStr = "";
                        }

                        list.Add( keyValuePair );
                    }

                    // FileSection
                    //

                    edsContent.File = GetFileSection( list );

                    // Device
                    //

                    edsContent.Device = GetDeviceSection( list );

                    // Io Section
                    //

                    edsContent.IoInfo = GetIoInfoSection( list );

                    // Params
                    //

                    edsContent.Params = GetParamsSection( list );

                    // Enums
                    //

                    edsContent.EnumPar = GetEnumsSection( list );

                    // Groups
                    //

                    edsContent.Groups = GetGroupsSection( list );

                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from a malformed value list in a section helper,
                // ends up here. It is logged, the message is built, and the method falls through
                // to return false.
                LogManager.GlobalLogger.LogException( "SolreDor", ex );
                edsErrMsg = String.Format( "Error parsing EDS file: {0} at lines {1}", ex.Message, totalLines );
            }

            return false;
        }

        //
        // File Section
        //

        private static FileSection GetFileSection( List<EdsSection> list )
        {
            // Exact, case-sensitive name match; duplicate headers already failed the parse, so at
            // most one section can match.
            EdsSection element = list.FirstOrDefault( o => o.GetSectionName().Equals( "File" ) );
            if ( element == null ) { return null; }

            FileSection section = new FileSection()
            {
                DescText = element.GetUnquotedText( "DescText" ),
                CreateDate = element.GetText( "CreateDate" ),
                CreateTime = element.GetText( "CreateTime" ),
                ModDate = element.GetText( "ModDate" ),
                ModTime = element.GetText( "ModTime" ),
                Revision = element.GetText( "Revision" ),
                HomeUrl = element.GetUnquotedText( "HomeURL" )
            };

            return section;
        }

        //
        // Device Section
        //

        private static DeviceSection GetDeviceSection( List<EdsSection> list )
        {
            // The numeric fields are parsed as 32-bit values and narrowed by cast to UInt16 or
            // Byte.
            EdsSection element = list.FirstOrDefault( o => o.GetSectionName().Equals( "Device" ) );
            if ( element == null ) { return null; }

            DeviceSection section = new DeviceSection()
            {
                VendCode = ( UInt16 )element.GetUInt( "VendCode", 0 ),
                VendName = element.GetUnquotedText( "VendName" ),
                ProdType = ( UInt16 )element.GetUInt( "ProdType", 0 ),
                ProdTypeStr = element.GetUnquotedText( "ProdTypeStr" ),
                ProdCode = ( UInt16 )element.GetUInt( "ProdCode", 0 ),
                MajRev = ( Byte )element.GetUInt( "MajRev", 0 ),
                MinRev = ( Byte )element.GetUInt( "MinRev", 0 ),
                ProdName = element.GetUnquotedText( "ProdName" ),
                Catalog = element.GetUnquotedText( "Catalog" )
            };

            return section;
        }

        //
        // Io Section
        //

        private static IoInfoSection GetIoInfoSection( List<EdsSection> list )
        {
            EdsSection element = list.FirstOrDefault( o => o.GetSectionName().Equals( "IoInfo" ) );
            if ( element == null ) { return null; }

            IoInfoSection section = new IoInfoSection()
            {
                Default = element.GetText( "Default" ),
                PollInfo = element.GetText( "PollInfo" ),
                StrobeInfo = element.GetText( "StrobeInfo" ),
                CosInfo = element.GetText( "COSInfo" ),
                CyclicInfo = element.GetText( "CyclicInfo" ),

                Inputs = GetElementValues( element, "Input" ),
                Outputs = GetElementValues( element, "Output" ),
            };

            return section;
        }

        //
        // Parameter Section
        //

        private static ParamsSection GetParamsSection( List<EdsSection> list )
        {
            EdsSection element = list.FirstOrDefault( o => o.GetSectionName().Equals( "Params" ) );
            if ( element == null ) { return null; }

            // Each list holds every ParamN or EnumN key that has a numeric suffix, sorted by that
            // number; gaps in the numbering are allowed.
            IndexedEntry[] conList = GetConsecutiveIndexVals( element, "Param" );
            IndexedEntry[] enumList = GetConsecutiveIndexVals( element, "Enum" );

            List<ParamsEntry> paramList = new List<ParamsEntry>();

            foreach ( IndexedEntry item in conList )
            {
                // Param1 = 0x0000, 0, 0x02, "Bitwise Configuration Parameters", USINT, 16, "Configuration Settings", "", "","",0, "0x0002,0x0000,0x0000,0x0000,0x0000,0x0001,0x0000,0x0000,0x0000,0x0000,0x0000,0x0000,0x0000,0x0000,0x0002,0x0002"

                String[] vals = GetParamValues( item.GetValue() );
                // Field 0 of the value list is never stored. Fields 1 to 11 fill the entry in
                // order, extra fields are ignored, and a short list leaves the later properties
                // null. In the sample above, field 4 USINT becomes DataType, field 6 becomes Name,
                // and the quoted field 11 becomes one DefaultDataValues string with ", " between
                // its items.
                ParamsEntry entry = new ParamsEntry() { Instance = item.GetIndex() };

                for ( int i = 0; i < vals.Length; i++ )
                {
                    if ( i == 1 ) { entry.PathSize = vals[ i ]; }
                    if ( i == 2 ) { entry.Path = vals[ i ]; }
                    if ( i == 3 ) { entry.Descriptor = vals[ i ]; }
                    if ( i == 4 ) { entry.DataType = vals[ i ]; }
                    if ( i == 5 ) { entry.DataSize = vals[ i ]; }
                    if ( i == 6 ) { entry.Name = vals[ i ]; }
                    if ( i == 7 ) { entry.Units = vals[ i ]; }
                    if ( i == 8 ) { entry.Help = vals[ i ]; }
                    if ( i == 9 ) { entry.Min = vals[ i ]; }
                    if ( i == 10 ) { entry.Max = vals[ i ]; }
                    if ( i == 11 ) { entry.DefaultDataValues = vals[ i ]; }
                }

                // The EnumN key with the same number as this ParamN supplies the enum list.
                IndexedEntry enumItem = enumList.FirstOrDefault( o => o.GetIndex() == item.GetIndex() );
                if ( enumItem != null )
                {
                    List<String> tmp = new List< string >();

                    String[] vals2 = GetParamValues( enumItem.GetValue() );
                    // Values come in pairs of value and text: 0,"Off",1,"On" gives 0[Off and 1[On.
                    // An odd count reads past the end and throws, failing the whole parse.
                    for ( int i = 0 ; i < vals2.Length; i += 2 )
                    {
                        String key = vals2[i];
                        String val = vals2[i + 1];
                        tmp.Add( key + "[" + val );
                    }

                    entry.Enums = tmp.ToArray();
                }

                paramList.Add( entry );
            }

            return new ParamsSection() { Entries = paramList.ToArray() };
        }

        /// <summary>
        /// Collects name1, name2 and so on in order and stops at the first missing number, so
        /// Input1 and Input3 without Input2 yield only Input1. Values are returned raw.
        /// </summary>
        private static String[] GetElementValues( EdsSection element, String name )
        {
            List< String > tmp = new List< string >();

            Int32 i = 1;
            while ( true )
            {
                var key = name + i;
                if ( !element.GetValues().ContainsKey( key ) ) { break; }

                tmp.Add( element.GetValues()[ key ] );
                i++;
            }

            return tmp.ToArray();
        }

        /// <summary>
        /// The numbers need not be consecutive: any key made of name plus an unsigned integer is
        /// taken, e.g. Param12. The result is sorted numerically, so Param2 comes before Param10,
        /// and keys such as ParamX or a bare Param are skipped.
        /// </summary>
        private static IndexedEntry[] GetConsecutiveIndexVals( EdsSection element, String name )
        {
            List< IndexedEntry > tmp = new List< IndexedEntry >();

            foreach ( String key in element.GetValues().Keys )
            {
                UInt32 index;

                if ( key.StartsWith( name ) )
                {
                    if ( !UInt32.TryParse( key.Substring( name.Length ), out index ) ) { continue; }

                    IndexedEntry entry = new IndexedEntry();
                    entry.SetIndex( index );
                    entry.SetValue( element.GetValues()[ key ] );
                    tmp.Add( entry );
                }
            }

            return tmp.OrderBy( o => o.GetIndex() ).ToArray();
        }

        /// <summary>
        /// Splits on commas while keeping quoted fields that contain commas together. For 1, "a,
        /// b", 3 the trimmed pieces are 1, "a, b" and 3; the opening piece "a starts a quoted field
        /// and b" closes it. The result is three items: 1, then a, b joined with ", ", then 3, with
        /// the outer quotes removed.
        /// </summary>
        private static String[] GetParamValues( String str )
        {
            List< String > vals = new List< string >();

            Boolean appendParam = false;

            foreach ( String str1 in str.Split( new char[] { ',' } ) )
            {
                String str2 = str1.Trim();

                // A piece that both starts and ends with a quote is complete on its own. An empty
                // pair "" gives an empty string, and a lone quote character also counts as
                // complete.
                if ( !appendParam && ( str2.StartsWith( "\"" ) && str2.EndsWith( "\"" ) ) )
                {
                    vals.Add( str2.Trim( new char[] { '\"' } ) );
                }
                else if ( !appendParam && str2.StartsWith( "\"" ) )
                {
                    vals.Add( str2.Trim( new char[] { '\"' } ) );
                    appendParam = true;
                }
                else if ( appendParam && str2.EndsWith( "\"" ) )
                {
                    vals[ vals.Count - 1 ] += ", " + str2.Trim( new char[] { '\"' } );
                    appendParam = false;
                }
                else if ( appendParam )
                {
                    // A middle piece of a quoted field is appended as it stands.
                    vals[ vals.Count - 1 ] += ", " + str2;
                }
                else
                {
                    vals.Add( str2 );
                }
            }

            return vals.ToArray();
        }

        //
        // EnumPar Section
        //

        private static EnumParSection GetEnumsSection( List<EdsSection> list )
        {
            // EnumPar takes enum text from ParamN keys, and each item is keyed by its position
            // rather than by a value from the file.
            EdsSection element = list.FirstOrDefault( o => o.GetSectionName().Equals( "EnumPar" ) );
            if ( element == null ) { return null; }

            IndexedEntry[] conList = GetConsecutiveIndexVals( element, "Param" );
            List<EnumParEntry> enumParEntries = new List<EnumParEntry>();

            foreach ( IndexedEntry item in conList )
            {
                List<String> tmp2 = new List< string >();

                String[] vals2 = GetParamValues( item.GetValue() );
                for ( int i = 0 ; i < vals2.Length; i ++ )
                {
                    // Position-based key: "Low","High" gives 0[Low and 1[High.
                    String key = String.Format( "{0}", i );
                    String val = vals2[ i ];
                    tmp2.Add( key + "[" + val );
                }

                EnumParEntry enumParEntry = new EnumParEntry() { Param = item.GetIndex(), Enums = tmp2.ToArray() };
                enumParEntries.Add( enumParEntry );
            }

            return new EnumParSection() { Entries = enumParEntries.ToArray() };
        }

        //
        // Groups Section
        //

        private static GroupsSection GetGroupsSection( List<EdsSection> list )
        {
            EdsSection element = list.FirstOrDefault( o => o.GetSectionName().Equals( "Groups" ) );
            if ( element == null ) { return null; }

            // Reads Group1, Group2 and so on up to the first gap.
            String[] vals = GetElementValues( element, "Group" );

            List<GroupsEntry> groupsEntries = new List<GroupsEntry>();

            foreach ( String val in vals )
            {
                // Group1 = "Setup", 2, 1, 5 gives the tokens Setup, 2, 1 and 5, which become name
                // Setup and params 1 and 5.
                String[] tokens = GetParamValues( val );

                Int32 count;
                // A non-numeric count skips this group. A count larger than the tokens present, or
                // fewer than two tokens, makes the indexing throw and fails the parse.
                if ( !int.TryParse( tokens[ 1 ].Trim(), out count ) ) { continue; }

                List<String> tmp = new List< string >();
                for ( Int32 i = 2; i < count + 2; i++ )
                {
                    tmp.Add( tokens[ i ].Trim() );
                }

                GroupsEntry groupEntry = new GroupsEntry() { Name = tokens[ 0 ], Params = tmp.ToArray() };
                groupsEntries.Add( groupEntry );
            }

            return new GroupsSection() { Entries = groupsEntries.ToArray() };
        }
    }
}

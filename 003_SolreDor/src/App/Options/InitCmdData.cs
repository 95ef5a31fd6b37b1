/*
 * Describes one start-up command entry and builds a fixed table of twelve preset entries. Each
 * InitCmdData is a mutable set of fields reached through get/set method pairs, and nothing here
 * validates what is stored. BuildPresets gives each preset a label from StringTable, a
 * ProcessLength number, a category list and an optional payload. Its only input, the threshold
 * argument, is copied into every entry except the first two. The Validation field can hold a
 * CommandData, but the presets leave it null.
 */
using App.Configuration;
using App.Layout;
using App.Strings;
using SolreDor;
using SolreDor.Xml.Eni;
using System.Collections.Generic;

namespace App.Options
{
    internal class InitCmdData
    {
        public List<ResultCode> get_Categories()
        {
            return this.categories;
        }

        public void set_Categories(List<ResultCode> value)
        {
            this.categories = value;
        }

        public bool? get_IsEnabled()
        {
            return this.isEnabled;
        }

        public void set_IsEnabled(bool? value)
        {
            this.isEnabled = value;
        }

        public string get_Label()
        {
            return this.label;
        }

        public void set_Label(string value)
        {
            this.label = value;
        }

        public DisplayMode get_Mode()
        {
            return this.mode;
        }

        public void set_Mode(DisplayMode value)
        {
            this.mode = value;
        }

        public CodeSetFour get_ValidateKind()
        {
            return this.validateKind;
        }

        public void set_ValidateKind(CodeSetFour value)
        {
            this.validateKind = value;
        }

        public uint? get_SyncOffset()
        {
            return this.syncOffset;
        }

        public void set_SyncOffset(uint? value)
        {
            this.syncOffset = value;
        }

        public uint? get_ProcessLength()
        {
            return this.processLength;
        }

        public void set_ProcessLength(uint? value)
        {
            this.processLength = value;
        }

        public uint get_AddressIndex()
        {
            return this.addressIndex;
        }

        public void set_AddressIndex(uint value)
        {
            this.addressIndex = value;
        }

        public byte[] get_Payload()
        {
            return this.payload;
        }

        public void set_Payload(byte[] value)
        {
            this.payload = value;
        }

        public uint get_Priority()
        {
            return this.priority;
        }

        public void set_Priority(uint value)
        {
            this.priority = value;
        }

        public uint? get_Limit()
        {
            return this.limit;
        }

        public void set_Limit(uint? value)
        {
            this.limit = value;
        }

        public uint? get_Threshold()
        {
            return this.threshold;
        }

        public void set_Threshold(uint? value)
        {
            this.threshold = value;
        }

        public CommandData get_Validation()
        {
            return this.validation;
        }

        public void set_Validation(CommandData value)
        {
            this.validation = value;
        }

        public uint? get_DelayUs()
        {
            return this.delayUs;
        }

        public void set_DelayUs(uint? value)
        {
            this.delayUs = value;
        }

        // The fields above under the names of the ENI init command elements: Transition list,
        // Comment, Cmd, Adp, Ado, Data, DataLength, Cnt, Retries and Validate. The command
        // builders of the configuration write them through these names.

        public List<ResultCode> Transitions
        {
            get { return this.categories; }
            set { this.categories = value; }
        }

        public string Comment
        {
            get { return this.label; }
            set { this.label = value; }
        }

        /// <summary>The comment under the name the ENI import record uses.</summary>
        public string Name
        {
            get { return this.label; }
            set { this.label = value; }
        }

        /// <summary>The comment, as the process data report reads it.</summary>
        public string GetComment()
        {
            return this.label;
        }

        /// <summary>The data bytes, as the process data report reads them.</summary>
        public byte[] GetData()
        {
            return this.payload;
        }

        public CodeSetFour Command
        {
            get { return this.validateKind; }
            set { this.validateKind = value; }
        }

        public uint? Adp
        {
            get { return this.syncOffset; }
            set { this.syncOffset = value; }
        }

        public uint? Ado
        {
            get { return this.processLength; }
            set { this.processLength = value; }
        }

        public byte[] Data
        {
            get { return this.payload; }
            set { this.payload = value; }
        }

        public uint DataLength
        {
            get { return this.priority; }
            set { this.priority = value; }
        }

        public uint? Cnt
        {
            get { return this.limit; }
            set { this.limit = value; }
        }

        public uint? Retries
        {
            get { return this.threshold; }
            set { this.threshold = value; }
        }

        public CommandData Validate
        {
            get { return this.validation; }
            set { this.validation = value; }
        }

        // Short setters of the init command builder, one per field type: A(...) sets the
        // transitions, comment, requires mode, command, Adp, data or validation; a(uint?) the Ado,
        // a(uint) the data length, b the retries, B the expected working counter and C the timeout.

        public List<ResultCode> A()
        {
            return this.categories;
        }

        public void A(List<ResultCode> value)
        {
            this.categories = value;
        }

        public void A(string value)
        {
            this.label = value;
        }

        public void A(DisplayMode value)
        {
            this.mode = value;
        }

        public void A(CodeSetFour value)
        {
            this.validateKind = value;
        }

        public void A(uint? value)
        {
            this.syncOffset = value;
        }

        public void A(byte[] value)
        {
            this.payload = value;
        }

        public void A(CommandData value)
        {
            this.validation = value;
        }

        public void a(uint? value)
        {
            this.processLength = value;
        }

        public void a(uint value)
        {
            this.priority = value;
        }

        public void b(uint? value)
        {
            this.threshold = value;
        }

        public void B(uint? value)
        {
            this.limit = value;
        }

        public void C(uint? value)
        {
            this.delayUs = value;
        }

        /// <summary>The command (Cmd) of the init command.</summary>
        public CodeSetFour C()
        {
            return this.validateKind;
        }

        /// <summary>The register address (Ado) of the init command, 0 when it has none.</summary>
        public uint D()
        {
            return this.processLength ?? 0u;
        }

        public byte[] E()
        {
            return this.payload;
        }

        public CommandData G()
        {
            return this.validation;
        }

        /// <summary>
        /// Each preset gets its own list instance, so adding a code to one entry's Categories
        /// leaves the other entries unchanged.
        /// </summary>
        private List<ResultCode> categories;

        private bool? isEnabled;

        private string label;

        private DisplayMode mode;

        private CodeSetFour validateKind;

        private uint? syncOffset;

        private uint? processLength;

        /// <summary>
        /// AddressIndex and Priority are plain uint, so an unset value reads as 0 rather than null.
        /// The presets never set AddressIndex and set Priority only on entries 5 to 7.
        /// </summary>
        private uint addressIndex;

        /// <summary>
        /// Stored by reference. Entries 5, 6 and 7 never get a payload and keep null, which is not
        /// the same as a zero-filled array.
        /// </summary>
        private byte[] payload;

        private uint priority;

        /// <summary>
        /// Limit and DelayUs are nullable and are never set by BuildPresets, so every preset
        /// returns null for them.
        /// </summary>
        private uint? limit;

        private uint? threshold;

        private CommandData validation;

        private uint? delayUs;

        /// <summary>
        /// Unassigned is an int, unlike the byte constants below, so it can hold -1.
        /// </summary>
        public const int Unassigned = -1;

        /// <summary>
        /// Read, Write and Execute use the values 1 to 3, which fit in the two lowest bits. Lock,
        /// Protected and Hidden are the separate powers of two 4, 8 and 16, so any one of the first
        /// three can be OR-ed with any of the last three without overlap.
        /// </summary>
        public const byte Read = 1;

        public const byte Write = 2;

        public const byte Execute = 3;

        public const byte Lock = 4;

        public const byte Protected = 8;

        public const byte Hidden = 16;

        /// <summary>
        /// Allocates a new array and new entry objects on every call, so callers may change what
        /// they get back without affecting later calls. The order is fixed: each index always
        /// receives the same label, numbers and payload. Example: BuildPresets(5) gives array[2] a
        /// Threshold of 5, while array[0] still gets 0.
        /// </summary>
        public static InitCmdData[] BuildPresets(uint threshold)
        {
            // All twelve slots are filled below, so the returned array never contains a null
            // element.
            InitCmdData[] array = new InitCmdData[12];
            // Entry 0 uses ValidateKind Value7 and a Threshold fixed at 0, so it ignores the
            // argument. Its payload is two zero bytes.
            InitCmdData entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending
            });
            entry.set_IsEnabled(new bool?(true));
            // Every preset has IsEnabled true, Mode Summary and SyncOffset 0. Only the label,
            // kind, ProcessLength, payload, priority and threshold differ between entries.
            entry.set_Label(StringTable.GetString1557());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value7);
            entry.set_SyncOffset(new uint?(0u));
            entry.set_ProcessLength(new uint?(304u));
            entry.set_Payload(new byte[2]);
            entry.set_Threshold(new uint?(0u));
            array[0] = entry;

            // Entry 1 repeats entry 0 field for field, including the label, but it is a separate
            // object with its own list and array.
            entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending
            });
            entry.set_IsEnabled(new bool?(true));
            entry.set_Label(StringTable.GetString1557());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value7);
            entry.set_SyncOffset(new uint?(0u));
            entry.set_ProcessLength(new uint?(304u));
            entry.set_Payload(new byte[2]);
            entry.set_Threshold(new uint?(0u));
            array[1] = entry;

            // From here to the end, ValidateKind is Value8 and Threshold comes from the argument.
            entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending
            });
            entry.set_IsEnabled(new bool?(true));
            entry.set_Label(StringTable.GetString1558());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value8);
            entry.set_SyncOffset(new uint?(0u));
            entry.set_ProcessLength(new uint?(512u));
            // This is the first payload with a non-zero byte. The array is two bytes long, with 4
            // first and 0 second.
            entry.set_Payload(new byte[]
            {
                4,
                0
            });
            entry.set_Threshold(new uint?(threshold));
            array[2] = entry;

            entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending
            });
            entry.set_IsEnabled(new bool?(true));
            entry.set_Label(StringTable.GetString1559());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value8);
            entry.set_SyncOffset(new uint?(0u));
            entry.set_ProcessLength(new uint?(16u));
            entry.set_Payload(new byte[2]);
            entry.set_Threshold(new uint?(threshold));
            array[3] = entry;

            entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending
            });
            entry.set_IsEnabled(new bool?(true));
            entry.set_Label(StringTable.GetString1560());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value8);
            entry.set_SyncOffset(new uint?(0u));
            entry.set_ProcessLength(new uint?(768u));
            // new byte[8] yields eight zero bytes, the longest payload in the table.
            entry.set_Payload(new byte[8]);
            entry.set_Threshold(new uint?(threshold));
            array[4] = entry;

            // This is the only entry whose Categories holds more than Pending. It also sets
            // Priority to 256 and leaves Payload null.
            entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending,
                ResultCode.Waiting,
                ResultCode.Malformed,
                ResultCode.Timeout,
                ResultCode.Expired
            });
            entry.set_IsEnabled(new bool?(true));
            entry.set_Label(StringTable.GetString1561());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value8);
            entry.set_SyncOffset(new uint?(0u));
            entry.set_ProcessLength(new uint?(1536u));
            entry.set_Priority(256u);
            entry.set_Threshold(new uint?(threshold));
            array[5] = entry;

            // Like entry 5, this entry has Priority 256 and no payload, but it lists only Pending.
            entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending
            });
            entry.set_IsEnabled(new bool?(true));
            entry.set_Label(StringTable.GetString1562());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value8);
            entry.set_SyncOffset(new uint?(0u));
            entry.set_ProcessLength(new uint?(2048u));
            entry.set_Priority(256u);
            entry.set_Threshold(new uint?(threshold));
            array[6] = entry;

            // Entry 7 uses a lower Priority of 32 and also has no payload.
            entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending
            });
            entry.set_IsEnabled(new bool?(true));
            entry.set_Label(StringTable.GetString1563());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value8);
            entry.set_SyncOffset(new uint?(0u));
            entry.set_ProcessLength(new uint?(2320u));
            entry.set_Priority(32u);
            entry.set_Threshold(new uint?(threshold));
            array[7] = entry;

            entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending
            });
            entry.set_IsEnabled(new bool?(true));
            entry.set_Label(StringTable.GetString1564());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value8);
            entry.set_SyncOffset(new uint?(0u));
            entry.set_ProcessLength(new uint?(2433u));
            // new byte[1] is a single zero byte.
            entry.set_Payload(new byte[1]);
            entry.set_Threshold(new uint?(threshold));
            array[8] = entry;

            entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending
            });
            entry.set_IsEnabled(new bool?(true));
            entry.set_Label(StringTable.GetString1565());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value8);
            entry.set_SyncOffset(new uint?(0u));
            entry.set_ProcessLength(new uint?(2352u));
            // This payload is two bytes, 0 then 16. Entry 10 below follows the same pattern with 0
            // then 12.
            entry.set_Payload(new byte[]
            {
                0,
                16
            });
            entry.set_Threshold(new uint?(threshold));
            array[9] = entry;

            entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending
            });
            entry.set_IsEnabled(new bool?(true));
            entry.set_Label(StringTable.GetString1566());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value8);
            entry.set_SyncOffset(new uint?(0u));
            entry.set_ProcessLength(new uint?(2356u));
            entry.set_Payload(new byte[]
            {
                0,
                12
            });
            entry.set_Threshold(new uint?(threshold));
            array[10] = entry;

            entry = new InitCmdData();
            entry.set_Categories(new List<ResultCode>
            {
                ResultCode.Pending
            });
            entry.set_IsEnabled(new bool?(true));
            entry.set_Label(StringTable.GetString1567());
            entry.set_Mode(DisplayMode.Summary);
            entry.set_ValidateKind(CodeSetFour.Value8);
            entry.set_SyncOffset(new uint?(0u));
            // The last entry has the smallest ProcessLength after entry 3 and again a single zero
            // byte as its payload.
            entry.set_ProcessLength(new uint?(259u));
            entry.set_Payload(new byte[1]);
            entry.set_Threshold(new uint?(threshold));
            array[11] = entry;
            return array;
        }
    }
}

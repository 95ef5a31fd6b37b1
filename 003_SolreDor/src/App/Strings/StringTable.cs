/*
 * Turns slices of one shared UTF-8 byte buffer into strings on first use and keeps each result in
 * a parallel string array. Each numbered getter checks its own slot in that array and returns the
 * stored string when the slot is not null. On a miss it calls DecodeString with three fixed
 * numbers: its slot index, a byte offset and a byte count. DecodeString decodes that slice, stores
 * the string in the slot and returns it, so later calls skip decoding. Both static arrays must be
 * assigned before any getter runs.
 */
namespace App.Strings {
    using System.Text;
    using System.Runtime.InteropServices;
    
    
    [StructLayoutAttribute(LayoutKind.Auto, CharSet=CharSet.Auto)]
    internal partial class StringTable {
        
        /// <summary>
        /// Holds the UTF-8 bytes of every string, laid end to end with no gaps or overlaps between
        /// spans. The last span starts at 6742 and runs 3 bytes, so this array must hold at least
        /// 6745 bytes. If it is still null when a getter misses its cache, the decode call fails
        /// instead of returning a string. Changing the byte length of any one string shifts the
        /// offsets of all strings after it, so each later getter's offset argument would need the
        /// same shift.
        /// </summary>
        internal static byte[] EncodedBytes;
        
        /// <summary>
        /// Memo of decoded strings, one slot per getter, indexed 0 to 353, so it needs at least 354
        /// elements. A null slot means not decoded yet. Any non-null value, including an empty
        /// string, is returned as is and never decoded again. If this array is null, or shorter
        /// than a getter's index, that getter throws before it can decode. The array is only read
        /// and written through fixed indexes, never resized here.
        /// </summary>
        internal static string[] CachedStrings;
        
        /// <summary>
        /// Shared slow path for every getter: decodes count bytes starting at offset, writes the
        /// result into slot index and returns that same instance. The caller has to pass its own
        /// slot number, because the method does not check that index and span belong together. With
        /// a mismatched index, the string would be cached in another getter's slot, and that getter
        /// would return it from then on.
        /// </summary>
        private static string DecodeString(int index, int offset, int count) {
            // Count is a byte count, not a character count. A span of 6 bytes can come back as
            // fewer than 6 chars when it holds multi-byte UTF-8 sequences. Encoding.UTF8 replaces
            // invalid bytes with U+FFFD instead of throwing, so a span that cuts a sequence in
            // half yields replacement characters. An offset or count that reaches past the
            // buffer's end throws ArgumentOutOfRangeException.
            string buf = System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, count);
            // The write happens before the return, so the next call to the same getter finds a
            // non-null slot. There is no lock. Two threads that miss at the same time each decode
            // the same bytes and each store an equal string, and the later write replaces the
            // earlier one.
            CachedStrings[index] = buf;
            // Returns the instance just stored, so the first caller and every later caller of this
            // getter get the same reference, except when two first calls overlap as described
            // above.
            return buf;
        }
        /// <summary>
        /// Slot 0 starts the buffer: bytes 0 through 18, which is offset 0 plus count 19. Every
        /// later span begins exactly where the one before it ends. For slot 0 the next free byte is
        /// 0 + 19 = 19, and that is slot 1's offset.
        /// </summary>
        public static string GetString0() {
            return CachedStrings[0] ?? DecodeString(0, 0, 19);
        }
        /// <summary>
        /// Worked example of the layout rule: slot 1 starts at 19 and takes 41 bytes, so it ends
        /// before byte 60, which is where slot 2 begins. First call: CachedStrings[1] is null, so
        /// ?? calls DecodeString(1, 19, 41). That call decodes bytes 19 through 59 and stores the
        /// result in slot 1. Second call: the slot is non-null and is returned directly.
        /// </summary>
        public static string GetString1() {
            return CachedStrings[1] ?? DecodeString(1, 19, 41);
        }
        /// <summary>
        /// Slot 2 covers bytes 60 through 98 (60 + 39 = 99), and 99 is slot 3's offset. When you
        /// edit an offset by hand, check that it equals the previous getter's offset plus its
        /// count. If they disagree, spans overlap or leave gaps, and each string decodes bytes that
        /// belong to its neighbours.
        /// </summary>
        public static string GetString2() {
            return CachedStrings[2] ?? DecodeString(2, 60, 39);
        }
        public static string GetString3() {
            return CachedStrings[3] ?? DecodeString(3, 99, 32);
        }
        public static string GetString4() {
            return CachedStrings[4] ?? DecodeString(4, 131, 42);
        }
        public static string GetString5() {
            return CachedStrings[5] ?? DecodeString(5, 173, 37);
        }
        public static string GetString6() {
            return CachedStrings[6] ?? DecodeString(6, 210, 33);
        }
        /// <summary>
        /// The ?? operator evaluates its right side only when the slot is null, so DecodeString
        /// runs at most once per slot in single-threaded use. Slot 7 spans bytes 243 through 299,
        /// and 243 + 57 = 300 is the next offset.
        /// </summary>
        public static string GetString7() {
            return CachedStrings[7] ?? DecodeString(7, 243, 57);
        }
        public static string GetString8() {
            return CachedStrings[8] ?? DecodeString(8, 300, 55);
        }
        public static string GetString9() {
            return CachedStrings[9] ?? DecodeString(9, 355, 56);
        }
        public static string GetString10() {
            return CachedStrings[10] ?? DecodeString(10, 411, 54);
        }
        public static string GetString11() {
            return CachedStrings[11] ?? DecodeString(11, 465, 33);
        }
        public static string GetString12() {
            return CachedStrings[12] ?? DecodeString(12, 498, 32);
        }
        public static string GetString13() {
            return CachedStrings[13] ?? DecodeString(13, 530, 51);
        }
        /// <summary>
        /// Slot 14 takes 20 bytes from 581 and ends at 601, which is slot 15's offset. The getters
        /// do not depend on each other. Calling them in any order decodes only the slots actually
        /// requested and leaves every other slot null.
        /// </summary>
        public static string GetString14() {
            return CachedStrings[14] ?? DecodeString(14, 581, 20);
        }
        public static string GetString15() {
            return CachedStrings[15] ?? DecodeString(15, 601, 52);
        }
        /// <summary>
        /// Slot 16 takes 73 bytes starting at 653, which makes it one of the larger spans so far.
        /// 653 + 73 = 726 is the next offset. The whole slice is decoded in one call, and the
        /// result is kept for the lifetime of the static array.
        /// </summary>
        public static string GetString16() {
            return CachedStrings[16] ?? DecodeString(16, 653, 73);
        }
        public static string GetString17() {
            return CachedStrings[17] ?? DecodeString(17, 726, 69);
        }
        public static string GetString18() {
            return CachedStrings[18] ?? DecodeString(18, 795, 29);
        }
        public static string GetString19() {
            return CachedStrings[19] ?? DecodeString(19, 824, 32);
        }
        public static string GetString20() {
            return CachedStrings[20] ?? DecodeString(20, 856, 29);
        }
        public static string GetString21() {
            return CachedStrings[21] ?? DecodeString(21, 885, 36);
        }
        /// <summary>
        /// A one-byte span: offset 921, count 1, ending at 922. A single byte can decode to at most
        /// one char. It is a character only if the byte is below 0x80; any other lone byte becomes
        /// one U+FFFD.
        /// </summary>
        public static string GetString22() {
            return CachedStrings[22] ?? DecodeString(22, 921, 1);
        }
        /// <summary>
        /// Slot 23 starts at 922, right after slot 22's single byte, and takes 6 bytes up to 928.
        /// Short spans like this one follow the same lazy path as long ones, with no special
        /// handling.
        /// </summary>
        public static string GetString23() {
            return CachedStrings[23] ?? DecodeString(23, 922, 6);
        }
        public static string GetString24() {
            return CachedStrings[24] ?? DecodeString(24, 928, 44);
        }
        public static string GetString25() {
            return CachedStrings[25] ?? DecodeString(25, 972, 34);
        }
        public static string GetString26() {
            return CachedStrings[26] ?? DecodeString(26, 1006, 43);
        }
        public static string GetString27() {
            return CachedStrings[27] ?? DecodeString(27, 1049, 9);
        }
        public static string GetString28() {
            return CachedStrings[28] ?? DecodeString(28, 1058, 43);
        }
        public static string GetString29() {
            return CachedStrings[29] ?? DecodeString(29, 1101, 40);
        }
        public static string GetString30() {
            return CachedStrings[30] ?? DecodeString(30, 1141, 40);
        }
        public static string GetString31() {
            return CachedStrings[31] ?? DecodeString(31, 1181, 52);
        }
        public static string GetString32() {
            return CachedStrings[32] ?? DecodeString(32, 1233, 49);
        }
        /// <summary>
        /// Slot 33 covers 1282 to 1290. From around here the spans are much shorter than the
        /// earlier ones, mostly under 25 bytes. The decoding and caching rule is the same for every
        /// length.
        /// </summary>
        public static string GetString33() {
            return CachedStrings[33] ?? DecodeString(33, 1282, 8);
        }
        public static string GetString34() {
            return CachedStrings[34] ?? DecodeString(34, 1290, 9);
        }
        public static string GetString35() {
            return CachedStrings[35] ?? DecodeString(35, 1299, 10);
        }
        public static string GetString36() {
            return CachedStrings[36] ?? DecodeString(36, 1309, 14);
        }
        public static string GetString37() {
            return CachedStrings[37] ?? DecodeString(37, 1323, 16);
        }
        public static string GetString38() {
            return CachedStrings[38] ?? DecodeString(38, 1339, 3);
        }
        public static string GetString39() {
            return CachedStrings[39] ?? DecodeString(39, 1342, 10);
        }
        public static string GetString40() {
            return CachedStrings[40] ?? DecodeString(40, 1352, 12);
        }
        public static string GetString41() {
            return CachedStrings[41] ?? DecodeString(41, 1364, 23);
        }
        public static string GetString42() {
            return CachedStrings[42] ?? DecodeString(42, 1387, 12);
        }
        public static string GetString43() {
            return CachedStrings[43] ?? DecodeString(43, 1399, 11);
        }
        public static string GetString44() {
            return CachedStrings[44] ?? DecodeString(44, 1410, 10);
        }
        public static string GetString45() {
            return CachedStrings[45] ?? DecodeString(45, 1420, 8);
        }
        public static string GetString46() {
            return CachedStrings[46] ?? DecodeString(46, 1428, 12);
        }
        public static string GetString47() {
            return CachedStrings[47] ?? DecodeString(47, 1440, 17);
        }
        public static string GetString48() {
            return CachedStrings[48] ?? DecodeString(48, 1457, 23);
        }
        public static string GetString49() {
            return CachedStrings[49] ?? DecodeString(49, 1480, 19);
        }
        public static string GetString50() {
            return CachedStrings[50] ?? DecodeString(50, 1499, 10);
        }
        public static string GetString51() {
            return CachedStrings[51] ?? DecodeString(51, 1509, 15);
        }
        /// <summary>
        /// Another one-byte span, 1524 to 1525. Its neighbours are slot 51, which ends at 1524, and
        /// slot 53, which starts at 1525.
        /// </summary>
        public static string GetString52() {
            return CachedStrings[52] ?? DecodeString(52, 1524, 1);
        }
        public static string GetString53() {
            return CachedStrings[53] ?? DecodeString(53, 1525, 16);
        }
        public static string GetString54() {
            return CachedStrings[54] ?? DecodeString(54, 1541, 9);
        }
        public static string GetString55() {
            return CachedStrings[55] ?? DecodeString(55, 1550, 6);
        }
        /// <summary>
        /// Slot 56 takes 5 bytes from 1556, and slot 57 takes the single byte at 1561. Together
        /// they end at 1562, the offset shared by the next two getters.
        /// </summary>
        public static string GetString56() {
            return CachedStrings[56] ?? DecodeString(56, 1556, 5);
        }
        public static string GetString57() {
            return CachedStrings[57] ?? DecodeString(57, 1561, 1);
        }
        /// <summary>
        /// Count 0 at offset 1562: GetString returns an empty string without reading any byte. The
        /// empty string is non-null, so it is cached on the first call and the ?? short-circuits
        /// every call after that. Because the span has no width, slot 59 also starts at 1562, the
        /// only place where two offsets match.
        /// </summary>
        public static string GetString58() {
            return CachedStrings[58] ?? DecodeString(58, 1562, 0);
        }
        /// <summary>
        /// Slot 59 begins at the same offset as the zero-length slot 58, takes one byte, and moves
        /// the next free byte to 1563. The equal offsets are not an overlap, because slot 58 reads
        /// nothing.
        /// </summary>
        public static string GetString59() {
            return CachedStrings[59] ?? DecodeString(59, 1562, 1);
        }
        /// <summary>
        /// Two-byte span 1563 to 1565. If it holds one two-byte UTF-8 sequence, the result is a
        /// single char. If it holds two ASCII bytes, the result is two chars. The string length can
        /// differ from count, as noted in DecodeString.
        /// </summary>
        public static string GetString60() {
            return CachedStrings[60] ?? DecodeString(60, 1563, 2);
        }
        public static string GetString61() {
            return CachedStrings[61] ?? DecodeString(61, 1565, 2);
        }
        public static string GetString62() {
            return CachedStrings[62] ?? DecodeString(62, 1567, 22);
        }
        public static string GetString63() {
            return CachedStrings[63] ?? DecodeString(63, 1589, 14);
        }
        public static string GetString64() {
            return CachedStrings[64] ?? DecodeString(64, 1603, 1);
        }
        public static string GetString65() {
            return CachedStrings[65] ?? DecodeString(65, 1604, 3);
        }
        public static string GetString66() {
            return CachedStrings[66] ?? DecodeString(66, 1607, 9);
        }
        /// <summary>
        /// Slot 67 runs 1616 to 1626 and slot 68 runs 1626 to 1636. Equal counts in neighbouring
        /// getters mean nothing beyond equal byte lengths. Each slot is decoded and cached on its
        /// own.
        /// </summary>
        public static string GetString67() {
            return CachedStrings[67] ?? DecodeString(67, 1616, 10);
        }
        public static string GetString68() {
            return CachedStrings[68] ?? DecodeString(68, 1626, 10);
        }
        public static string GetString69() {
            return CachedStrings[69] ?? DecodeString(69, 1636, 7);
        }
        public static string GetString70() {
            return CachedStrings[70] ?? DecodeString(70, 1643, 8);
        }
        /// <summary>
        /// Slot 71 covers 1651 to 1659, and slot 72 then takes 3 bytes up to 1662. Each getter body
        /// repeats its own index twice: once to read CachedStrings and once as DecodeString's first
        /// argument. Both must stay equal.
        /// </summary>
        public static string GetString71() {
            return CachedStrings[71] ?? DecodeString(71, 1651, 8);
        }
        public static string GetString72() {
            return CachedStrings[72] ?? DecodeString(72, 1659, 3);
        }
        public static string GetString73() {
            return CachedStrings[73] ?? DecodeString(73, 1662, 7);
        }
        public static string GetString74() {
            return CachedStrings[74] ?? DecodeString(74, 1669, 1);
        }
        /// <summary>
        /// Slot 75 takes 2 bytes from 1670 to 1672. Slots 76 and 77 then take one byte each, at
        /// 1672 and 1673, and slot 78 begins at 1674.
        /// </summary>
        public static string GetString75() {
            return CachedStrings[75] ?? DecodeString(75, 1670, 2);
        }
        public static string GetString76() {
            return CachedStrings[76] ?? DecodeString(76, 1672, 1);
        }
        public static string GetString77() {
            return CachedStrings[77] ?? DecodeString(77, 1673, 1);
        }
        /// <summary>
        /// Slot 78 takes 22 bytes from 1674, ending at 1696. All spans are positioned and decoded
        /// the same way, however long they are.
        /// </summary>
        public static string GetString78() {
            return CachedStrings[78] ?? DecodeString(78, 1674, 22);
        }
        public static string GetString79() {
            return CachedStrings[79] ?? DecodeString(79, 1696, 8);
        }
        public static string GetString80() {
            return CachedStrings[80] ?? DecodeString(80, 1704, 10);
        }
        public static string GetString81() {
            return CachedStrings[81] ?? DecodeString(81, 1714, 10);
        }
        public static string GetString82() {
            return CachedStrings[82] ?? DecodeString(82, 1724, 7);
        }
        public static string GetString83() {
            return CachedStrings[83] ?? DecodeString(83, 1731, 7);
        }
        public static string GetString84() {
            return CachedStrings[84] ?? DecodeString(84, 1738, 7);
        }
        public static string GetString85() {
            return CachedStrings[85] ?? DecodeString(85, 1745, 8);
        }
        public static string GetString86() {
            return CachedStrings[86] ?? DecodeString(86, 1753, 8);
        }
        public static string GetString87() {
            return CachedStrings[87] ?? DecodeString(87, 1761, 8);
        }
        public static string GetString88() {
            return CachedStrings[88] ?? DecodeString(88, 1769, 11);
        }
        public static string GetString89() {
            return CachedStrings[89] ?? DecodeString(89, 1780, 8);
        }
        public static string GetString90() {
            return CachedStrings[90] ?? DecodeString(90, 1788, 6);
        }
        public static string GetString91() {
            return CachedStrings[91] ?? DecodeString(91, 1794, 6);
        }
        public static string GetString92() {
            return CachedStrings[92] ?? DecodeString(92, 1800, 8);
        }
        public static string GetString93() {
            return CachedStrings[93] ?? DecodeString(93, 1808, 7);
        }
        public static string GetString94() {
            return CachedStrings[94] ?? DecodeString(94, 1815, 7);
        }
        public static string GetString95() {
            return CachedStrings[95] ?? DecodeString(95, 1822, 8);
        }
        public static string GetString96() {
            return CachedStrings[96] ?? DecodeString(96, 1830, 10);
        }
        public static string GetString97() {
            return CachedStrings[97] ?? DecodeString(97, 1840, 7);
        }
        public static string GetString98() {
            return CachedStrings[98] ?? DecodeString(98, 1847, 10);
        }
        /// <summary>
        /// Slot 99 covers 1857 to 1862. Slots 103 to 105 just below are three consecutive one-byte
        /// spans at 1877, 1878 and 1879, each cached separately.
        /// </summary>
        public static string GetString99() {
            return CachedStrings[99] ?? DecodeString(99, 1857, 5);
        }
        public static string GetString100() {
            return CachedStrings[100] ?? DecodeString(100, 1862, 6);
        }
        public static string GetString101() {
            return CachedStrings[101] ?? DecodeString(101, 1868, 5);
        }
        public static string GetString102() {
            return CachedStrings[102] ?? DecodeString(102, 1873, 4);
        }
        /// <summary>
        /// Slot 103 is the first of three one-byte spans in a row. After the three of them, slot
        /// 106 starts at 1880, which is 1877 + 3.
        /// </summary>
        public static string GetString103() {
            return CachedStrings[103] ?? DecodeString(103, 1877, 1);
        }
        public static string GetString104() {
            return CachedStrings[104] ?? DecodeString(104, 1878, 1);
        }
        public static string GetString105() {
            return CachedStrings[105] ?? DecodeString(105, 1879, 1);
        }
        /// <summary>
        /// Slot 106 takes 5 bytes from 1880 and ends at 1885, where slot 107's 49-byte span begins.
        /// 1885 + 49 = 1934.
        /// </summary>
        public static string GetString106() {
            return CachedStrings[106] ?? DecodeString(106, 1880, 5);
        }
        /// <summary>
        /// Slot 107 is a longer span between shorter ones. Decoding it costs time in proportion to
        /// its 49 bytes, but only on the first call; after that the cached string is returned.
        /// </summary>
        public static string GetString107() {
            return CachedStrings[107] ?? DecodeString(107, 1885, 49);
        }
        /// <summary>
        /// Slot 108 takes 7 bytes from 1934 to 1941.
        /// </summary>
        public static string GetString108() {
            return CachedStrings[108] ?? DecodeString(108, 1934, 7);
        }
        public static string GetString109() {
            return CachedStrings[109] ?? DecodeString(109, 1941, 24);
        }
        public static string GetString110() {
            return CachedStrings[110] ?? DecodeString(110, 1965, 34);
        }
        public static string GetString111() {
            return CachedStrings[111] ?? DecodeString(111, 1999, 31);
        }
        public static string GetString112() {
            return CachedStrings[112] ?? DecodeString(112, 2030, 34);
        }
        public static string GetString113() {
            return CachedStrings[113] ?? DecodeString(113, 2064, 38);
        }
        public static string GetString114() {
            return CachedStrings[114] ?? DecodeString(114, 2102, 34);
        }
        public static string GetString115() {
            return CachedStrings[115] ?? DecodeString(115, 2136, 8);
        }
        public static string GetString116() {
            return CachedStrings[116] ?? DecodeString(116, 2144, 6);
        }
        public static string GetString117() {
            return CachedStrings[117] ?? DecodeString(117, 2150, 40);
        }
        public static string GetString118() {
            return CachedStrings[118] ?? DecodeString(118, 2190, 29);
        }
        public static string GetString119() {
            return CachedStrings[119] ?? DecodeString(119, 2219, 31);
        }
        /// <summary>
        /// From slot 120 (offset 2250) to slot 133 most spans are 4 bytes, with one 3-byte span at
        /// slot 121. Check: 2250 + 4 = 2254, 2254 + 3 = 2257, then 4-byte steps to 2306, where slot
        /// 134 begins.
        /// </summary>
        public static string GetString120() {
            return CachedStrings[120] ?? DecodeString(120, 2250, 4);
        }
        public static string GetString121() {
            return CachedStrings[121] ?? DecodeString(121, 2254, 3);
        }
        public static string GetString122() {
            return CachedStrings[122] ?? DecodeString(122, 2257, 4);
        }
        public static string GetString123() {
            return CachedStrings[123] ?? DecodeString(123, 2261, 4);
        }
        public static string GetString124() {
            return CachedStrings[124] ?? DecodeString(124, 2265, 5);
        }
        public static string GetString125() {
            return CachedStrings[125] ?? DecodeString(125, 2270, 4);
        }
        public static string GetString126() {
            return CachedStrings[126] ?? DecodeString(126, 2274, 4);
        }
        public static string GetString127() {
            return CachedStrings[127] ?? DecodeString(127, 2278, 4);
        }
        /// <summary>
        /// Slot 128 covers 2282 to 2286. In a run of equal-length spans, an offset typo of 4 lands
        /// exactly on a neighbour's bytes and returns its text without any exception. Comparing
        /// each offset with the previous offset plus count is the only way to catch it.
        /// </summary>
        public static string GetString128() {
            return CachedStrings[128] ?? DecodeString(128, 2282, 4);
        }
        public static string GetString129() {
            return CachedStrings[129] ?? DecodeString(129, 2286, 4);
        }
        public static string GetString130() {
            return CachedStrings[130] ?? DecodeString(130, 2290, 4);
        }
        public static string GetString131() {
            return CachedStrings[131] ?? DecodeString(131, 2294, 4);
        }
        public static string GetString132() {
            return CachedStrings[132] ?? DecodeString(132, 2298, 4);
        }
        public static string GetString133() {
            return CachedStrings[133] ?? DecodeString(133, 2302, 4);
        }
        public static string GetString134() {
            return CachedStrings[134] ?? DecodeString(134, 2306, 5);
        }
        public static string GetString135() {
            return CachedStrings[135] ?? DecodeString(135, 2311, 5);
        }
        public static string GetString136() {
            return CachedStrings[136] ?? DecodeString(136, 2316, 5);
        }
        public static string GetString137() {
            return CachedStrings[137] ?? DecodeString(137, 2321, 5);
        }
        public static string GetString138() {
            return CachedStrings[138] ?? DecodeString(138, 2326, 5);
        }
        public static string GetString139() {
            return CachedStrings[139] ?? DecodeString(139, 2331, 5);
        }
        public static string GetString140() {
            return CachedStrings[140] ?? DecodeString(140, 2336, 5);
        }
        /// <summary>
        /// Slot 141 takes 7 bytes from 2341, after the 5-byte spans of slots 134 to 140 (2306 + 7 ×
        /// 5 = 2341).
        /// </summary>
        public static string GetString141() {
            return CachedStrings[141] ?? DecodeString(141, 2341, 7);
        }
        public static string GetString142() {
            return CachedStrings[142] ?? DecodeString(142, 2348, 8);
        }
        public static string GetString143() {
            return CachedStrings[143] ?? DecodeString(143, 2356, 8);
        }
        public static string GetString144() {
            return CachedStrings[144] ?? DecodeString(144, 2364, 4);
        }
        public static string GetString145() {
            return CachedStrings[145] ?? DecodeString(145, 2368, 3);
        }
        public static string GetString146() {
            return CachedStrings[146] ?? DecodeString(146, 2371, 5);
        }
        public static string GetString147() {
            return CachedStrings[147] ?? DecodeString(147, 2376, 4);
        }
        public static string GetString148() {
            return CachedStrings[148] ?? DecodeString(148, 2380, 5);
        }
        public static string GetString149() {
            return CachedStrings[149] ?? DecodeString(149, 2385, 5);
        }
        public static string GetString150() {
            return CachedStrings[150] ?? DecodeString(150, 2390, 5);
        }
        public static string GetString151() {
            return CachedStrings[151] ?? DecodeString(151, 2395, 4);
        }
        public static string GetString152() {
            return CachedStrings[152] ?? DecodeString(152, 2399, 5);
        }
        public static string GetString153() {
            return CachedStrings[153] ?? DecodeString(153, 2404, 4);
        }
        public static string GetString154() {
            return CachedStrings[154] ?? DecodeString(154, 2408, 6);
        }
        public static string GetString155() {
            return CachedStrings[155] ?? DecodeString(155, 2414, 5);
        }
        public static string GetString156() {
            return CachedStrings[156] ?? DecodeString(156, 2419, 6);
        }
        public static string GetString157() {
            return CachedStrings[157] ?? DecodeString(157, 2425, 6);
        }
        public static string GetString158() {
            return CachedStrings[158] ?? DecodeString(158, 2431, 6);
        }
        public static string GetString159() {
            return CachedStrings[159] ?? DecodeString(159, 2437, 5);
        }
        public static string GetString160() {
            return CachedStrings[160] ?? DecodeString(160, 2442, 4);
        }
        public static string GetString161() {
            return CachedStrings[161] ?? DecodeString(161, 2446, 5);
        }
        public static string GetString162() {
            return CachedStrings[162] ?? DecodeString(162, 2451, 7);
        }
        public static string GetString163() {
            return CachedStrings[163] ?? DecodeString(163, 2458, 10);
        }
        public static string GetString164() {
            return CachedStrings[164] ?? DecodeString(164, 2468, 9);
        }
        public static string GetString165() {
            return CachedStrings[165] ?? DecodeString(165, 2477, 9);
        }
        public static string GetString166() {
            return CachedStrings[166] ?? DecodeString(166, 2486, 8);
        }
        public static string GetString167() {
            return CachedStrings[167] ?? DecodeString(167, 2494, 9);
        }
        public static string GetString168() {
            return CachedStrings[168] ?? DecodeString(168, 2503, 9);
        }
        public static string GetString169() {
            return CachedStrings[169] ?? DecodeString(169, 2512, 10);
        }
        public static string GetString170() {
            return CachedStrings[170] ?? DecodeString(170, 2522, 11);
        }
        public static string GetString171() {
            return CachedStrings[171] ?? DecodeString(171, 2533, 15);
        }
        public static string GetString172() {
            return CachedStrings[172] ?? DecodeString(172, 2548, 7);
        }
        /// <summary>
        /// Slot 173 is a 67-byte span from 2555 to 2622. It is long compared with its neighbours,
        /// which are mostly under 16 bytes.
        /// </summary>
        public static string GetString173() {
            return CachedStrings[173] ?? DecodeString(173, 2555, 67);
        }
        public static string GetString174() {
            return CachedStrings[174] ?? DecodeString(174, 2622, 10);
        }
        public static string GetString175() {
            return CachedStrings[175] ?? DecodeString(175, 2632, 2);
        }
        /// <summary>
        /// Slots 175 to 178 are four 2-byte spans at 2632, 2634, 2636 and 2638. Slot 179 therefore
        /// starts at 2632 + 4 × 2 = 2640.
        /// </summary>
        public static string GetString176() {
            return CachedStrings[176] ?? DecodeString(176, 2634, 2);
        }
        public static string GetString177() {
            return CachedStrings[177] ?? DecodeString(177, 2636, 2);
        }
        public static string GetString178() {
            return CachedStrings[178] ?? DecodeString(178, 2638, 2);
        }
        public static string GetString179() {
            return CachedStrings[179] ?? DecodeString(179, 2640, 5);
        }
        public static string GetString180() {
            return CachedStrings[180] ?? DecodeString(180, 2645, 9);
        }
        public static string GetString181() {
            return CachedStrings[181] ?? DecodeString(181, 2654, 14);
        }
        public static string GetString182() {
            return CachedStrings[182] ?? DecodeString(182, 2668, 13);
        }
        public static string GetString183() {
            return CachedStrings[183] ?? DecodeString(183, 2681, 11);
        }
        public static string GetString184() {
            return CachedStrings[184] ?? DecodeString(184, 2692, 9);
        }
        public static string GetString185() {
            return CachedStrings[185] ?? DecodeString(185, 2701, 17);
        }
        /// <summary>
        /// One-byte span at 2718, between slot 185's 17 bytes (2701 + 17 = 2718) and slot 187 at
        /// 2719.
        /// </summary>
        public static string GetString186() {
            return CachedStrings[186] ?? DecodeString(186, 2718, 1);
        }
        public static string GetString187() {
            return CachedStrings[187] ?? DecodeString(187, 2719, 13);
        }
        public static string GetString188() {
            return CachedStrings[188] ?? DecodeString(188, 2732, 18);
        }
        public static string GetString189() {
            return CachedStrings[189] ?? DecodeString(189, 2750, 17);
        }
        public static string GetString190() {
            return CachedStrings[190] ?? DecodeString(190, 2767, 11);
        }
        public static string GetString191() {
            return CachedStrings[191] ?? DecodeString(191, 2778, 6);
        }
        public static string GetString192() {
            return CachedStrings[192] ?? DecodeString(192, 2784, 9);
        }
        public static string GetString193() {
            return CachedStrings[193] ?? DecodeString(193, 2793, 4);
        }
        /// <summary>
        /// Slot 194 starts a stretch of longer spans: 32, 47, 48 and 40 bytes, from 2797 up to 2964
        /// (2797 + 32 + 47 + 48 + 40 = 2964).
        /// </summary>
        public static string GetString194() {
            return CachedStrings[194] ?? DecodeString(194, 2797, 32);
        }
        public static string GetString195() {
            return CachedStrings[195] ?? DecodeString(195, 2829, 47);
        }
        public static string GetString196() {
            return CachedStrings[196] ?? DecodeString(196, 2876, 48);
        }
        public static string GetString197() {
            return CachedStrings[197] ?? DecodeString(197, 2924, 40);
        }
        public static string GetString198() {
            return CachedStrings[198] ?? DecodeString(198, 2964, 2);
        }
        public static string GetString199() {
            return CachedStrings[199] ?? DecodeString(199, 2966, 3);
        }
        public static string GetString200() {
            return CachedStrings[200] ?? DecodeString(200, 2969, 41);
        }
        public static string GetString201() {
            return CachedStrings[201] ?? DecodeString(201, 3010, 11);
        }
        public static string GetString202() {
            return CachedStrings[202] ?? DecodeString(202, 3021, 15);
        }
        public static string GetString203() {
            return CachedStrings[203] ?? DecodeString(203, 3036, 3);
        }
        public static string GetString204() {
            return CachedStrings[204] ?? DecodeString(204, 3039, 30);
        }
        public static string GetString205() {
            return CachedStrings[205] ?? DecodeString(205, 3069, 30);
        }
        /// <summary>
        /// Slot 206 takes 79 bytes from 3099 to 3178. The same count of 79 appears again at slots
        /// 209 and 221, and each of those decodes its own separate bytes.
        /// </summary>
        public static string GetString206() {
            return CachedStrings[206] ?? DecodeString(206, 3099, 79);
        }
        public static string GetString207() {
            return CachedStrings[207] ?? DecodeString(207, 3178, 36);
        }
        public static string GetString208() {
            return CachedStrings[208] ?? DecodeString(208, 3214, 36);
        }
        /// <summary>
        /// Slot 209 covers 3250 to 3329. It follows two 36-byte spans, so 3178 + 36 + 36 = 3250.
        /// </summary>
        public static string GetString209() {
            return CachedStrings[209] ?? DecodeString(209, 3250, 79);
        }
        public static string GetString210() {
            return CachedStrings[210] ?? DecodeString(210, 3329, 32);
        }
        /// <summary>
        /// One-byte span at 3361, directly after slot 210's 32 bytes (3329 + 32 = 3361).
        /// </summary>
        public static string GetString211() {
            return CachedStrings[211] ?? DecodeString(211, 3361, 1);
        }
        public static string GetString212() {
            return CachedStrings[212] ?? DecodeString(212, 3362, 28);
        }
        public static string GetString213() {
            return CachedStrings[213] ?? DecodeString(213, 3390, 51);
        }
        public static string GetString214() {
            return CachedStrings[214] ?? DecodeString(214, 3441, 35);
        }
        public static string GetString215() {
            return CachedStrings[215] ?? DecodeString(215, 3476, 21);
        }
        public static string GetString216() {
            return CachedStrings[216] ?? DecodeString(216, 3497, 37);
        }
        public static string GetString217() {
            return CachedStrings[217] ?? DecodeString(217, 3534, 13);
        }
        public static string GetString218() {
            return CachedStrings[218] ?? DecodeString(218, 3547, 30);
        }
        public static string GetString219() {
            return CachedStrings[219] ?? DecodeString(219, 3577, 37);
        }
        public static string GetString220() {
            return CachedStrings[220] ?? DecodeString(220, 3614, 26);
        }
        public static string GetString221() {
            return CachedStrings[221] ?? DecodeString(221, 3640, 79);
        }
        public static string GetString222() {
            return CachedStrings[222] ?? DecodeString(222, 3719, 49);
        }
        public static string GetString223() {
            return CachedStrings[223] ?? DecodeString(223, 3768, 30);
        }
        public static string GetString224() {
            return CachedStrings[224] ?? DecodeString(224, 3798, 15);
        }
        public static string GetString225() {
            return CachedStrings[225] ?? DecodeString(225, 3813, 5);
        }
        public static string GetString226() {
            return CachedStrings[226] ?? DecodeString(226, 3818, 59);
        }
        public static string GetString227() {
            return CachedStrings[227] ?? DecodeString(227, 3877, 6);
        }
        public static string GetString228() {
            return CachedStrings[228] ?? DecodeString(228, 3883, 4);
        }
        public static string GetString229() {
            return CachedStrings[229] ?? DecodeString(229, 3887, 71);
        }
        /// <summary>
        /// Slot 230 takes 85 bytes from 3958, so 3958 + 85 = 4043. It is one of the two largest
        /// counts, exceeded only by slot 242's 92 bytes.
        /// </summary>
        public static string GetString230() {
            return CachedStrings[230] ?? DecodeString(230, 3958, 85);
        }
        public static string GetString231() {
            return CachedStrings[231] ?? DecodeString(231, 4043, 5);
        }
        public static string GetString232() {
            return CachedStrings[232] ?? DecodeString(232, 4048, 24);
        }
        public static string GetString233() {
            return CachedStrings[233] ?? DecodeString(233, 4072, 37);
        }
        public static string GetString234() {
            return CachedStrings[234] ?? DecodeString(234, 4109, 16);
        }
        public static string GetString235() {
            return CachedStrings[235] ?? DecodeString(235, 4125, 1);
        }
        /// <summary>
        /// Slot 236 takes 80 bytes starting at 4126, right after slot 235's single byte at 4125.
        /// Its span ends at 4206.
        /// </summary>
        public static string GetString236() {
            return CachedStrings[236] ?? DecodeString(236, 4126, 80);
        }
        public static string GetString237() {
            return CachedStrings[237] ?? DecodeString(237, 4206, 27);
        }
        public static string GetString238() {
            return CachedStrings[238] ?? DecodeString(238, 4233, 20);
        }
        public static string GetString239() {
            return CachedStrings[239] ?? DecodeString(239, 4253, 9);
        }
        public static string GetString240() {
            return CachedStrings[240] ?? DecodeString(240, 4262, 65);
        }
        public static string GetString241() {
            return CachedStrings[241] ?? DecodeString(241, 4327, 10);
        }
        /// <summary>
        /// Slot 242 has the largest count, 92 bytes, from 4337 to 4429. Even for this span, the
        /// result holds at most 92 chars, since each UTF-8 byte yields at most one UTF-16 char.
        /// </summary>
        public static string GetString242() {
            return CachedStrings[242] ?? DecodeString(242, 4337, 92);
        }
        public static string GetString243() {
            return CachedStrings[243] ?? DecodeString(243, 4429, 6);
        }
        public static string GetString244() {
            return CachedStrings[244] ?? DecodeString(244, 4435, 32);
        }
        public static string GetString245() {
            return CachedStrings[245] ?? DecodeString(245, 4467, 32);
        }
        public static string GetString246() {
            return CachedStrings[246] ?? DecodeString(246, 4499, 33);
        }
        public static string GetString247() {
            return CachedStrings[247] ?? DecodeString(247, 4532, 66);
        }
        public static string GetString248() {
            return CachedStrings[248] ?? DecodeString(248, 4598, 63);
        }
        public static string GetString249() {
            return CachedStrings[249] ?? DecodeString(249, 4661, 5);
        }
        public static string GetString250() {
            return CachedStrings[250] ?? DecodeString(250, 4666, 2);
        }
        public static string GetString251() {
            return CachedStrings[251] ?? DecodeString(251, 4668, 3);
        }
        public static string GetString252() {
            return CachedStrings[252] ?? DecodeString(252, 4671, 6);
        }
        public static string GetString253() {
            return CachedStrings[253] ?? DecodeString(253, 4677, 6);
        }
        public static string GetString254() {
            return CachedStrings[254] ?? DecodeString(254, 4683, 5);
        }
        public static string GetString255() {
            return CachedStrings[255] ?? DecodeString(255, 4688, 31);
        }
        public static string GetString256() {
            return CachedStrings[256] ?? DecodeString(256, 4719, 5);
        }
        public static string GetString257() {
            return CachedStrings[257] ?? DecodeString(257, 4724, 49);
        }
        public static string GetString258() {
            return CachedStrings[258] ?? DecodeString(258, 4773, 48);
        }
        public static string GetString259() {
            return CachedStrings[259] ?? DecodeString(259, 4821, 37);
        }
        public static string GetString260() {
            return CachedStrings[260] ?? DecodeString(260, 4858, 33);
        }
        public static string GetString261() {
            return CachedStrings[261] ?? DecodeString(261, 4891, 2);
        }
        public static string GetString262() {
            return CachedStrings[262] ?? DecodeString(262, 4893, 1);
        }
        public static string GetString263() {
            return CachedStrings[263] ?? DecodeString(263, 4894, 5);
        }
        public static string GetString264() {
            return CachedStrings[264] ?? DecodeString(264, 4899, 4);
        }
        public static string GetString265() {
            return CachedStrings[265] ?? DecodeString(265, 4903, 1);
        }
        /// <summary>
        /// Slot 266 takes 4 bytes from 4904, right after slot 265's one-byte span at 4903, and ends
        /// at 4908.
        /// </summary>
        public static string GetString266() {
            return CachedStrings[266] ?? DecodeString(266, 4904, 4);
        }
        public static string GetString267() {
            return CachedStrings[267] ?? DecodeString(267, 4908, 15);
        }
        public static string GetString268() {
            return CachedStrings[268] ?? DecodeString(268, 4923, 4);
        }
        public static string GetString269() {
            return CachedStrings[269] ?? DecodeString(269, 4927, 10);
        }
        public static string GetString270() {
            return CachedStrings[270] ?? DecodeString(270, 4937, 24);
        }
        public static string GetString271() {
            return CachedStrings[271] ?? DecodeString(271, 4961, 2);
        }
        public static string GetString272() {
            return CachedStrings[272] ?? DecodeString(272, 4963, 35);
        }
        public static string GetString273() {
            return CachedStrings[273] ?? DecodeString(273, 4998, 32);
        }
        public static string GetString274() {
            return CachedStrings[274] ?? DecodeString(274, 5030, 32);
        }
        public static string GetString275() {
            return CachedStrings[275] ?? DecodeString(275, 5062, 35);
        }
        public static string GetString276() {
            return CachedStrings[276] ?? DecodeString(276, 5097, 28);
        }
        public static string GetString277() {
            return CachedStrings[277] ?? DecodeString(277, 5125, 18);
        }
        public static string GetString278() {
            return CachedStrings[278] ?? DecodeString(278, 5143, 17);
        }
        public static string GetString279() {
            return CachedStrings[279] ?? DecodeString(279, 5160, 27);
        }
        public static string GetString280() {
            return CachedStrings[280] ?? DecodeString(280, 5187, 27);
        }
        /// <summary>
        /// Slot 281 covers 5214 to 5242. Slots 279 and 280 before it are two 27-byte spans starting
        /// at 5160, so 5160 + 54 = 5214.
        /// </summary>
        public static string GetString281() {
            return CachedStrings[281] ?? DecodeString(281, 5214, 28);
        }
        public static string GetString282() {
            return CachedStrings[282] ?? DecodeString(282, 5242, 23);
        }
        public static string GetString283() {
            return CachedStrings[283] ?? DecodeString(283, 5265, 15);
        }
        public static string GetString284() {
            return CachedStrings[284] ?? DecodeString(284, 5280, 22);
        }
        public static string GetString285() {
            return CachedStrings[285] ?? DecodeString(285, 5302, 14);
        }
        public static string GetString286() {
            return CachedStrings[286] ?? DecodeString(286, 5316, 21);
        }
        public static string GetString287() {
            return CachedStrings[287] ?? DecodeString(287, 5337, 4);
        }
        public static string GetString288() {
            return CachedStrings[288] ?? DecodeString(288, 5341, 5);
        }
        public static string GetString289() {
            return CachedStrings[289] ?? DecodeString(289, 5346, 18);
        }
        public static string GetString290() {
            return CachedStrings[290] ?? DecodeString(290, 5364, 1);
        }
        public static string GetString291() {
            return CachedStrings[291] ?? DecodeString(291, 5365, 17);
        }
        public static string GetString292() {
            return CachedStrings[292] ?? DecodeString(292, 5382, 10);
        }
        public static string GetString293() {
            return CachedStrings[293] ?? DecodeString(293, 5392, 14);
        }
        public static string GetString294() {
            return CachedStrings[294] ?? DecodeString(294, 5406, 14);
        }
        public static string GetString295() {
            return CachedStrings[295] ?? DecodeString(295, 5420, 24);
        }
        public static string GetString296() {
            return CachedStrings[296] ?? DecodeString(296, 5444, 7);
        }
        public static string GetString297() {
            return CachedStrings[297] ?? DecodeString(297, 5451, 20);
        }
        public static string GetString298() {
            return CachedStrings[298] ?? DecodeString(298, 5471, 20);
        }
        public static string GetString299() {
            return CachedStrings[299] ?? DecodeString(299, 5491, 42);
        }
        /// <summary>
        /// Slot 300 takes 42 bytes from 5533 and mirrors slot 299's 42 bytes from 5491. Equal
        /// lengths do not share any bytes, and each slot caches its own decode.
        /// </summary>
        public static string GetString300() {
            return CachedStrings[300] ?? DecodeString(300, 5533, 42);
        }
        public static string GetString301() {
            return CachedStrings[301] ?? DecodeString(301, 5575, 23);
        }
        public static string GetString302() {
            return CachedStrings[302] ?? DecodeString(302, 5598, 37);
        }
        public static string GetString303() {
            return CachedStrings[303] ?? DecodeString(303, 5635, 57);
        }
        public static string GetString304() {
            return CachedStrings[304] ?? DecodeString(304, 5692, 10);
        }
        public static string GetString305() {
            return CachedStrings[305] ?? DecodeString(305, 5702, 39);
        }
        public static string GetString306() {
            return CachedStrings[306] ?? DecodeString(306, 5741, 12);
        }
        /// <summary>
        /// Slot 307 takes 2 bytes from 5753 and ends at 5755, where slot 308's 36-byte span begins.
        /// </summary>
        public static string GetString307() {
            return CachedStrings[307] ?? DecodeString(307, 5753, 2);
        }
        public static string GetString308() {
            return CachedStrings[308] ?? DecodeString(308, 5755, 36);
        }
        public static string GetString309() {
            return CachedStrings[309] ?? DecodeString(309, 5791, 1);
        }
        public static string GetString310() {
            return CachedStrings[310] ?? DecodeString(310, 5792, 37);
        }
        public static string GetString311() {
            return CachedStrings[311] ?? DecodeString(311, 5829, 55);
        }
        public static string GetString312() {
            return CachedStrings[312] ?? DecodeString(312, 5884, 21);
        }
        public static string GetString313() {
            return CachedStrings[313] ?? DecodeString(313, 5905, 20);
        }
        public static string GetString314() {
            return CachedStrings[314] ?? DecodeString(314, 5925, 19);
        }
        public static string GetString315() {
            return CachedStrings[315] ?? DecodeString(315, 5944, 18);
        }
        public static string GetString316() {
            return CachedStrings[316] ?? DecodeString(316, 5962, 38);
        }
        public static string GetString317() {
            return CachedStrings[317] ?? DecodeString(317, 6000, 39);
        }
        public static string GetString318() {
            return CachedStrings[318] ?? DecodeString(318, 6039, 31);
        }
        public static string GetString319() {
            return CachedStrings[319] ?? DecodeString(319, 6070, 3);
        }
        public static string GetString320() {
            return CachedStrings[320] ?? DecodeString(320, 6073, 33);
        }
        public static string GetString321() {
            return CachedStrings[321] ?? DecodeString(321, 6106, 5);
        }
        public static string GetString322() {
            return CachedStrings[322] ?? DecodeString(322, 6111, 42);
        }
        public static string GetString323() {
            return CachedStrings[323] ?? DecodeString(323, 6153, 38);
        }
        public static string GetString324() {
            return CachedStrings[324] ?? DecodeString(324, 6191, 44);
        }
        public static string GetString325() {
            return CachedStrings[325] ?? DecodeString(325, 6235, 42);
        }
        public static string GetString326() {
            return CachedStrings[326] ?? DecodeString(326, 6277, 42);
        }
        /// <summary>
        /// Slot 327 covers 6319 to 6363. It sits in a run of spans between 38 and 44 bytes long,
        /// from slot 323 at 6153 to slot 328, which ends at 6406.
        /// </summary>
        public static string GetString327() {
            return CachedStrings[327] ?? DecodeString(327, 6319, 44);
        }
        public static string GetString328() {
            return CachedStrings[328] ?? DecodeString(328, 6363, 43);
        }
        public static string GetString329() {
            return CachedStrings[329] ?? DecodeString(329, 6406, 17);
        }
        public static string GetString330() {
            return CachedStrings[330] ?? DecodeString(330, 6423, 3);
        }
        public static string GetString331() {
            return CachedStrings[331] ?? DecodeString(331, 6426, 3);
        }
        public static string GetString332() {
            return CachedStrings[332] ?? DecodeString(332, 6429, 3);
        }
        /// <summary>
        /// Slots 333 to 337 are five 2-byte spans from 6432, so slot 338 starts at 6432 + 5 × 2 =
        /// 6442.
        /// </summary>
        public static string GetString333() {
            return CachedStrings[333] ?? DecodeString(333, 6432, 2);
        }
        public static string GetString334() {
            return CachedStrings[334] ?? DecodeString(334, 6434, 2);
        }
        public static string GetString335() {
            return CachedStrings[335] ?? DecodeString(335, 6436, 2);
        }
        public static string GetString336() {
            return CachedStrings[336] ?? DecodeString(336, 6438, 2);
        }
        public static string GetString337() {
            return CachedStrings[337] ?? DecodeString(337, 6440, 2);
        }
        /// <summary>
        /// Slot 338 takes 46 bytes from 6442 to 6488. After that, the spans from slot 339 to the
        /// end vary between 2 and 54 bytes.
        /// </summary>
        public static string GetString338() {
            return CachedStrings[338] ?? DecodeString(338, 6442, 46);
        }
        public static string GetString339() {
            return CachedStrings[339] ?? DecodeString(339, 6488, 33);
        }
        public static string GetString340() {
            return CachedStrings[340] ?? DecodeString(340, 6521, 2);
        }
        public static string GetString341() {
            return CachedStrings[341] ?? DecodeString(341, 6523, 7);
        }
        public static string GetString342() {
            return CachedStrings[342] ?? DecodeString(342, 6530, 36);
        }
        public static string GetString343() {
            return CachedStrings[343] ?? DecodeString(343, 6566, 41);
        }
        public static string GetString344() {
            return CachedStrings[344] ?? DecodeString(344, 6607, 54);
        }
        public static string GetString345() {
            return CachedStrings[345] ?? DecodeString(345, 6661, 7);
        }
        public static string GetString346() {
            return CachedStrings[346] ?? DecodeString(346, 6668, 51);
        }
        public static string GetString347() {
            return CachedStrings[347] ?? DecodeString(347, 6719, 4);
        }
        /// <summary>
        /// Slot 348 takes 7 bytes from 6723 to 6730. The five getters after it each take 3 bytes.
        /// </summary>
        public static string GetString348() {
            return CachedStrings[348] ?? DecodeString(348, 6723, 7);
        }
        public static string GetString349() {
            return CachedStrings[349] ?? DecodeString(349, 6730, 3);
        }
        public static string GetString350() {
            return CachedStrings[350] ?? DecodeString(350, 6733, 3);
        }
        public static string GetString351() {
            return CachedStrings[351] ?? DecodeString(351, 6736, 3);
        }
        public static string GetString352() {
            return CachedStrings[352] ?? DecodeString(352, 6739, 3);
        }
        /// <summary>
        /// The last getter, slot 353, reads bytes 6742 to 6744. This sets the minimum sizes:
        /// EncodedBytes needs at least 6745 bytes and CachedStrings at least 354 slots. A new
        /// string would go at offset 6745 with index 354, and both arrays would have to be large
        /// enough to hold it.
        /// </summary>
        public static string GetString353() {
            return CachedStrings[353] ?? DecodeString(353, 6742, 3);
        }
    }
}

/*
 * Rounds unsigned integers up or down to power-of-two boundaries with bit masks, and
 * AlignUpChecked handles any nonzero alignment by using modulo instead.
 */
namespace EniExport
{
	internal class AlignmentHelper
	{
		/// <summary>
		/// The mask must be the alignment minus one, so the alignment must be a power of two.
		/// Addition binds tighter than &amp;, so this is (value + mask) &amp; ~mask. For example,
		/// 13 with mask 7 gives 20 &amp; ~7 = 16.
		/// </summary>
		public static uint AlignUp(uint value, uint mask)
		{
			return value + mask & ~mask;
		}

		public static ulong AlignUp(ulong value, ulong mask)
		{
			return value + mask & ~mask;
		}

		/// <summary>
		/// The alignment need not be a power of two. For example, 13 with alignment 6 leaves
		/// remainder 1, so 5 is added to give 18. An alignment of zero returns the value unchanged.
		/// </summary>
		public static uint AlignUpChecked(uint value, uint alignment)
		{
			if (alignment == 0U)
			{
				return value;
			}
			uint num = value % alignment;
			if (num != 0U)
			{
				value += alignment - num;
			}
			return value;
		}

		public static uint ClearBits(uint value, uint mask)
		{
			return value & ~mask;
		}

		public static ulong ClearBits(ulong value, ulong mask)
		{
			return value & ~mask;
		}

		public static uint AlignTo8(uint value)
		{
			return AlignmentHelper.AlignUp(value, 7U);
		}

		public static uint AlignTo16(uint value)
		{
			return AlignmentHelper.AlignUp(value, 15U);
		}

		public static ulong AlignTo8(ulong value)
		{
			return AlignmentHelper.AlignUp(value, 7UL);
		}

		/// <summary>
		/// Rounds down by clearing the low three bits, so 13 becomes 8 and 16 stays 16.
		/// </summary>
		public static uint TruncateTo8(uint value)
		{
			return AlignmentHelper.ClearBits(value, 7U);
		}

		public static ulong TruncateTo8(ulong value)
		{
			return AlignmentHelper.ClearBits(value, 7UL);
		}
	}
}

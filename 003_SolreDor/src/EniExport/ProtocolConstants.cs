/*
 * Collects named unsigned constants. Several names share a value: TwoCode, TwoCodeAlt and
 * MaxTwoCode are all 2, and FourCode, MaxFourCode and MinFourCode are all 4. C# copies const
 * values into the code that uses them at compile time.
 */
namespace EniExport
{
	using System.Runtime.CompilerServices;

	internal class ProtocolConstants
	{
		public const uint FourteenCode = 14u;

		public const uint FourCode = 4u;

		public const uint Code1536 = 1536u;

		public const uint Bit6 = 64u;

		public const uint Code1500 = 1500u;

		public const uint TwoCode = 2u;

		public const uint TenCode = 10u;

		public const uint TwoCodeAlt = 2u;

		public const uint Code1498 = 1498u;

		/// <summary>
		/// Single-bit masks: Bit31 is 1 &lt;&lt; 31 and Bit30 is 1 &lt;&lt; 30.
		/// </summary>
		public const uint Bit31 = 2147483648u;

		public const uint Bit30 = 1073741824u;

		public const uint Code150994944 = 150994944u;

		public const uint MaxFourCode = 4u;

		public const uint MinFourCode = 4u;

		public const uint MaxTwoCode = 2u;

		public const uint Bit11 = 2048u;

		/// <summary>
		/// Low-bit masks: 16383 is 2^14 − 1, so it keeps the low 14 bits, and Mask23Bits (8388607)
		/// is 2^23 − 1.
		/// </summary>
		public const uint Mask14Bits = 16383u;

		public const uint Bit20 = 1048576u;

		public const uint Mask23Bits = 8388607u;

		public const uint Code84 = 84u;
	}
}

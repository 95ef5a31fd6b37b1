/*
 * Turns an access flag into a readable label through an extension method; the three known flags
 * map to fixed strings, and any other value, including combined or undefined flag numbers, falls
 * through the switch to "(unknown)".
 */
namespace SolreDor
{
	//#########################################################################
	public static class SyvoLioCoeOdAccessFlagsHelper
	{
		//#########################################################################
		public static string GetName(this SyvoLioCoeOdAccessFlags input)
		{
			switch (input)
			{
				case SyvoLioCoeOdAccessFlags.EReadOnly: return "read (RO)";
				case SyvoLioCoeOdAccessFlags.EWriteOnly: return "write (WO)";
				case SyvoLioCoeOdAccessFlags.EReadWrite: return "read/write (rw)";
			}
			return "(unknown)";
		}//public string GetName(this SyvoLioCoeOdAccessFlags input)

		//#########################################################################
	} //public static class SyvoLioCoeOdAccessFlagsHelper
	//#########################################################################
}

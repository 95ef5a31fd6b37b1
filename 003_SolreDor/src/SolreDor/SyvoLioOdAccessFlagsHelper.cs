using System;
using App.Strings;
using DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// SyvoLioOdAccessFlags Helper Class
    /// </summary>
    public static class SyvoLioOdAccessFlagsHelper
    {
		/// <summary>
		/// Convert db AccessFlags name
		/// </summary>
		/// <param name="input">input SyvoLioOdAccessFlags</param>
		/// <returns>AccessFlags name</returns>
		public static string GetName(this SyvoLioOdAccessFlags input)
		{
			switch (input)
			{
				case SyvoLioOdAccessFlags.EReadOnly: return StringTable.GetString175();
				case SyvoLioOdAccessFlags.EWriteOnly: return StringTable.GetString176();
				case SyvoLioOdAccessFlags.EReadWrite: return StringTable.GetString177();
				default: return StringTable.GetString178();
			}
		}
	}
}

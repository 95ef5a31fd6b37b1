/*
 * Maps the four named sync manager kinds to their display strings; any other value gets a shared
 * fallback string.
 */
using App.Strings;

namespace App.Options
{
	internal static class SyncManagerTypeExtensions
	{
		public static string GetDisplayName(this LogLevel type)
		{
			switch (type)
			{
			case LogLevel.Debug:
				return StringTable.ResolveString1108();
			case LogLevel.Information:
				return StringTable.ResolveString1109();
			case LogLevel.Warning:
				return StringTable.ResolveString1110();
			case LogLevel.Fatal:
				return StringTable.ResolveString1111();
			default:
				return StringTable.ResolveString1112();
			}
		}
	}
}

/*
 * Converts CheckTypeTable values to display strings from StringTable and back, pairing the same
 * seven members with the same seven table strings in both directions.
 */
using App.Strings;

namespace App.Layout
{
	internal static class EnumTextExtensions
	{
		public static string ToDisplayName(this CheckTypeTable value)
		{
			string result;
			switch (value)
			{
			case CheckTypeTable.A:
				result = StringTable.GetString879();
				break;
			case CheckTypeTable.a:
				result = StringTable.GetString1065();
				break;
			case CheckTypeTable.B:
				result = StringTable.GetString1139();
				break;
			case CheckTypeTable.b:
				result = StringTable.GetString1140();
				break;
			case CheckTypeTable.C:
				result = StringTable.GetString1141();
				break;
			case CheckTypeTable.c:
				result = StringTable.GetString1142();
				break;
			case CheckTypeTable.D:
				result = StringTable.GetString1143();
				break;
			// Any other value gets a separate fallback string. FromDisplayName has no branch for
			// that text, so it converts back to A.
			default:
				result = StringTable.GetString1107();
				break;
			}
			return result;
		}

		/// <summary>
		/// Compares text with the table strings in the same order ToDisplayName uses, using
		/// ordinal, case-sensitive string equality, and the first match wins. Null or unmatched
		/// text yields A.
		/// </summary>
		public static CheckTypeTable FromDisplayName(this CheckTypeTable value, string text)
		{
			CheckTypeTable result;
			if (text == StringTable.GetString879())
			{
				result = CheckTypeTable.A;
			}
			else if (text == StringTable.GetString1065())
			{
				result = CheckTypeTable.a;
			}
			else if (text == StringTable.GetString1139())
			{
				result = CheckTypeTable.B;
			}
			else if (text == StringTable.GetString1140())
			{
				result = CheckTypeTable.b;
			}
			else if (text == StringTable.GetString1141())
			{
				result = CheckTypeTable.C;
			}
			else if (text == StringTable.GetString1142())
			{
				result = CheckTypeTable.c;
			}
			else if (text == StringTable.GetString1143())
			{
				result = CheckTypeTable.D;
			}
			else
			{
				result = CheckTypeTable.A;
			}
			return result;
		}
	}
}

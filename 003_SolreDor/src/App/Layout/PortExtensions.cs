/*
 * Extension helpers that turn ErrorCode and PortKind values into display text or single letters,
 * and convert between ErrorCode port kinds and ModeKind slot routes. Each helper asserts its input
 * range first, but the assertion result is not used. An out-of-range value therefore still reaches
 * the switch and its default case.
 */
using App.Strings;

namespace App.Layout
{
	internal static class PortExtensions
	{
		public static string KindName(this ErrorCode kind)
		{
			DraneZa.Logger.InternalError.AssertArgument((int)kind >= 10 && (int)kind <= 187, StringTable.ResolveString1114());
			switch (kind) {
			case ErrorCode.Faulted:
				return StringTable.ResolveString1115();
			case ErrorCode.Halted:
				return StringTable.ResolveString1116();
			case ErrorCode.Stalled:
				return StringTable.ResolveString1117();
			case ErrorCode.Overflow:
				return StringTable.ResolveString1118();
			default:
				return StringTable.ResolveString1119();
			}
		}

		public static string KindLabel(this ErrorCode kind)
		{
			return StringTable.ResolveString1120() + kind.KindName();
		}

		public static string StateName(this PortKind state)
		{
			DraneZa.Logger.InternalError.AssertArgument((int)state >= 0 && (int)state <= 4, StringTable.ResolveString1121());
			switch (state) {
			case PortKind.LowAlt:
				return StringTable.ResolveString1122();
			case PortKind.Medium:
				return StringTable.ResolveString1123();
			case PortKind.MediumAlt:
				return StringTable.ResolveString1124();
			case PortKind.High:
				return StringTable.ResolveString1125();
			default:
				return StringTable.ResolveString1126();
			}
		}

		/// <summary>
		/// These are the letters PortPhysicsDescriptor.LoadFromCode reads back; every other state
		/// becomes a space, which ToCode trims from the end.
		/// </summary>
		public static char StateChar(this PortKind state)
		{
			DraneZa.Logger.InternalError.AssertArgument((int)state >= 0 && (int)state <= 4, StringTable.ResolveString1127());
			switch (state) {
			case PortKind.LowAlt:
				return 'K';
			case PortKind.Medium:
				return 'Y';
			case PortKind.High:
				return 'H';
			default:
				return ' ';
			}
		}

		public static ModeKind KindToRoute(this ErrorCode kind)
		{
			// Faulted, Halted and Stalled map to Automatic, Hybrid and Manual, the reverse of
			// RouteToKind; any other kind also falls to Manual.
			DraneZa.Logger.InternalError.AssertArgument((int)kind >= 11 && (int)kind <= 13, StringTable.ResolveString1128());
			switch (kind) {
			case ErrorCode.Faulted:
				return ModeKind.Automatic;
			case ErrorCode.Halted:
				return ModeKind.Hybrid;
			default:
				return ModeKind.Manual;
			}
		}

		public static ErrorCode RouteToKind(this ModeKind route)
		{
			// Any value other than the three routes gives Unset, so KindFromIndex returns a kind
			// for every int it is given.
			switch (route) {
			case ModeKind.Automatic:
				return ErrorCode.Faulted;
			case ModeKind.Hybrid:
				return ErrorCode.Halted;
			case ModeKind.Manual:
				return ErrorCode.Stalled;
			default:
				return ErrorCode.Unset;
			}
		}
	}
}

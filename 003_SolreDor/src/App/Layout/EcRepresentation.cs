/*
 * Two internal enums rank check type levels and port kinds with explicit consecutive numbers, each
 * alternate directly after its base level.
 */
namespace App.Layout
	{
	/// <summary>
	/// An enumeration of check type levels.
	/// </summary>
	internal enum CheckTypeTable
		{ 
		/// <summary>
		/// Base levels take even values and alternates the following odd value, so Secondary is 2
		/// and SecondaryAlt is 3.
		/// </summary>
		Primary = 0,
		PrimaryAlt = 1,
		Secondary = 2, 
		SecondaryAlt = 3, 
		Tertiary = 4, 
		TertiaryAlt = 5,
		Quaternary = 6,
		// The same levels under the short names the display texts use.
		A = Primary,
		a = PrimaryAlt,
		B = Secondary,
		b = SecondaryAlt,
		C = Tertiary,
		c = TertiaryAlt,
		D = Quaternary,
		}

	/// <summary>
	/// An enumeration of port kinds.
	/// </summary>
	internal enum PortKind
		{ 
		Low = 0,
		LowAlt = 1,
		Medium = 2, 
		MediumAlt = 3, 
		High = 4, 
		// Port physics as the slave model names them.
		Unused = Low,
		Ebus = LowAlt,
		Mii = Medium,
		Backplane = MediumAlt,
		HotConnect = High,
		}
	}

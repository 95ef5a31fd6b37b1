/*
 * Describes an enumeration attached to an object dictionary entry as an ordered list of named
 * integer constants.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using DraneZa.Logger;

namespace SolreDor
{
	//#########################################################################
	public class SyvoLioSoeOdEnumConstant
	{
		//#########################################################################
		public string Name
		{
			get;
			set;
		}//public string Name

		public int Value
		{
			get;
			set;
		}//public int Value

		public override string ToString()
		{
			// Returns only the name, so string conversion and display ignore Value; a null Name
			// gives null.
			return Name;
		}//public override string ToString()

		//#########################################################################
	} //public class SyvoLioSoeOdEnumConstant
	//#########################################################################

	//#########################################################################
	public class SyvoLioSoeOdEnumDtor
	{
		//#########################################################################
		public List<SyvoLioSoeOdEnumConstant> Constants
		{
			get;
			set;
		}//public List<SyvoLioSoeOdEnumConstant> Constants

		public SyvoLioSoeOdEnumDtor()
		{
			// Starts with an empty list so SyvoLioSoeOdCreator can add constants at once; the
			// public setter can still replace it, even with null.
			this.Constants = new List<SyvoLioSoeOdEnumConstant>();
		}//public SyvoLioSoeOdEnumDtor()
		//#########################################################################
	} //public class SyvoLioSoeOdEnumDtor
	//#########################################################################
}

/*
 * Keeps an object dictionary as objects keyed by their 32-bit index in a sorted dictionary, so
 * enumeration runs in ascending index order. The internal constructor only creates the empty
 * container, which SyvoLioSoeOdCreator then fills; the update methods are empty virtual hooks.
 */
using System;
using System.Collections.Generic;
using DraneZa.Logger;

namespace SolreDor
{
	//#########################################################################
	public class SyvoLioSoeOd
	{
		//#########################################################################

		//=========================================================================
		//  Public
		//=========================================================================

		//.........................................................................
		//  Objects
		//.........................................................................
		public SortedDictionary<UInt32, SyvoLioSoeOdObject> Objects
		{
			// The setter is private, so callers can add and remove entries but cannot swap the
			// container.
			get;
			private set;
		}//public SortedDictionary<UInt32, SyvoLioSoeOdObject> Objects


		//.........................................................................
		//  Constructor: SyvoLioSoeOd
		//.........................................................................
		internal SyvoLioSoeOd()
		{
			// create objects container
			this.Objects = new SortedDictionary<UInt32, SyvoLioSoeOdObject>();
		}//internal SyvoLioSoeOd()

		//.........................................................................
		//  UpdateObjectsFromSlave
		//.........................................................................
		public virtual void UpdateObjectsFromSlave()
		{}//public virtual void UpdateObjectsFromSlave()

		/// <summary>
		/// The base version changes nothing and reports false, whatever onFirstRowExpandOnly is.
		/// </summary>
		public virtual bool UpdateSubIndices(UInt32 index, bool onFirstRowExpandOnly)
		{
			return false;
		}//public virtual bool UpdateSubIndices(UInt32 index, bool onFirstRowExpandOnly)

		//#########################################################################
	} //public class SyvoLioSoeOd
	//#########################################################################
}

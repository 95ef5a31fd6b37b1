/*
 * Builds a SyvoLioSoeOd from the EsiEngine attached to a slave's configuration. CreateOd walks
 * from the slave to that engine, lets EcEsiSoeOdCreator build its object dictionary, and copies
 * each object into a new SyvoLioSoeOdObject under the same index. Name, data type index and bit
 * size are copied directly. Enumeration descriptions are rebuilt constant by constant, and values
 * are transferred by SoeOdValueConv.
 */
using System;
using System.Collections.Generic;
using SolreDor.Xml.Esi;

namespace SolreDor
{
	//#########################################################################
	public class SyvoLioSoeOdCreator
	{
		//#########################################################################

		//=========================================================================
		//  Private fields
		//=========================================================================

		//.........................................................................
		//  Slave
		//.........................................................................
		private readonly SyvoLioSlave _slave;

		//=========================================================================
		//  Public methods
		//=========================================================================

		//.........................................................................
		//  Constructor: SyvoLioSoeOdCreator
		//.........................................................................
		public SyvoLioSoeOdCreator(SyvoLioSlave slave)
		{
			// store slave
			this._slave = slave;
		}//public SyvoLioSoeOdCreator(SyvoLioSlave slave)

		//.........................................................................
		//  CreateOd
		//.........................................................................
		public SyvoLioSoeOd CreateOd(bool loadIndicesOnly = false)
		{
			// invalid call
			if (this._slave == null)
				return null;
			// Each missing link in the slave, SlaveConfig and EsiEngine chain ends the call with
			// null.
			if (this._slave.SlaveConfig == null)
				return null;
			if (this._slave.SlaveConfig.EsiEngine == null)
				return null;
			// get EC-Engineer od
			EcEsiEngineApp esiEngine = this._slave.SlaveConfig.EsiEngine.ConfigurationDevice.EsiEngine;
			EcEsiInfoOd ecEngineerOd = this._slave.SlaveConfig.EsiEngine.Information.FirstProfile.ObjectDictionary;
			EcEsiSoeOdCreator odCreator = new EcEsiSoeOdCreator(this._slave.SlaveConfig.EsiEngine);
			// create od
			EcEsiSoeOd soeOd = odCreator.CreateOd(esiEngine, ecEngineerOd);
			// A null dictionary from the engine's creator is also passed on as null, so callers
			// get null both for a missing configuration and for a failed build.
			if (soeOd == null)
				return null;
			// create return value
			SyvoLioSoeOd retOd = new SyvoLioSoeOd();
			foreach (KeyValuePair<UInt32, EcEsiSoeOdObject> kvp in soeOd.Objects)
			{
				EcEsiSoeOdObject esiObject = kvp.Value;
				// Value is not set in the initializer because the SyvoLioSoeOdObject constructor
				// has already created it; SoeOdValueConv fills that instance below.
				SyvoLioSoeOdObject advObject = new SyvoLioSoeOdObject()
				{
					Index = kvp.Key,
					Name = esiObject.Name,
					SoEDataTypeIdx = esiObject.SoEDataTypeIdx,
					SoeOdEnumDescription = this.CreateAdvEnumDtor(esiObject.SoeOdEnumDescription),
					BitSize = esiObject.BitSize,
				};
				SoeOdValueConv(esiObject.Value, advObject.Value);
				// Add throws ArgumentException if an index is already present, so each key in the
				// source must be unique.
				retOd.Objects.Add(kvp.Key, advObject);
			}
			return retOd;
		}//public SyvoLioSoeOd CreateOd(bool loadIndicesOnly = false)

		//-------------------------------------------------------------------------
		//  SoeOdValueConv
		//-------------------------------------------------------------------------
		private static void SoeOdValueConv(EcEsiSoeOdValue srcValue, SyvoLioSoeOdValue dstValue)
		{
			// The type is converted by numeric cast, so the two enums must use the same underlying
			// number for each data type.
			dstValue.Type = (SyvoLioSoeOdDataType)srcValue.Type;
			// The array is assigned by reference, so source and copy share one byte array, and
			// in-place writes through either are seen by both.
			dstValue.RawValue = srcValue.RawValue;
		}//private static void SoeOdValueConv(EcEsiSoeOdValue srcValue, SyvoLioSoeOdValue dstValue)

		//-------------------------------------------------------------------------
		//  CreateAdvEnumDtor
		//-------------------------------------------------------------------------
		private SyvoLioSoeOdEnumDtor CreateAdvEnumDtor(EcEsiSoeOdEnumDtor esiEnumDtor)
		{
			// A null description stays null; otherwise each constant is copied by name and value,
			// keeping source order.
			if (esiEnumDtor == null)
				return null;
			else
			{
				SyvoLioSoeOdEnumDtor ret = new SyvoLioSoeOdEnumDtor();
				foreach (EcEsiSoeOdEnumConstant esiConstant in esiEnumDtor.Constants)
				{
					SyvoLioSoeOdEnumConstant advConstant = new SyvoLioSoeOdEnumConstant()
					{
						Name = esiConstant.Name,
						Value = esiConstant.Value
					};
					ret.Constants.Add(advConstant);
				}//foreach (EcEsiSoeOdEnumConstant esiConstant in esiEnumDtor.Constants)
				return ret;
			}//if (esiEnumDtor == null)
		}//private SyvoLioSoeOdEnumDtor CreateAdvEnumDtor(EcEsiSoeOdEnumDtor esiEnumDtor)

		//#########################################################################
	} //public class SyvoLioSoeOdCreator
	//#########################################################################
}

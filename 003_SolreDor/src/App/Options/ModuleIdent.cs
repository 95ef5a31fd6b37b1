/*
 * Holds one module identifier a slot accepts and whether it is the slot's default; SlaveDevice
 * compares Ident in Matches and looks at IsDefault in DefaultIdent.
 */
using App.Strings;
using DraneZa;
using Logger = DraneZa.Logger;

namespace App.Options
{
	internal class ModuleIdent
	{
		public uint Ident { get; set; }

		public bool IsDefault { get; set; }

		public static ModuleIdent Create(SolreDor.EcSerializationInfo info, SolreDor.Xml.Esi.EcEsiInfoModuleIdent moduleIdent)
		{
			if (Logger.InternalError.AssertArgument(info != null, StringTable.GetString1553()))
			{
				return null;
			}
			ModuleIdent result = new ModuleIdent();
			result.IsDefault = moduleIdent.Default;
			result.Ident = moduleIdent.Ident;
			return result;
		}
	}
}

using SolreDor.Xml.Esi;
using System;
using System.Collections.Generic;

namespace SolreDor
{
	/// <summary>
	/// SyvoLioOdEnumDtor
	/// </summary>
	public class SyvoLioOdEnumDtor
	{
		/// <summary>
		/// Constants
		/// </summary>
		public List<SyvoLioOdEnumConstant> Constants { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public SyvoLioOdEnumDtor()
		{
			Constants = new List<SyvoLioOdEnumConstant>();
		}

		/// <summary>
		/// Convert from Esi type.
		/// </summary>
		/// <param name="esiOdDataType">Esi type instance</param>
		/// <returns>Instance</returns>
		internal static SyvoLioOdEnumDtor FromEsi(EcEsiOdEnumDtor esiOdDataType)
		{
			if (esiOdDataType == null)
			{
				return null;
			}
			SyvoLioOdEnumDtor dtor = new SyvoLioOdEnumDtor();
			foreach (EcEsiOdEnumConstant c in esiOdDataType.Constants)
			{
				SyvoLioOdEnumConstant ret = new SyvoLioOdEnumConstant()
				{
					Name = c.Name,
					Value = c.Value
				};
				dtor.Constants.Add(ret);
			}
			return dtor;
		}
	}
}

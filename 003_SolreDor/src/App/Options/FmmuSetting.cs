/*
 * Copies the alignment and the RxPdo and TxPdo values of one module PDO group into a plain object;
 * the info argument is never read.
 */
using SolreDor;
using SolreDor.Xml.Esi;

namespace App.Options
{
	internal class FmmuSetting
	{
		public uint? Alignment { get; set; }

		public uint? RxPdo { get; set; }

		public uint? TxPdo { get; set; }

		/// <summary>Index of the padding PDO for outputs (RxPdo).</summary>
		public uint? OutputPaddingIndex
		{
			get { return this.RxPdo; }
		}

		/// <summary>Index of the padding PDO for inputs (TxPdo).</summary>
		public uint? InputPaddingIndex
		{
			get { return this.TxPdo; }
		}

		public static FmmuSetting Create(EcSerializationInfo info, EcEsiInfoModulePdoGroup pdoGroup)
		{
			FmmuSetting setting = new FmmuSetting();
			setting.Alignment = pdoGroup.Alignment;
			setting.RxPdo = pdoGroup.RxPdo;
			setting.TxPdo = pdoGroup.TxPdo;
			return setting;
		}
	}
}

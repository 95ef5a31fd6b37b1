/*
 * Carries product name, build number and channel, and renders the name and build number as text.
 */
namespace EniExport
{
	internal class VersionInfo
	{
		public string ProductName { get; set; }

		public uint BuildNumber { get; set; }

		public string Channel { get; set; }

		public override string ToString()
		{
			// A null ProductName becomes empty text in the concatenation.
			return string.Concat(new object[]
			{
				this.ProductName,
				App.Strings.StringTable.GetString271(),
				this.BuildNumber,
				App.Strings.StringTable.GetString57()
			});
		}
	}
}

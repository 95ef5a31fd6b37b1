/*
 * Models one module class that a slot accepts: the class name used for matching, an optional
 * vendor id, a resolved display name and an image.
 */
using App.Strings;
using DraneZa;
using Logger = DraneZa.Logger;

namespace App.Options
{
	internal class ModuleClass
	{
		public string ClassName { get; set; }

		public uint? VendorId { get; set; }

		public string Name { get; set; }

		public byte[] ImageData16X14 { get; set; }

		public override string ToString()
		{
			return this.Name;
		}

		public static ModuleClass Create(SolreDor.EcSerializationInfo info, SolreDor.Xml.Esi.EcEsiInfoModuleClass moduleClass)
		{
			// When AssertArgument returns true for the null-info check, no object is built and
			// null is returned.
			if (Logger.InternalError.AssertArgument(info != null, StringTable.GetString1552()))
			{
				return null;
			}
			ModuleClass result = new ModuleClass();
			result.Name = SolreDor.Xml.Esi.EcEsiText.Get(info, moduleClass.Name);
			// SlaveDevice.Matches compares ClassName with a module's class, while Name only serves
			// display through ToString.
			result.ClassName = moduleClass.Class;
			result.VendorId = moduleClass.VendorId;
			result.ImageData16X14 = moduleClass.ImageData16X14;
			return result;
		}
	}
}

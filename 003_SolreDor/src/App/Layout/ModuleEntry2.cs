using App.Configuration;
using App.Options;
using App.Strings;

namespace App.Layout
{
	/// <summary>
	/// The <see cref="ModuleEntry2"/> class represents a vendor entry within the <see cref="ModuleCollection"/> class.
	/// </summary>
	internal class ModuleEntry2
	{
		#region --- member ---

		/// <summary>The vendor id</summary>
		private uint id;
		/// <summary>The revsion en_release_t</summary>
		private SlaveDevice device;
		/// <summary>The descriptiontype</summary>
		private ModuleType moduleType;
        /// <summary>The name of the vendor</summary>
        private string name;
		/// <summary>Holds the childs of vendor.</summary>
		private U profile;

		#endregion

        #region --- properties ---

		/// <summary>
		/// Gets/Sets the vendor id
		/// </summary>
		public uint Id() {
			return id;
		}
		/// <summary>
		/// Gets/Sets the vendor id
		/// </summary>
		internal void Id(uint value) {
			id = value;
		}
		/// <summary>
		/// Gets/Sets the revsion en_release_t
		/// </summary>
		public SlaveDevice Device() {
			return device;
		}
		/// <summary>
		/// Gets/Sets the revsion en_release_t
		/// </summary>
		internal void Device(SlaveDevice value) {
			device = value;
		}
		/// <summary>
		/// Gets/Sets the descriptiontype
		/// </summary>
		public ModuleType ModuleType() {
			return moduleType;
		}
		/// <summary>
		/// Gets/Sets the descriptiontype
		/// </summary>
		internal void ModuleType(ModuleType value) {
			moduleType = value;
		}
        /// <summary>
        /// Gets the name of the vendor
        /// </summary>
        public string Name() {
            return name;
        }
        /// <summary>
        /// Sets the name of the vendor
        /// </summary>
        public void Name(string value) {
            name = value;
        }
		
        #endregion

        #region --- methods ---

        /// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="id">The vendor id</param>
		/// <param name="device">The revsion en_release_t</param>
		/// <param name="moduleType">The descriptiontype</param>
		/// <param name="name">The name of the vendor</param>
        public ModuleEntry2(uint id, SlaveDevice device, ModuleType moduleType, string name = null)
		{
			Id(id);
			ModuleType(moduleType);
			Device(device);
            Name(name ?? string.Format(StringTable.OP(), id, moduleType.a()));
		}
        /// <summary>
		/// Gets the child of vendor
		/// </summary>
		internal U Profile() {
			return profile;
		}
        /// <summary>
		/// Sets the child of vendor
		/// </summary>
		internal void Profile(U value) {
			profile = value;
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString() {
            if (ModuleType() == null || Device() == null) {
                return string.Empty;
            }
            return ModuleType().D() + StringTable.Op() + Device().a();
		}
        #endregion
    }
}

using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Options;
using App.Strings;
using Configuration;
using SolreDor;
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;
using t;

namespace App.Layout
{
	/// <summary>
	/// Describes the Subinfos list
	/// </summary>
	internal class ModuleCollection : List<ModuleEntry2>
	{
		#region --- member ---

		/// <summary>Holds a vendor with a list of devices that are used in the view</summary>
		private readonly Dictionary<uint, U> profiles;
		/// <summary>Holds the mapping between a new and an old vendor id to inform devices about the new vendor Id</summary>
		private readonly Dictionary<uint, uint> pendingRemaps;
		/// <summary>Holds the slots where esivariable was already updated</summary>
		private readonly List<CoeCommandFlags> updatedCommands;
		/// <summary>The document</summary>
		private LayoutItem project;

		#endregion

		#region --- properties ---

		/// <summary>
		/// Gets/Sets the document
		/// </summary>
		public LayoutItem Project() {
			return project;
		}
		/// <summary>
		/// Gets/Sets the document
		/// </summary>
		public void Project(LayoutItem value) {
			project = value;
		}

		#endregion

		#region --- methods ---

		/// <summary>
		/// Default constructor
		/// </summary>
		public ModuleCollection(LayoutItem project)	{
			Project(project);
			profiles = new Dictionary<uint, U>();
			pendingRemaps = new Dictionary<uint, uint>();
			updatedCommands = new List<CoeCommandFlags>();
		}

		/// <summary>
		/// Copy a module list to another one
		/// </summary>
		/// <param name="target">The target list</param>
		/// <param name="source">The source list</param>
		static void CopyPdos(List<Pdo2> target, List<Pdo2> source)
		{
			foreach (Pdo2 subinfos_module_ in source) {
				target.Add(subinfos_module_.DeepCopy());
			}
		}

		/// <summary>
		/// Copy a pdo list to another one
		/// </summary>
		/// <param name="target">The target list</param>
		/// <param name="source">The source list</param>
		/// <param name="moduleId">The id assigned to each copy</param>
		static void CopyCommands(List<CoeInitCommand> target, List<CoeInitCommand> source, uint moduleId)
		{
			foreach (CoeInitCommand pdo in source) {
				CoeInitCommand pdo1 = pdo.B();
				pdo1.b(moduleId);
				target.Add(pdo1);
			}
		}

		/// <summary>
		/// Append a new module as vendor information
		/// </summary>
		/// <param name="module">New vendor to add</param>
		/// <returns>Returns true if the given vendor was already added before</returns>
		internal bool EnsureModule(ModuleEntry2 module)
        {
			bool flag = true;

			uint num = module.Id();
			if (!profiles.ContainsKey(num)) {
                List<Pdo2> list = new List<Pdo2>();
                CopyPdos(list, module.ModuleType().E());

                List<Pdo2> list2 = new List<Pdo2>();
                CopyPdos(list2, module.ModuleType().d());

                List<CoeInitCommand> list3 = new List<CoeInitCommand>();
                CopyCommands(list3, module.ModuleType().F(), num);

                EcEsiInfoProfile profile = module.ModuleType().f();

                U entry = new U();
                entry.a(list);
                entry.A(list2);
                entry.A(list3);
                entry.A(profile != null ? profile.DepthCopy() : null);
                profiles[num] = entry;

                ApplyVariables(module, profiles[num]);

                profiles[num].A(SyncSnapshot.Clone(profiles[num]));
				flag = false;
			}

			// assign to given vendor id
			module.Profile(profiles[num]);
			return flag;
		}

		/// <summary>
		/// Replaces the variables in the texts of a profile
		/// </summary>
		private void ApplyVariables(ModuleEntry2 module, U moduleProfile)
		{
            string text = StringTable.GetString58();
			SlotType2 slotType = Project().daz().aE()
				.F().
                FirstOrDefault(item => item.A() == module.Device().c());
			if (slotType != null)
                text = slotType.a();
            string text2 = StringTable.GetString58();

			SlaveDevice revision_rt = Project().daz().aE().C(module.Id());
			if (revision_rt != null)
				text2 = revision_rt.a();

			List<EcPdoBase> list = new List<EcPdoBase>();
			list.AddRange(moduleProfile.a());
			list.AddRange(moduleProfile.A());
			foreach (EcPdoBase modulerules_rm in list)
			{
				modulerules_rm.A(ReplaceVariables(text, text2, modulerules_rm.i()));
				foreach (PdoEntry2 entry in modulerules_rm.A()) {
					entry.a(ReplaceVariables(text, text2, entry.b()));
				}
			}
			foreach (CoeInitCommand pdo in moduleProfile.B()) {
				pdo.A(ReplaceVariables(text, text2, pdo.E()));
			}

			// OD
			if (moduleProfile.b() != null && moduleProfile.b().ObjectDictionary != null) {
                foreach (var sortedDictionary in moduleProfile.b().ObjectDictionary.Objects)
                {
                    sortedDictionary.Value.Name = new EcEsiText(ReplaceVariables(text, text2, EcEsiText.Get(sortedDictionary.Value.Name)), 1033);
                    if (sortedDictionary.Value.Info != null) {
                        foreach (EcEsiInfoOdSubItem od_item in sortedDictionary.Value.Info.SubItems) {
                            od_item.Name = ReplaceVariables(text, text2, od_item.Name);
                        }
                    }
                }
			}
		}

		/// <summary>
		/// Replaces predefined words with the varibale values of hardware name and revision.
		/// </summary>
		/// <param name="hw_variable_value_">The value from the project's hardware description.</param>
		/// <param name="rev_variable_value_">The value from the project's revision description.</param>
		/// <param name="input_string_">The string from the xml document where we should replace the variables.</param>
		private string ReplaceVariables(string hw_variable_value_, string rev_variable_value_, string input_string_)
		{
			if (string.IsNullOrEmpty(input_string_))
				return input_string_;

			if (!string.IsNullOrEmpty(hw_variable_value_))
				input_string_ = input_string_.Replace(StringTable.OO(), hw_variable_value_);
			if (!string.IsNullOrEmpty(rev_variable_value_))
				input_string_ = input_string_.Replace(StringTable.Oo(), rev_variable_value_);

			return input_string_;
		}

		/// <summary>
		/// Removes vendor descriptions which are no longer used for any devices in the document
		/// </summary>
		internal void PruneUnusedProfiles()
		{
			foreach (var key in profiles) {
				key.Value.cws = 0;
			}
			foreach (ModuleEntry2 subinfos_vendor in this) {
				if (profiles.ContainsKey(subinfos_vendor.Id()))
					profiles[subinfos_vendor.Id()].cws++;
			}
			foreach (var kvp in profiles.Where(entry => entry.Value.cws == 0).ToList()) {
				profiles.Remove(kvp.Key);
			}
		}

		/// <summary>
		/// Adds a new device to the list
		/// </summary>
		/// <param name="vendorId">The EtherCAT vendor id</param>
		/// <param name="productId">The product id</param>
		/// <param name="name">The name of the device</param>
		/// <returns>True on success otherwise false</returns>
		public bool AddModule(uint vendorId, uint productId, string name = null)
		{
			SlaveDevice revision = Project().daz().aE().C(vendorId);
			ModuleType dtDescriptionType = Project().daz().aG().FirstOrDefault(p => p.B() == productId);

			if ((revision != null) && (dtDescriptionType != null)) {
				ModuleEntry2 subinfos_vendor = 
					new ModuleEntry2(vendorId, revision, dtDescriptionType, name);
				Project().b().H().Add(subinfos_vendor);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Deletes a vendor from the list
		/// </summary>
		/// <param name="id">The id of the entry which should be deleted</param>
		public void RemoveModule(uint id)
        {
			if (profiles.ContainsKey(id))
            {
                profiles.Remove(id);

                // remove all in view used module and pdos of this vendor -> necessary for search method 
                // which checks view vendors in dictionary or not
                RemoveObjects(id);
            }
		}

		/// <summary>
		/// Calculates the first and last module of each device, needed to calculate if a module should be renamed
		/// </summary>
		public List<MappingSlot> BuildMappingSlots()
		{
			List<MappingSlot> list = new List<MappingSlot>();

			uint num = 1;
			SlaveDevice[] array = Project().daz().aE().ToArray();
			for (uint num2 = 0; num2 < array.Length; num2++)
			{
				for (uint num3 = 0; num3 < array[num2].d(); num3++)
				{
					uint num4 = num++;
					uint index_S = num4 - 1;
					uint index_M = array[num2].c();

					MappingSlot slaveSlot = new MappingSlot();
					slaveSlot.Index(num4);
					slaveSlot.Direction(MappingSlot.PortDirection.Input);
					slaveSlot.Offset(index_S * array[num2].F());
					slaveSlot.Size(index_S * array[num2].E());
                    list.Add(slaveSlot);

					MappingSlot masterSlot = new MappingSlot();
					masterSlot.Index(num4);
					masterSlot.Direction(MappingSlot.PortDirection.Output);
					masterSlot.Offset(index_M * array[num2].f());
					masterSlot.Size(index_M * array[num2].e());
					list.Add(masterSlot);
				}
			}

			return list;
		}

		/// <summary>
		/// Reorders the CoE objects of a slave and the modules after the vendor has changed
		/// </summary>
		/// <param name="module">The vendor which should be used for the slave after the rename process</param>
		public void RemapModule(ModuleEntry2 module)
		{
			List<MappingSlot> fir = BuildMappingSlots();
			foreach (System.Collections.Generic.KeyValuePair<uint, uint> kvp in pendingRemaps)
			{
				if (kvp.Value == module.Id())
				{
					RemapDependentCommands(fir, module, kvp.Key, kvp.Value);
					if (Project().b().HasOption(ProcessOptions.Pdos)) {
						RemapPdos(fir, module.Profile().A(), kvp.Key, kvp.Value);
						RemapPdos(fir, module.Profile().a(), kvp.Key, kvp.Value);
					}
					Project().b().HasOption(ProcessOptions.InitCommands);
					if (Project().b().HasOption(ProcessOptions.ObjectDictionary)) {
						RemapObjects(fir, module, kvp.Key, kvp.Value);
					}

					pendingRemaps.Remove(kvp.Key);
					break;
				}
			}
		}

		#region --- modules ---

		/// <summary>
		/// Rename modules in a list
		/// </summary>
        private void RemapPdos(List<MappingSlot> slots, List<Pdo2> pdos, uint sourceId, uint targetId)
		{
			foreach (Pdo2 subinfos_module_ in pdos)
			{
				var from_ = slots.FirstOrDefault(slot => slot.Index() == sourceId && slot.Direction() == (subinfos_module_.h() ? MappingSlot.PortDirection.Input : MappingSlot.PortDirection.Output));
				var from = slots.FirstOrDefault(slot => slot.Index() == targetId && slot.Direction() == (subinfos_module_.h() ? MappingSlot.PortDirection.Input : MappingSlot.PortDirection.Output));
				if ((from_ != null) && (from != null))
				{
					var modulerules_rm = (EcPdoBase)subinfos_module_;
					modulerules_rm.A(modulerules_rm.H() - from_.Size());
					var modulerules_rm2 = (EcPdoBase)subinfos_module_;
					modulerules_rm2.A(modulerules_rm2.H() + from.Size());

					foreach (TypeDescriptor t_MBXsubindex in ((EcPdoBase)subinfos_module_).A())
                    {
						t_MBXsubindex.BitOffset = t_MBXsubindex.Width - from_.Offset();
						t_MBXsubindex.BitOffset = t_MBXsubindex.Width + from.Offset();
					}

					foreach (ItemFlags dc_dummy_al in subinfos_module_.J())
                    {
						dc_dummy_al.A(dc_dummy_al.A() - from_.Size());
						dc_dummy_al.A(dc_dummy_al.A() + from.Size());
					}
				}
			}
		}

		/// <summary>
		/// Rename modules in a list
		/// </summary>
		private void RemapObjects(List<MappingSlot> slots, ModuleEntry2 module, uint sourceId, uint targetId)
        {
            if (module.Profile().b() == null || module.Profile().b().ObjectDictionary == null)
                return;
            var objects = module.Profile().b().ObjectDictionary.Objects;
            var current = objects;
            var moved = new List<EcEsiInfoOdObject>();

            foreach (var dictionary_entry in current.ToList())
            {
                var from_ = slots.FirstOrDefault(slot => slot.Index() == sourceId && slot.Direction() == (dictionary_entry.Value.DependOnSlot ? MappingSlot.PortDirection.Input : MappingSlot.PortDirection.Output));
                var from = slots.FirstOrDefault(slot => slot.Index() == targetId && slot.Direction() == (dictionary_entry.Value.DependOnSlot ? MappingSlot.PortDirection.Input : MappingSlot.PortDirection.Output));
                if ((from_ != null) && (from != null))
                {
                    //ODEntry
                    dictionary_entry.Value.Index -= from_.Offset();
                    dictionary_entry.Value.Index += from.Offset();
                    current.Remove(dictionary_entry.Key);
                    moved.Add(dictionary_entry.Value);
                }
            }
            // Added back once all are out, so a new index may be the old key of another moved object
            foreach (var odObject in moved)
                current.Add(odObject.Index, odObject);
        }

		/// <summary>
		/// Rename modules in a list
		/// </summary>
		private void RemapDependentCommands(List<MappingSlot> slots, ModuleEntry2 module, uint sourceId, uint targetId)
        {
            var eEcEsiInfoProfile = module.Profile().b();
            if (eEcEsiInfoProfile == null || eEcEsiInfoProfile.ObjectDictionary == null)
                return;
            var objects = eEcEsiInfoProfile.ObjectDictionary.Objects;

			foreach (var dictionary_entry in objects.ToList())
			{
				var from_ = slots.FirstOrDefault(slot => slot.Index() == sourceId && slot.Direction() == (dictionary_entry.Value.DependOnSlot ? MappingSlot.PortDirection.Input : MappingSlot.PortDirection.Output));
				var from = slots.FirstOrDefault(slot => slot.Index() == targetId && slot.Direction() == (dictionary_entry.Value.DependOnSlot ? MappingSlot.PortDirection.Input : MappingSlot.PortDirection.Output));
				if ((from_ != null) && (from != null))
				{
					foreach (var subinfos_pdo in Project().daz().aD().c().A().
                        Where(cmd => !cmd.IsFixed && cmd.Index == dictionary_entry.Value.Index &&
											  !updatedCommands.Contains((CoeCommandFlags)cmd)))
					{
						subinfos_pdo.Index = subinfos_pdo.Index - from_.Offset();
						subinfos_pdo.Index = subinfos_pdo.Index + from.Offset();
						updatedCommands.Add((CoeCommandFlags)subinfos_pdo);
					}
				}
			}
		}

       /// <summary>
        /// Empties the pdo and rename memory
        /// </summary>
        public void ClearPendingRemaps()
		{
			updatedCommands.Clear();
			pendingRemaps.Clear();
		}

		/// <summary>
		/// Deletes objects from the dictionary of a vendor
		/// </summary>
		private void RemoveObjects(uint id)
        {
			if (Project().daz().aD() == null || Project().daz().aD().c() == null ||
                (Project().daz().aD().c().f() == null) )
			    return;
			var module = this.ToList().FirstOrDefault(subinfos_profile_ => subinfos_profile_.Id() == id);

			if (module == null)
			{
				return;
			}

			var eEcEsiInfoProfile2 = module.Profile().b();
			if (eEcEsiInfoProfile2 == null || eEcEsiInfoProfile2.ObjectDictionary == null)
			{
				return;
			}

			List<ModuleCollection.MappingSlot> fmf = this.BuildMappingSlots();

            foreach (var current in eEcEsiInfoProfile2.ObjectDictionary.Objects.ToList())
			{
				var from_ = fmf.FirstOrDefault(slot => slot.Index() == id && slot.Direction() == (current.Value.DependOnSlot ? MappingSlot.PortDirection.Input : MappingSlot.PortDirection.Output));
				if (from_ != null)
				{
					var entriesForDeletion = new List<CoeInitCommand>();
					foreach (var pd in Project().daz().aD().c().A().
                        Where(cmd => !cmd.IsFixed && cmd.Index == current.Value.Index))
					{
						entriesForDeletion.Add(pd);
					}

					foreach (var current3 in entriesForDeletion)
					{
						Project().daz().aD().c().f().Remove(current3);
					}
                }
			}
		}

		/// <summary>
		/// Reorders the CoE objects of a slave and the modules after the vendor has changed
		/// </summary>
		/// <param name="originId">The vendor id of the old vendor</param>
		/// <param name="newId">The vendor which will be used after the rename process</param>
		public void MoveModule(uint originId, uint newId)
		{
			if (profiles.ContainsKey(originId))
			{
				U value = profiles[originId];
				pendingRemaps.Add(originId, newId);
				profiles.Remove(originId);
				profiles.Add(newId, value);
			}
        }
        /// <summary>
        /// Calculates where the first modules are.
        /// </summary>
        public class MappingSlot
        {
            private uint index;
            private PortDirection direction;
            private uint offset;
            private uint size;
            public uint Index() {
                return index;
            }
            public void Index(uint value) {
                index = value;
            }
            public PortDirection Direction() {
                return direction;
            }
            public void Direction(PortDirection value) {
                direction = value;
            }
            public uint Offset() {
                return offset;
            }
            public void Offset(uint value) {
                offset = value;
            }
            public uint Size() {
                return size;
            }
            public void Size(uint value) {
                size = value;
            }

            /// <summary>
            /// Describes slaves associated to modules
            /// </summary>
            public enum PortDirection
            {
                /// <summary>
                /// Index for the slave
                /// </summary>
                Input,

                /// <summary>
                /// Index for the master
                /// </summary>
                Output
            }
        }

		#endregion
        #endregion
    }
}

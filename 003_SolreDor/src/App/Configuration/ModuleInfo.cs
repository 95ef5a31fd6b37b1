/*
 * Describes one plug-in module type placed in a module slot: its identity, PDO group, PDO lists,
 * CoE init commands, profile, DC op mode name and an image. The constructor records only the
 * owning slot and an empty CoE command list. LoadFromModuleType then copies everything from a
 * described module type, converting PDOs through EcPdoBase.CreatePdos and CoE commands through
 * CoeConverter.CreateCoeInitCommand. Until that call, the PDO lists, Name and Profile stay null.
 */
namespace App.Configuration
{
    using App.Options;
    using SyvoLioInitDefinitions;
    using SolreDor;
    using SolreDor.Xml.Esi;
    using global::Configuration;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class ModuleInfo
    {
        /// <summary>
        /// Only the constructor sets this; the private setter keeps other code from moving the
        /// module to another slot.
        /// </summary>
        private ModuleSlot owner;
        private string moduleIdent;
        private uint moduleType;
        private string moduleClass;
        private uint pdoGroup;
        /// <summary>
        /// This is a nullable flag, so a null from the description stays distinct from false.
        /// </summary>
        private bool? sraSupported;
        private string name;
        private List<Pdo2> rxPdos;
        private List<Pdo2> txPdos;
        private List<Pdo2> safetyPdos;
        private List<CoeInitCommand> coeInitCommands;
        private EcEsiInfoProfile profile;
        private string dcOpModeName;
        private byte[] imageData;

        public ModuleSlot Owner
        {
            get { return this.owner; }
            private set { this.owner = value; }
        }

        public string ModuleIdent
        {
            get { return this.moduleIdent; }
            set { this.moduleIdent = value; }
        }

        public uint ModuleType
        {
            get { return this.moduleType; }
            set { this.moduleType = value; }
        }

        public string ModuleClass
        {
            get { return this.moduleClass; }
            set { this.moduleClass = value; }
        }

        public uint PdoGroup
        {
            get { return this.pdoGroup; }
            set { this.pdoGroup = value; }
        }

        public bool? SraSupported
        {
            get { return this.sraSupported; }
            set { this.sraSupported = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public List<Pdo2> RxPdos
        {
            get { return this.rxPdos; }
            set { this.rxPdos = value; }
        }

        public List<Pdo2> TxPdos
        {
            get { return this.txPdos; }
            set { this.txPdos = value; }
        }

        public List<Pdo2> SafetyPdos
        {
            get { return this.safetyPdos; }
            set { this.safetyPdos = value; }
        }

        public List<CoeInitCommand> CoeInitCommands
        {
            get { return this.coeInitCommands; }
            set { this.coeInitCommands = value; }
        }

        public EcEsiInfoProfile Profile
        {
            get { return this.profile; }
            protected set { this.profile = value; }
        }

        public string DcOpModeName
        {
            get { return this.dcOpModeName; }
            set { this.dcOpModeName = value; }
        }

        public byte[] ImageData
        {
            get { return this.imageData; }
            set { this.imageData = value; }
        }

        public ModuleInfo(ModuleSlot owner)
        {
            this.Owner = owner;
            this.CoeInitCommands = new List<CoeInitCommand>();
        }

        /// <summary>The output PDOs (RxPdos) of the module.</summary>
        public List<Pdo2> GetRxPdos() { return this.RxPdos; }

        /// <summary>The input PDOs (TxPdos) of the module.</summary>
        public List<Pdo2> GetTxPdos() { return this.TxPdos; }

        /// <summary>The CoE init commands of the module.</summary>
        public List<CoeInitCommand> GetInitCmds() { return this.CoeInitCommands; }

        public override string ToString()
        {
            // Returns Name, which is null until LoadFromModuleType has run.
            return this.Name;
        }

        /// <summary>
        /// Always returns true. It overwrites every field, including the CoE command list the
        /// constructor created.
        /// </summary>
        public bool LoadFromModuleType(EcSerializationInfo info, EcEsiInfoModuleType moduleType)
        {
            this.ModuleType = moduleType.ModuleIdent;
            this.ModuleIdent = moduleType.Type;
            this.ModuleClass = moduleType.ModuleClass;
            this.PdoGroup = moduleType.ModulePdoGroup;
            this.SraSupported = moduleType.SraParameterSupported;
            // The name is resolved through EcEsiText using the serialization info.
            this.Name = EcEsiText.Get(info, moduleType.Name);
            this.RxPdos = EcPdoBase.CreatePdos(info, moduleType.RxPdo);
            this.TxPdos = EcPdoBase.CreatePdos(info, moduleType.TxPdo);
            this.SafetyPdos = EcPdoBase.CreatePdos(info, moduleType.SafetyParaMapping);
            // ToList runs the lazy Select at once, so each CoE command is converted once and the
            // stored list can be changed.
            this.CoeInitCommands = Enumerable.ToList(Enumerable.Select(moduleType.CoEInitCommands, CoeConverter.CreateCoeInitCommand));
            this.Profile = moduleType.Profile;
            this.DcOpModeName = moduleType.DcOpModeName;
            // The image comes from the module type's 16x14 image property.
            this.ImageData = moduleType.ImageData16X14;
            return true;
        }
    }
}

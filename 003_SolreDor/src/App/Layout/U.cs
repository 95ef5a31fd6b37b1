/*
 * The layout data of one module of a modular slave, shared by all slots that hold the same
 * module: the copied input and output PDOs, CoE init commands and object dictionary of the module
 * type (the SyncState lists), the snapshot taken of them once the name variables were replaced,
 * and a use count. ModuleCollection.EnsureModule fills it; the short names are the ones the
 * module list uses, the long names the ones the layout builder and the MDP code use.
 */
using System.Collections.Generic;
using Configuration;
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;

namespace App.Layout
{
    internal class U : SyncState
    {
        public U()
        {
            this.PrimaryItems = new List<Pdo2>();
            this.SecondaryItems = new List<Pdo2>();
            this.Entries = new List<CoeInitCommand>();
        }

        /// <summary>The input PDOs (TxPdo) of the module.</summary>
        public List<Pdo2> InputPdos
        {
            get { return this.PrimaryItems; }
        }

        /// <summary>The output PDOs (RxPdo) of the module.</summary>
        public List<Pdo2> OutputPdos
        {
            get { return this.SecondaryItems; }
        }

        /// <summary>The output PDOs (RxPdo), the same as OutputPdos.</summary>
        public List<Pdo2> RxPdoList
        {
            get { return this.SecondaryItems; }
        }

        /// <summary>The input PDOs (TxPdo), the same as InputPdos.</summary>
        public List<Pdo2> TxPdoList
        {
            get { return this.PrimaryItems; }
        }

        /// <summary>The CoE init commands of the module.</summary>
        public List<CoeInitCommand> InitCommands
        {
            get { return this.Entries; }
        }

        /// <summary>The CoE init commands, the same as InitCommands.</summary>
        public List<CoeInitCommand> InitCmds
        {
            get { return this.Entries; }
        }

        /// <summary>The CoE init commands, the same as InitCommands.</summary>
        public List<CoeInitCommand> CoeInitCmd
        {
            get { return this.Entries; }
        }

        /// <summary>The object dictionary profile of the module, null when it has none.</summary>
        public EcEsiInfoProfile EsiProfile
        {
            get { return this.Profile; }
        }

        /// <summary>The profile, the same as EsiProfile.</summary>
        public EcEsiInfoProfile OdProfile
        {
            get { return this.Profile; }
        }

        /// <summary>The profile, the same as EsiProfile.</summary>
        public EcEsiInfoProfile EsiInfo
        {
            get { return this.Profile; }
        }

        /// <summary>
        /// The module data as it was before the slot shifts, so objects can still be matched
        /// against the unshifted PDO indexes.
        /// </summary>
        public SyncSnapshot Template
        {
            get { return this.Snapshot; }
        }

        /// <summary>The output PDOs.</summary>
        public List<Pdo2> A()
        {
            return this.SecondaryItems;
        }

        public void A(List<Pdo2> outputPdos)
        {
            this.SecondaryItems = outputPdos;
        }

        public void A(List<CoeInitCommand> initCommands)
        {
            this.Entries = initCommands;
        }

        public void A(EcEsiInfoProfile profile)
        {
            this.Profile = profile;
        }

        public void A(SyncSnapshot template)
        {
            this.Snapshot = template;
        }

        /// <summary>The input PDOs.</summary>
        public List<Pdo2> a()
        {
            return this.PrimaryItems;
        }

        public void a(List<Pdo2> inputPdos)
        {
            this.PrimaryItems = inputPdos;
        }

        /// <summary>The CoE init commands.</summary>
        public List<CoeInitCommand> B()
        {
            return this.Entries;
        }

        /// <summary>The object dictionary profile.</summary>
        public EcEsiInfoProfile b()
        {
            return this.Profile;
        }

        /// <summary>The number of module entries that use this data; unused data is dropped.</summary>
        public uint cws
        {
            get { return this.Version; }
            set { this.Version = value; }
        }
    }
}

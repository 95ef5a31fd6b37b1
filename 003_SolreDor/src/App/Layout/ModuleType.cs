/*
 * One module a modular slave can hold, as read from a module list of its description: the
 * ModuleInfo data seen under the names the module layout uses. Its PDOs, CoE init commands and
 * profile are the templates ModuleCollection copies for every slot that holds the module.
 */
using System.Collections.Generic;
using App.Configuration;
using Configuration;
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;

namespace App.Layout
{
    internal class ModuleType : ModuleInfo
    {
        public ModuleType(ModuleSlot owner) : base(owner)
        {
        }

        /// <summary>The module identifier (ModuleIdent of the description).</summary>
        public uint Ident
        {
            get { return ((ModuleInfo)this).ModuleType; }
        }

        /// <summary>The type name of the module (Type of the description).</summary>
        public string TypeName
        {
            get { return this.ModuleIdent; }
        }

        /// <summary>
        /// The module PDO group the PDOs of the module belong to; it selects the alignment and
        /// padding PDOs of the slots description.
        /// </summary>
        public uint FmmuIndex
        {
            get { return this.PdoGroup; }
        }

        /// <summary>The name of the module.</summary>
        public string a()
        {
            return this.Name;
        }

        /// <summary>The module identifier.</summary>
        public uint B()
        {
            return this.Ident;
        }

        /// <summary>The type name of the module.</summary>
        public string D()
        {
            return this.TypeName;
        }

        /// <summary>The output PDOs (RxPdo) of the module.</summary>
        public List<Pdo2> d()
        {
            return this.RxPdos;
        }

        /// <summary>The input PDOs (TxPdo) of the module.</summary>
        public List<Pdo2> E()
        {
            return this.TxPdos;
        }

        /// <summary>The CoE init commands of the module.</summary>
        public List<CoeInitCommand> F()
        {
            return this.CoeInitCommands;
        }

        /// <summary>The object dictionary profile of the module, null when it has none.</summary>
        public EcEsiInfoProfile f()
        {
            return this.Profile;
        }
    }
}

/*
 * The names under which the builder configuration export (EniConfigBuilder) reads a slave: the
 * slave settings (GetEniSlaveData) with their mailbox, and the slave's configuration collection
 * with its name, address, previous port, modules, PDOs, alias variables and copy links. Each one
 * reads the member of the configuration model that holds the value.
 */
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using Configuration;
using SyvoLioInitDefinitions;

namespace EniExport
{
    internal static class SlaveDataAccess
    {
        #region Slave settings

        public static MailboxConfigurator GetMailbox(this App.Options.SlaveInfo slave)
        {
            return slave.GetDistributedClock();
        }

        public static List<Slaves.CyclicTaskInfo> GetSyncManagers(this App.Options.SlaveInfo slave)
        {
            return slave.SyncManagers;
        }

        public static DcConfiguration GetDcInfo(this App.Options.SlaveInfo slave)
        {
            return slave.GetDcConfiguration();
        }

        public static bool IsDcSlave(this App.Options.SlaveInfo slave)
        {
            return slave.HasDistributedClock();
        }

        public static bool IsModularDevice(this App.Options.SlaveInfo slave)
        {
            return slave.HasMdpConfigData;
        }

        /// <summary>
        /// The slots of the modular device profile, null when the slave has none.
        /// </summary>
        public static SyncManagerCollection GetModularDeviceProfile(this App.Options.SlaveInfo slave)
        {
            return slave.MdpSlots;
        }

        /// <summary>
        /// The module types the slots can take, null when the slave has none.
        /// </summary>
        public static ModuleListing GetModuleCatalog(this App.Options.SlaveInfo slave)
        {
            return slave.MdpModules;
        }

        #endregion

        #region Mailbox

        public static CmdFilterHelper GetCoe(this MailboxConfigurator mailbox)
        {
            return mailbox.Coe;
        }

        public static EntryCollection GetSoe(this MailboxConfigurator mailbox)
        {
            return mailbox.Soe;
        }

        /// <summary>
        /// The EoE settings; the mailbox creates them as EoeSettings2, null without EoE.
        /// </summary>
        public static EoeSettings2 GetEoe(this MailboxConfigurator mailbox)
        {
            return mailbox.Eoe as EoeSettings2;
        }

        /// <summary>
        /// The CoE init commands from the description and the ones the user added.
        /// </summary>
        public static List<CoeInitCommand> GetInitCmds(this CmdFilterHelper coe)
        {
            return coe.InitCommands();
        }

        /// <summary>
        /// The CoE init commands built from the PDO configuration.
        /// </summary>
        public static List<CoeInitCommand> GetBinInitCmds(this CmdFilterHelper coe)
        {
            return coe.Commands;
        }

        public static List<Options2> GetInitCmds(this EntryCollection soe)
        {
            return soe.InitCommands;
        }

        public static List<Options2> GetBinInitCmds(this EntryCollection soe)
        {
            return soe.Commands;
        }

        #endregion

        #region Configuration collection

        /// <summary>
        /// The configured name, or the name of the slave description when none is set.
        /// </summary>
        public static string GetNameOrInfo(this InitCmdCollection config)
        {
            string name = config.DisplayName();
            if (string.IsNullOrEmpty(name))
            {
                return config.SlaveConfiguration().GetEniSlaveData().GetName();
            }
            return name;
        }

        public static uint GetAssignedPhysicalAddress(this InitCmdCollection config)
        {
            return config.Address;
        }

        public static bool HasPreviousPort(this InitCmdCollection config)
        {
            return config.Metadata() != null;
        }

        public static PreviousPortInfo GetPreviousPortInfo(this InitCmdCollection config)
        {
            return config.Metadata();
        }

        public static ModuleCollection GetModules(this InitCmdCollection config)
        {
            return config.Loader();
        }

        public static List<AliasVariableSource> GetAliasVariables(this InitCmdCollection config)
        {
            return config.Records();
        }

        public static List<CopyLinkEntry> GetCopyLinks(this InitCmdCollection config)
        {
            return config.CopyLinks;
        }

        /// <summary>
        /// The input PDOs (TxPdo) among the PDOs the configuration offers; empty when they can
        /// not be evaluated.
        /// </summary>
        public static List<Pdo2> GetTxPdos(this InitCmdCollection config)
        {
            return SelectPdos(config, SortOrder.Ascending);
        }

        /// <summary>
        /// The output PDOs (RxPdo) among the PDOs the configuration offers.
        /// </summary>
        public static List<Pdo2> GetRxPdos(this InitCmdCollection config)
        {
            return SelectPdos(config, SortOrder.Descending);
        }

        private static List<Pdo2> SelectPdos(InitCmdCollection config, SortOrder direction)
        {
            List<Pdo2> pdos = config.AvailableEntries();
            if (pdos == null)
            {
                return new List<Pdo2>();
            }
            return pdos.Where(pdo => pdo.Direction == direction).ToList();
        }

        #endregion
    }
}

/*
 * Short accessors of the serialized PDO model as the PDO editor (SyvoLioSlavePdo) calls them. A
 * PDO entry keeps its ESI values in the TypeDescriptor properties: Width is the object index,
 * MaxSize the subindex, Offset the bit length, Format the data type, Unit the comment, Context the
 * swap mode, Category the root variable name, IsReserved the watch list flag, IsDefault the
 * export flag, Remarks the user tag, ShortName the custom process variable name, Signed the fixed
 * flag and ReadWriteAccessEnabled/BitDataTypeMapping the slot dependencies.
 */
using System.Collections.Generic;
using App.Configuration;
using App.Layout;
using App.Options;
using Configuration;
using Slaves;
using SlaveInfo = App.Options.SlaveInfo;

namespace SolreDor
{
    internal static class PdoEntryAccess
    {
        /// <summary>Fixed flag of the entry.</summary>
        public static bool? B(this PdoEntry2 entry)
        {
            return entry.Signed;
        }

        /// <summary>Name of the entry.</summary>
        public static string b(this PdoEntry2 entry)
        {
            return entry.Name;
        }

        public static void a(this PdoEntry2 entry, string name)
        {
            entry.Name = name;
        }

        /// <summary>Custom process variable name of the entry.</summary>
        public static string C(this PdoEntry2 entry)
        {
            return entry.ShortName;
        }

        public static void B(this PdoEntry2 entry, string customProcessVariableName)
        {
            entry.ShortName = customProcessVariableName;
        }

        /// <summary>The entry index depends on the slot of a modular device.</summary>
        public static bool c(this PdoEntry2 entry)
        {
            return entry.ReadWriteAccessEnabled;
        }

        /// <summary>The entry index depends on the slot group of a modular device.</summary>
        public static bool D(this PdoEntry2 entry)
        {
            return entry.BitDataTypeMapping;
        }

        /// <summary>Object index of the entry.</summary>
        public static void BitOffset(this TypeDescriptor entry, uint index)
        {
            entry.Width = index;
        }

        /// <summary>Subindex of the entry, null when the entry has none.</summary>
        public static void A(this PdoEntry2 entry, uint? subIndex)
        {
            entry.MaxSize = subIndex;
        }

        /// <summary>Bit length of the entry.</summary>
        public static void a(this PdoEntry2 entry, uint bitLen)
        {
            entry.Offset = bitLen;
        }

        /// <summary>Data type name of the entry.</summary>
        public static void C(this PdoEntry2 entry, string dataType)
        {
            entry.Format = dataType;
        }

        /// <summary>Swap mode of the entry data.</summary>
        public static FilterKind Clone(this TypeDescriptor entry)
        {
            return entry.Context;
        }

        public static void A(this TypeDescriptor entry, FilterKind swapData)
        {
            entry.Context = swapData;
        }

        /// <summary>Comment of the entry.</summary>
        public static void b(this PdoEntry2 entry, string comment)
        {
            entry.Unit = comment;
        }

        /// <summary>The entry is exported as process variable.</summary>
        public static void a(this PdoEntry2 entry, bool? enabledForExport)
        {
            entry.IsDefault = enabledForExport;
        }

        /// <summary>Name of the root variable the entry belongs to.</summary>
        public static void c(this PdoEntry2 entry, string rootVarName)
        {
            entry.Category = rootVarName;
        }

        /// <summary>The entry is shown in the watch list.</summary>
        public static void B(this PdoEntry2 entry, bool isInWatchlist)
        {
            entry.IsReserved = isInWatchlist;
        }

        /// <summary>Free text the user attached to the entry.</summary>
        public static void D(this PdoEntry2 entry, string userTag)
        {
            entry.Remarks = userTag;
        }
    }

    internal static class PdoAccess
    {
        /// <summary>Index of a PDO that cannot be assigned together with the owning PDO.</summary>
        public static uint A(this ItemFlags exclude)
        {
            return exclude.BitSize;
        }

        public static void A(this ItemFlags exclude, uint pdoIndex)
        {
            exclude.BitSize = pdoIndex;
        }

        /// <summary>Sync unit of the PDO, null for the default one.</summary>
        public static void a(this Pdo2 pdo, uint? syncUnit)
        {
            pdo.SyncUnitIndex = syncUnit;
        }

        /// <summary>Free text the user attached to the PDO.</summary>
        public static void a(this Pdo2 pdo, string userTag)
        {
            pdo.k(userTag);
        }

        /// <summary>Puts the PDO into the list of PDOs the sync manager carries.</summary>
        public static void a(this Pdo2 pdo, CyclicTaskInfo syncManager)
        {
            List<EcPdoBase> pdos = syncManager.Pdos;
            if (pdos != null && !pdos.Contains(pdo))
            {
                pdos.Add(pdo);
            }
        }

        /// <summary>Recomputes the bit offsets of the entries after a change.</summary>
        public static void L(this Pdo2 pdo)
        {
            pdo.RecalculateLength();
        }

        /// <summary>
        /// Sync manager number <paramref name="index"/> of the slave, null when the slave has
        /// fewer sync managers.
        /// </summary>
        public static CyclicTaskInfo d(this SlaveInfo slave, uint index)
        {
            List<CyclicTaskInfo> syncManagers = slave.aB();
            if (syncManagers == null || index >= syncManagers.Count)
            {
                return null;
            }
            return syncManagers[(int)index];
        }
    }

    internal static class ProcessDataAccess
    {
        /// <summary>Output (RxPDO) list of the slave's process data.</summary>
        public static List<Pdo2> h(this InitCmdCollection config)
        {
            return config.SlaveConfiguration().daz().GetOutputPdos();
        }

        /// <summary>Input (TxPDO) list of the slave's process data.</summary>
        public static List<Pdo2> I(this InitCmdCollection config)
        {
            return config.SlaveConfiguration().daz().GetInputPdos();
        }

        /// <summary>The device profile of the slave (first profile of its description).</summary>
        public static ProfileInfo k(this InitCmdCollection config)
        {
            return config.SlaveConfiguration().daz().z();
        }

        /// <summary>Group settings of the slave (ViewModel).</summary>
        public static DcConfig BaseGroup(this InitCmdCollection config)
        {
            return config.ViewModel();
        }

        /// <summary>The PDOs come from the modules (slots) of the slave.</summary>
        public static bool N(this InitCmdCollection config)
        {
            return config.SlaveConfiguration().daz().UsesModuleSettings();
        }
    }

    /// <summary>
    /// Accessors of a SoE init command as the SoE editor calls them: Index is the channel (drive
    /// number), Address the IDN, IsFixed the manual-value flag.
    /// </summary>
    internal static class SoeInitCmdAccess
    {
        public static byte[] GetData(this IInitCmdData cmd)
        {
            return cmd.Data;
        }

        public static string GetComment(this IInitCmdData cmd)
        {
            return cmd.Comment;
        }

        public static uint GetIdn(this IInitCmdData cmd)
        {
            return cmd.Address;
        }

        public static void SetIdn(this IInitCmdData cmd, uint idn)
        {
            cmd.Address = idn;
        }

        public static uint GetChannel(this IInitCmdData cmd)
        {
            return cmd.Index;
        }

        public static void SetChannel(this IInitCmdData cmd, uint channel)
        {
            cmd.Index = channel;
        }

        public static bool GetManualValue(this IInitCmdData cmd)
        {
            return cmd.IsFixed;
        }

        public static void SetManualValue(this IInitCmdData cmd, bool manualValue)
        {
            cmd.IsFixed = manualValue;
        }
    }
}

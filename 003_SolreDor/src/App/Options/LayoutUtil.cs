using System.Collections.Generic;
using Configuration;
using SolreDor;
using SolreDor.Xml.Esi;

namespace App.Options
{
    /// <summary>
    /// One FMMU of a slave's description: its use (outputs, inputs, mailbox state) and the sync
    /// manager and sync unit it is tied to. SlaveInfo keeps the list in description order; the
    /// position in that list is the FMMU number.
    /// </summary>
    internal class LayoutUtil
    {
        /// <summary>Use of the FMMU.</summary>
        public AttributeKind Type { get; set; }

        public AttributeKind Kind
        {
            get { return Type; }
        }

        /// <summary>The sync manager the FMMU maps, null when the description leaves it open.</summary>
        public uint? SyncManager { get; set; }

        /// <summary>The sync unit the FMMU maps, null for the default one.</summary>
        public uint? SyncUnitIndex { get; set; }

        public AttributeKind A()
        {
            return Type;
        }

        public uint? a()
        {
            return SyncManager;
        }

        public uint? B()
        {
            return SyncUnitIndex;
        }

        /// <summary>The FMMUs of the slave in the info, in description order; empty without any.</summary>
        public static List<LayoutUtil> A(EcSerializationInfo info)
        {
            List<LayoutUtil> list = new List<LayoutUtil>();
            if (info == null || info.SlaveConfiguration == null || info.SlaveConfiguration.B() == null
                || info.SlaveConfiguration.B().Fmmus == null)
            {
                return list;
            }

            foreach (EcEsiInfoFmmu esiFmmu in info.SlaveConfiguration.B().Fmmus)
            {
                LayoutUtil fmmu = new LayoutUtil();
                fmmu.Type = (AttributeKind)esiFmmu.Type;
                fmmu.SyncManager = esiFmmu.Sm;
                fmmu.SyncUnitIndex = esiFmmu.Su;
                list.Add(fmmu);
            }

            return list;
        }

        /// <summary>Position of the first FMMU of the given use, -1 for none or a null list.</summary>
        public static int FindIndex(List<LayoutUtil> fmmus, AttributeKind kind)
        {
            if (fmmus == null)
            {
                return -1;
            }

            return fmmus.FindIndex(fmmu => fmmu != null && fmmu.Type == kind);
        }
    }
}

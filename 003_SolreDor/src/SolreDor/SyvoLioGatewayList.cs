/*
 * Keeps a list of gateway objects and finds them either by runtime type or by an EGatewayType
 * code. A lookup by code first maps the code to a class through GatewayTypeToType, then searches
 * the list for an object of exactly that class. IsSupported only reports whether such a lookup
 * finds something. GatewayTypeFromType maps the same ten classes back to their codes, giving
 * EUnknown for any other type. The list starts empty, and callers fill it through the Gateways
 * list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolreDor
{
    public class SyvoLioGatewayList
    {
        public class GatewayConfigDevice
        {
            public string Name { get; set; }
            public string Data { get; set; }
        }
        public List<SyvoLioGateway> Gateways { get; private set; }
        /// <summary>
        /// The internal constructor means only code in this assembly can create the list.
        /// </summary>
        internal SyvoLioGatewayList()
        {
            Gateways = new List<SyvoLioGateway>();
        }
        public SyvoLioGateway GetByType(Type type)
        {
            // Matches with == on GetType(), so an object of a derived class does not match its
            // base type. Returns the first match, or null when nothing matches or the list is
            // empty.
            return Gateways.FirstOrDefault( c => c.GetType() == type);
        }
        public SyvoLioGateway GetByType(SyvoLioGateway.EGatewayType slave)
        {
            // An unmapped code such as EUnknown yields null here, so the method returns null
            // without searching.
            Type type = GatewayTypeToType(slave);
            if (type != null)
                return GetByType(type);
            return null;
        }
        /// <summary>
        /// True only if a gateway whose exact class maps to this code is already in Gateways.
        /// </summary>
        public bool IsSupported(SyvoLioGateway.EGatewayType slave)
        {
            return GetByType(slave) != null;
        }

        /// <summary>
        /// Ten codes map one-to-one to ten classes; any other value returns null.
        /// </summary>
        public static Type GatewayTypeToType(SyvoLioGateway.EGatewayType type)
        {
            if (type == SyvoLioGateway.EGatewayType.EBk1120)
                return typeof(SyvoLioGatewayBk1120);
            if (type == SyvoLioGateway.EGatewayType.EEl6224)
                return typeof(SyvoLioGatewayEl6224);
            if (type == SyvoLioGateway.EGatewayType.EEl66310010)
                return typeof(SyvoLioGatewayEl66310010);
            if (type == SyvoLioGateway.EGatewayType.EEl6731)
                return typeof(SyvoLioGatewayEl6731);
            if (type == SyvoLioGateway.EGatewayType.EEl67310010)
                return typeof(SyvoLioGatewayEl67310010);
            if (type == SyvoLioGateway.EGatewayType.EEl6751)
                return typeof(SyvoLioGatewayEl6751);
            if (type == SyvoLioGateway.EGatewayType.EEl67510010)
                return typeof(SyvoLioGatewayEl67510010);
            if (type == SyvoLioGateway.EGatewayType.EMdp)
                return typeof(SyvoLioGatewayMdp);
            if (type == SyvoLioGateway.EGatewayType.EEl6752)
                return typeof(SyvoLioGatewayEl6752);
            if (type == SyvoLioGateway.EGatewayType.EEl67520010)
                return typeof(SyvoLioGatewayEl67520010);
            return null;
        }
        /// <summary>
        /// Inverse of GatewayTypeToType: typeof(SyvoLioGatewayEl6752) gives EEl6752, while a
        /// subclass of a listed class or a null type gives EUnknown.
        /// </summary>
        public static SyvoLioGateway.EGatewayType GatewayTypeFromType(Type type)
        {
            if (type == typeof(SyvoLioGatewayBk1120))
                return SyvoLioGateway.EGatewayType.EBk1120;
            if (type == typeof(SyvoLioGatewayEl6224))
                return SyvoLioGateway.EGatewayType.EEl6224;
            if (type == typeof(SyvoLioGatewayEl66310010))
                return SyvoLioGateway.EGatewayType.EEl66310010;
            if (type == typeof(SyvoLioGatewayEl6731))
                return SyvoLioGateway.EGatewayType.EEl6731;
            if (type == typeof(SyvoLioGatewayEl67310010))
                return SyvoLioGateway.EGatewayType.EEl67310010;
            if (type == typeof(SyvoLioGatewayEl6751))
                return SyvoLioGateway.EGatewayType.EEl6751;
            if (type == typeof(SyvoLioGatewayEl67510010))
                return SyvoLioGateway.EGatewayType.EEl67510010;
            if (type == typeof(SyvoLioGatewayMdp))
                return SyvoLioGateway.EGatewayType.EMdp;
            if (type == typeof(SyvoLioGatewayEl6752))
                return SyvoLioGateway.EGatewayType.EEl6752;
            if (type == typeof(SyvoLioGatewayEl67520010))
                return SyvoLioGateway.EGatewayType.EEl67520010;
            return SyvoLioGateway.EGatewayType.EUnknown;
        }
    }
}

using System;
using System.Collections.Generic;
using App.Configuration;
using App.Layout;
using SyvoLioInitDefinitions;

namespace SolreDor
{
    /// <summary>
    /// Short accessors of a CoE init command as the CoE editor calls them. A CoE init command is a
    /// CoeInitCommand: its own IsConfigured is the "fixed" flag, while the hidden base members of
    /// CoeCommandFlags carry the complete-access flag (IsConfigured) and the client command
    /// specifier (StationAddress, 1 = download). ConfigIndex is the object index, ProcessDataSize
    /// the subindex, Payload the data, Label the comment and Length the command id.
    /// </summary>
    internal static class CoeInitCmdAccess
    {
        /// <summary>Fixed (read-only) flag of the command.</summary>
        public static bool A(this CoeInitCommand cmd)
        {
            return cmd.IsConfigured;
        }

        public static void A(this CoeInitCommand cmd, bool isFixed)
        {
            cmd.IsConfigured = isFixed;
        }

        /// <summary>Complete-access flag (base member of the command).</summary>
        public static bool A(this CoeCommandFlags cmd)
        {
            return cmd.IsConfigured;
        }

        public static void A(this CoeCommandFlags cmd, bool completeAccess)
        {
            cmd.IsConfigured = completeAccess;
        }

        /// <summary>Client command specifier (base member of the command).</summary>
        public static uint a(this CoeCommandFlags cmd)
        {
            return cmd.StationAddress;
        }

        public static void A(this CoeCommandFlags cmd, uint ccs)
        {
            cmd.StationAddress = ccs;
        }

        /// <summary>Transitions in which the command is sent.</summary>
        public static List<ResultCode> B(this CoeCommandFlags cmd)
        {
            return cmd.Transitions;
        }

        /// <summary>Object index.</summary>
        public static uint b(this CoeInitCommand cmd)
        {
            return cmd.ConfigIndex;
        }

        public static void a(this CoeInitCommand cmd, uint index)
        {
            cmd.ConfigIndex = index;
        }

        /// <summary>Object subindex.</summary>
        public static uint D(this CoeInitCommand cmd)
        {
            return cmd.ProcessDataSize;
        }

        public static void B(this CoeInitCommand cmd, uint subIndex)
        {
            cmd.ProcessDataSize = subIndex;
        }

        /// <summary>Data written by the command.</summary>
        public static byte[] d(this CoeInitCommand cmd)
        {
            return cmd.Payload;
        }

        public static void A(this CoeInitCommand cmd, byte[] data)
        {
            cmd.Payload = data;
        }

        /// <summary>Comment of the command.</summary>
        public static string E(this CoeInitCommand cmd)
        {
            return cmd.Label;
        }

        public static void A(this CoeInitCommand cmd, string comment)
        {
            cmd.Label = comment;
        }

        /// <summary>Id of the command (0 when the user gave none).</summary>
        public static uint G(this CoeInitCommand cmd)
        {
            return cmd.Length;
        }

        public static void C(this CoeInitCommand cmd, uint id)
        {
            cmd.Length = id;
        }
    }
}

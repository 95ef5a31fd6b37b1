using System;
using System.Collections.Generic;
using App.Configuration;
using App.Layout;
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;

namespace SolreDor
{
    /// <summary>
    /// CoE part of a slave's mailbox: the CoE features the slave announces (SDO info, PDO
    /// assignment, PDO configuration, PDO upload, complete access, diagnosis history) and its list
    /// of CoE init commands. CmdFilterHelper builds the generated start-up commands on top of it.
    /// </summary>
    internal class CoeConverter
    {
        private readonly List<CoeInitCommand> initCommands = new List<CoeInitCommand>();

        public CoeConverter(LayoutItem slave)
        {
            this.Slave = slave;
        }

        /// <summary>Slave configuration the CoE settings belong to.</summary>
        public LayoutItem Slave { get; private set; }

        /// <summary>The slave supports SDO information.</summary>
        public bool SdoInfo { get; set; }

        /// <summary>The PDO assignment (0x1C1x) is written at start-up.</summary>
        public bool AssignPdos { get; set; }

        /// <summary>The PDO mapping (0x16xx/0x1Axx) is written at start-up.</summary>
        public bool MapPdos { get; set; }

        /// <summary>The PDO configuration is read back from the slave.</summary>
        public bool UploadPdos { get; set; }

        /// <summary>Objects are written with SDO complete access.</summary>
        public bool UseCompleteAccess { get; set; }

        /// <summary>The slave has a diagnosis history object (0x10F3).</summary>
        public bool DiagHistory { get; set; }

        /// <summary>The CoE init commands of the slave (from the ESI file and added by the user).</summary>
        public List<CoeInitCommand> InitCommands()
        {
            return this.initCommands;
        }

        public List<CoeInitCommand> InitCmds
        {
            get { return this.InitCommands(); }
        }

        public bool a()
        {
            return this.SdoInfo;
        }

        public bool B()
        {
            return this.AssignPdos;
        }

        public bool b()
        {
            return this.MapPdos;
        }

        public void B(bool pdoConfig)
        {
            this.MapPdos = pdoConfig;
        }

        public bool C()
        {
            return this.UploadPdos;
        }

        public bool c()
        {
            return this.UseCompleteAccess;
        }

        public bool E()
        {
            return this.DiagHistory;
        }

        /// <summary>All CoE init commands of the slave.</summary>
        public List<CoeInitCommand> A()
        {
            return this.InitCommands();
        }

        /// <summary>The list new, moved and edited CoE init commands are stored in.</summary>
        public List<CoeInitCommand> f()
        {
            return this.InitCommands();
        }

        /// <summary>
        /// Turns an ESI CoE init command into a configuration command: its own IsConfigured is the
        /// fixed flag, the base members hold complete access and the client command specifier; the
        /// transitions keep their numeric values.
        /// </summary>
        public static CoeInitCommand Convert(EcEsiInfoCoeInitCommand esiCmd)
        {
            CoeInitCommand cmd = new CoeInitCommand();
            cmd.IsConfigured = esiCmd.Fixed ?? false;
            ((CoeCommandFlags)cmd).IsConfigured = esiCmd.CompleteAccess;
            ((CoeCommandFlags)cmd).StationAddress = esiCmd.Ccs;
            foreach (EcEsiTransitionType transition in esiCmd.Transition)
            {
                cmd.Transitions.Add((ResultCode)transition);
            }
            cmd.ConfigIndex = esiCmd.Index;
            cmd.ProcessDataSize = esiCmd.SubIndex;
            cmd.Payload = esiCmd.Data;
            cmd.Label = esiCmd.Comment;
            return cmd;
        }

        /// <summary>Same conversion as <see cref="Convert"/>, used for module init commands.</summary>
        public static CoeInitCommand CreateCoeInitCommand(EcEsiInfoCoeInitCommand esiCmd)
        {
            return Convert(esiCmd);
        }
    }
}

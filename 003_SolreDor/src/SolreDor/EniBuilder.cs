/*
 * Builds the ENI document of a network from its layout context. The process image is laid out
 * once more first (the final rebuild before writing); then the master, one slave element per
 * visible slave, one cyclic task per section of the laid-out image and the process image
 * variables are taken over from the configuration model. Enumerations of the model carry the
 * numbers of the ENI enumerations (commands, transitions, states, ports, requires types), so
 * they are converted by value.
 */
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using Configuration;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace SolreDor
{
    internal class EniBuilder
    {
        public Xml.Eni.SyvoLioFile BuildEniFile(LayoutContext context)
        {
            context.IsFinalRebuild = true;
            try
            {
                context.Rebuild();
            }
            finally
            {
                context.IsFinalRebuild = false;
            }

            Xml.Eni.SyvoLioFile file = new Xml.Eni.SyvoLioFile();
            BuildMaster(context, file.Master);
            // Invisible slaves get no auto-increment address in the layout and are left out.
            foreach (LayoutItem item in context.GetItems().Where(candidate => !candidate.daz().IsInvisible()))
            {
                file.Slaves.Add(BuildSlave(context, item));
            }
            foreach (SectionLayout section in context.GetProject().GetSections())
            {
                file.CyclicTasks.Add(BuildCyclicTask(context, section));
            }
            BuildProcessImage(context, file.ProcessImage);
            return file;
        }

        #region Master

        private static void BuildMaster(LayoutContext context, SyvoLioMaster master)
        {
            DeviceConfigData config = context.GetConfig();
            master.Description = context.GetName();
            master.EtherTypeUdp = config.UseUdp;
            master.InitCommands = config.GetInitCommands().Select(ToInitCommand).ToList();
        }

        #endregion

        #region Slaves

        private static SyvoLioEniSlave BuildSlave(LayoutContext context, LayoutItem item)
        {
            InitCommandBuilder slave = item.Slave;
            InitCmdCollection config = item.GetInitCmdCollection();

            SyvoLioEniSlave eniSlave = new SyvoLioEniSlave();
            eniSlave.Name = config.Name;
            eniSlave.PhysAddr = config.Address;
            eniSlave.AutoIncAddr = slave.ConfiguredAddress();
            eniSlave.Physics = slave.Physics;
            eniSlave.VendorId = item.DeviceIdentity.VendorId;
            eniSlave.ProductCode = slave.GetProductCode();
            eniSlave.RevisionNo = slave.GetRevisionNo() ?? 0u;
            // The slave settings keep the serial number of the description in CheckSerialNo.
            eniSlave.SerialNo = slave.GetCheckSerialNo();

            AddProcessData(context, item, eniSlave);
            eniSlave.Mailbox = BuildMailbox(slave.GetDistributedClock());
            eniSlave.InitCommands.AddRange(slave.InitCommands().Select(ToInitCommand));

            // Slaves hanging on a real slave (not on the master) name the port of their
            // predecessor; the predecessor is found by its instance number.
            if (config.IsInitialized())
            {
                PreviousPortInfo previous = config.Metadata();
                LayoutItem upstream = context.GetItems().FirstOrDefault(other => other.GetInitCmdCollection().InstanceId() == previous.InstanceId);
                if (upstream != null)
                {
                    SyvoLioPreviousPort port = new SyvoLioPreviousPort();
                    port.Selected = true;
                    port.Port = (SyvoLioPortNumber)previous.Port;
                    port.PhysAddr = upstream.GetInitCmdCollection().Address;
                    eniSlave.PreviousPorts.Add(port);
                }
            }

            DcConfig group = config.D();
            if (group != null && group.Hotconnect() != null)
            {
                SyvoLioHotConnect hotConnect = new SyvoLioHotConnect();
                hotConnect.GroupMemberCnt = group.Count();
                hotConnect.Name = group.Name();
                hotConnect.IdentifyInitCommands.AddRange(group.Hotconnect().Entries.Select(ToInitCommand));
                eniSlave.HotConnect = hotConnect;
            }

            eniSlave.Dc = BuildDc(item, slave);
            return eniSlave;
        }

        /// <summary>
        /// The ranges of the slave in the logical image: outputs are sent (Send), inputs received
        /// (Recv), each at the bit offset the layout gave it.
        /// </summary>
        private static void AddProcessData(LayoutContext context, LayoutItem item, SyvoLioEniSlave eniSlave)
        {
            foreach (CategoryEntry entry in context.GetProject().Categories)
            {
                foreach (SlotRange range in new[] { entry.Range, entry.SecondRange })
                {
                    if (range == null || !ReferenceEquals(range.Item, item) || range.BitLength == 0u)
                    {
                        continue;
                    }
                    SyvoLioProcessDataRange data = new SyvoLioProcessDataRange();
                    data.BitStart = range.BitOffset;
                    data.BitLength = range.BitLength;
                    if (range.Direction == SortOrder.Descending)
                    {
                        eniSlave.Send.Add(data);
                    }
                    else
                    {
                        eniSlave.Recv.Add(data);
                    }
                }
            }
        }

        private static SyvoLioDc BuildDc(LayoutItem item, InitCommandBuilder slave)
        {
            DcSlaveSync dc = slave.DcSync;
            if (dc == null)
            {
                return null;
            }
            SyvoLioDc eniDc = new SyvoLioDc();
            eniDc.DcSupported = slave.DcSupported;
            eniDc.DcEnabled = dc.DcEnabled;
            Xml.Esi.EcEsiInfoSlave esi = item.GetEsiConfigSlave() != null ? item.GetEsiConfigSlave().Information : null;
            eniDc.PotentialReferenceClock = esi != null && esi.Dc != null && esi.Dc.PotentialRefClock == true;
            // The layout marks the slave chosen as reference clock active.
            eniDc.ReferenceClock = dc.DcActive;
            // SYNC0 and SYNC1 cycle times as written to the registers 0x09A0 and 0x09A4.
            eniDc.CycleTime0 = dc.SendCycleTime;
            eniDc.CycleTime1 = dc.SystemTimeOffset;
            eniDc.ShiftTime = (int)dc.ShiftTime;
            return eniDc;
        }

        #endregion

        #region Mailbox

        private static SyvoLioMailbox BuildMailbox(MailboxConfigurator mailbox)
        {
            if (mailbox == null)
            {
                return null;
            }
            SyvoLioMailbox eniMailbox = new SyvoLioMailbox();
            eniMailbox.DataLinkLayer = mailbox.DataLinkLayer;
            eniMailbox.Send.Start = mailbox.OutSyncManager.A();
            eniMailbox.Send.Length = mailbox.OutSyncManager.a();
            eniMailbox.Recv.Start = mailbox.InSyncManager.A();
            eniMailbox.Recv.Length = mailbox.InSyncManager.a();
            eniMailbox.Recv.PollTime = mailbox.InSyncManager.PollTime();

            if (mailbox.Coe != null)
            {
                // The CoE start-up commands are built anew from the current PDO configuration.
                mailbox.Coe.BuildCommands();
                eniMailbox.Coe = new SyvoLioMailboxCoe();
                eniMailbox.Coe.CoeInitCommands.AddRange(mailbox.Coe.Commands.Select(ToCoeInitCommand));
            }
            if (mailbox.Soe != null)
            {
                eniMailbox.Soe = new SyvoLioMailboxSoe();
                eniMailbox.Soe.SoEInitCommands.AddRange(mailbox.Soe.InitCommands.Select(ToSoeInitCommand));
            }
            if (mailbox.Eoe != null)
            {
                // EoeSettings2 builds its commands (e.g. the IP parameters) into its own list.
                EoeSettings2 settings = mailbox.Eoe as EoeSettings2;
                List<EoeCommandSource> commands = settings != null ? settings.InitCommands : mailbox.Eoe.InitCommands;
                eniMailbox.Eoe = new SyvoLioMailboxEoe();
                eniMailbox.Eoe.Disabled = settings != null && !settings.Enabled;
                eniMailbox.Eoe.EoeInitCommands.AddRange(commands.Select(ToEoeInitCommand));
            }
            if (mailbox.AoE != null)
            {
                eniMailbox.Aoe = new SyvoLioMailboxAoe();
                eniMailbox.Aoe.NetId = mailbox.AoE.NetId;
                eniMailbox.Aoe.AoeInitCommands.AddRange(mailbox.AoE.InitCmds.Select(ToAoeInitCommand));
            }
            if (mailbox.Foe != null)
            {
                eniMailbox.Foe = new SyvoLioMailboxFoe();
            }
            if (mailbox.VoE != null)
            {
                eniMailbox.Voe = new SyvoLioMailboxVoe();
            }
            return eniMailbox;
        }

        private static List<SyvoLioTransitionType> ToTransitions(List<ResultCode> transitions)
        {
            return transitions == null ? new List<SyvoLioTransitionType>() : transitions.Select(t => (SyvoLioTransitionType)t).ToList();
        }

        /// <summary>
        /// The command builder keeps the timeout of a CoE command in the command's own
        /// StationAddress (the slave's mailbox timeout, or a longer one for complete access).
        /// </summary>
        private static SyvoLioCoeInitCommand ToCoeInitCommand(CoeInitCommand command)
        {
            SyvoLioCoeInitCommand eniCommand = new SyvoLioCoeInitCommand();
            eniCommand.Fixed = command.IsFixed;
            eniCommand.CompleteAccess = command.CompleteAccess;
            eniCommand.Ccs = command.Ccs;
            eniCommand.Transition = ToTransitions(command.Transitions);
            eniCommand.Index = command.Index;
            eniCommand.SubIndex = command.SubIndex;
            eniCommand.Data = command.Data;
            eniCommand.Comment = command.Comment;
            eniCommand.Timeout = command.StationAddress;
            return eniCommand;
        }

        private static SyvoLioSoeInitCommand ToSoeInitCommand(Options2 command)
        {
            SyvoLioSoeInitCommand eniCommand = new SyvoLioSoeInitCommand();
            eniCommand.Fixed = command.GetEnabled();
            eniCommand.Chn = command.DriveNo;
            eniCommand.Disabled = command.GetVerbose();
            eniCommand.Transition = ToTransitions(command.Transitions);
            eniCommand.Idn = command.Idn;
            eniCommand.Data = command.Data;
            eniCommand.Comment = command.Comment;
            eniCommand.Timeout = command.GetCapacity();
            eniCommand.OpCode = (SyvoLioSoeOpCode)command.GetPolicy();
            eniCommand.Elements = (SyvoLioSoeElementFlags)command.GetFilter();
            eniCommand.Attribute = command.GetSize();
            return eniCommand;
        }

        /// <summary>
        /// The patch and mailbox builders keep the fixed flag of an EoE command in Active and its
        /// timeout in Index.
        /// </summary>
        private static SyvoLioEoeInitCommand ToEoeInitCommand(EoeCommandSource command)
        {
            SyvoLioEoeInitCommand eniCommand = new SyvoLioEoeInitCommand();
            eniCommand.Fixed = command.Active;
            eniCommand.Transition = ToTransitions(command.Transitions);
            eniCommand.EniEoeFrameType = (EEniEoeFrameType)command.FrameType;
            eniCommand.Data = command.Payload;
            eniCommand.Comment = command.Name;
            eniCommand.Timeout = command.Index;
            return eniCommand;
        }

        /// <summary>
        /// The patch builder keeps the timeout of an AoE command in DataLength.
        /// </summary>
        private static SyvoLioAoeInitCommand ToAoeInitCommand(AoeCommandSource command)
        {
            SyvoLioAoeInitCommand eniCommand = new SyvoLioAoeInitCommand();
            eniCommand.Fixed = command.Fixed;
            eniCommand.Transition = ToTransitions(command.Transitions);
            eniCommand.Data = command.Data;
            eniCommand.Comment = command.Comment;
            eniCommand.Timeout = command.DataLength;
            return eniCommand;
        }

        #endregion

        #region Init commands

        /// <summary>
        /// InitCmdData keeps the fields of an ENI init command in their ENI order under its own
        /// names: SyncOffset is Adp, ProcessLength Ado, AddressIndex Addr and Priority DataLength.
        /// </summary>
        private static SyvoLioInitCommand ToInitCommand(InitCmdData command)
        {
            SyvoLioInitCommand eniCommand = new SyvoLioInitCommand();
            eniCommand.Transition = ToTransitions(command.get_Categories());
            eniCommand.BeforeSlave = command.get_IsEnabled();
            eniCommand.Comment = command.get_Label();
            eniCommand.Requires = (SyvoLioRequiresType)command.get_Mode();
            eniCommand.Cmd = (SyvoLioCommandType)command.get_ValidateKind();
            eniCommand.Adp = command.get_SyncOffset();
            eniCommand.Ado = command.get_ProcessLength();
            eniCommand.Addr = command.get_AddressIndex();
            eniCommand.Data = command.get_Payload();
            eniCommand.DataLength = command.get_Priority();
            eniCommand.Cnt = command.get_Limit();
            eniCommand.Retries = command.get_Threshold();
            eniCommand.Validate = ToValidate(command.get_Validation());
            eniCommand.Timeout = command.get_DelayUs();
            return eniCommand;
        }

        private static SyvoLioValidate ToValidate(CommandData validation)
        {
            if (validation == null)
            {
                return null;
            }
            SyvoLioValidate eniValidate = new SyvoLioValidate();
            eniValidate.Data = validation.get_RequestBytes();
            eniValidate.DataMask = validation.get_ResponseBytes();
            eniValidate.Timeout = validation.get_Timeout();
            eniValidate.Type = validation.get_ValidateType();
            eniValidate.Signed = validation.get_Enabled();
            return eniValidate;
        }

        #endregion

        #region Cyclic tasks

        /// <summary>
        /// One cyclic task per section: the section's task gives comment and task id, each frame
        /// of the section becomes a frame with its commands.
        /// </summary>
        private static SyvoLioCyclicTask BuildCyclicTask(LayoutContext context, SectionLayout section)
        {
            SyvoLioCyclicTask task = new SyvoLioCyclicTask();
            SlaveIdentity owner = section.GetOwner();
            if (owner != null)
            {
                task.Comment = owner.Name;
                task.TaskId = owner.Description;
            }
            foreach (CyclicFrameSource frame in section.GetFrameSources())
            {
                SyvoLioCyclicFrame eniFrame = new SyvoLioCyclicFrame();
                foreach (App.Configuration.SlaveInfo command in frame.GetSlaves())
                {
                    eniFrame.Commands.Add(ToCyclicCommand(context, command));
                }
                task.Frames.Add(eniFrame);
            }
            return task;
        }

        /// <summary>
        /// The cyclic command fields as the frame builder sets them: SyncManagerLength is Adp,
        /// SyncManagerStart Ado, SyncManagerControl the logical address, ConfiguredAddress the data
        /// length, ProcessDataOffset the working counter and VendorId/ProductCode the input and
        /// output offsets. A command linked to a master sync unit carries the unit's name.
        /// </summary>
        private static SyvoLioCyclicCommand ToCyclicCommand(LayoutContext context, App.Configuration.SlaveInfo command)
        {
            SyvoLioCyclicCommand eniCommand = new SyvoLioCyclicCommand();
            if (command.PdoMappings != null)
            {
                eniCommand.States.AddRange(command.PdoMappings.Select(state => (SyvoLioStateType)state));
            }
            eniCommand.Comment = command.Name;
            eniCommand.Cmd = (SyvoLioCommandType)command.Mailbox;
            eniCommand.Adp = command.SyncManagerLength;
            eniCommand.Ado = command.SyncManagerStart;
            eniCommand.Addr = command.SyncManagerControl ?? 0u;
            eniCommand.Data = command.EepromData;
            eniCommand.DataLength = command.ConfiguredAddress;
            eniCommand.Cnt = command.ProcessDataOffset.HasValue ? (uint?)command.ProcessDataOffset.Value : null;
            eniCommand.InputOffs = command.VendorId;
            eniCommand.OutputOffs = command.ProductCode;

            EniExport.PdoMapper unit = context.GetProject().GetPdoMappers()
                .FirstOrDefault(mapper => mapper.GetLinks().Any(link => ReferenceEquals(link.Direction(), command)));
            if (unit != null)
            {
                eniCommand.MsuComment = unit.GetSource().Name;
            }
            return eniCommand;
        }

        #endregion

        #region Process image

        /// <summary>
        /// The variables of the image as the layout pass lists them, inputs (Ascending) and
        /// outputs (Descending), with the image sizes in bytes.
        /// </summary>
        private static void BuildProcessImage(LayoutContext context, SyvoLioProcessImage image)
        {
            LayoutPassBase pass = context.GetPass();
            image.InputByteSize = pass.GetBaseValue();
            image.OutputByteSize = pass.GetBonus();
            image.Inputs.AddRange(pass.GetEntries(SortOrder.Ascending).Select(ToVariable));
            image.Outputs.AddRange(pass.GetEntries(SortOrder.Descending).Select(ToVariable));
        }

        private static SyvoLioProcessImageVariable ToVariable(LayoutPassBase.LayoutEntry entry)
        {
            SyvoLioProcessImageVariable variable = new SyvoLioProcessImageVariable();
            variable.Name = entry.Name;
            variable.DataType = entry.DataType;
            variable.BitSize = entry.BitSize;
            variable.BitOffs = entry.BitOffset;
            return variable;
        }

        #endregion
    }
}

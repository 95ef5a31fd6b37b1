/*
 * Maps between the in-memory ESI model objects and the classes in SolreDor.Xsd.Generated, in both
 * directions: Sm.Pdo entries of a DC operation mode, CoE, SoE, AoE and EoE mailbox init commands,
 * and their state-transition lists. Each Export method walks a model list and builds one generated
 * object per entry, calling the matching Export...Transitions helper for that command's
 * transitions. Each Import method does the reverse through the Import...Transitions helpers.
 * Missing collections are handled asymmetrically: exporting a null list yields null, while
 * importing a null array yields an empty collection. None of these methods reads or writes fields
 * of the class, so they can be called in any order.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using SolreDor.Xml.Esi;
using SolreDor.Xsd.Generated;
using Sm = SolreDor.Xml.Esi.EcEsiInfoDcOpMode.Sm;

namespace SolreDor.Xsd.Esi {
    public partial class EcEsiFile {

        /// <summary>
        /// Builds one DeviceTypeDCOpModeSMPdo per model entry, in list order. A null list gives
        /// null rather than an empty array; ImportDcOpModeSmPdos does not mirror this and turns a
        /// null array into an empty collection.
        /// </summary>
        private DeviceTypeDCOpModeSMPdo[] ExportDcOpModeSmPdos(List<Sm.Pdo> pdos) {
            if (pdos == null) return null;
            List<DeviceTypeDCOpModeSMPdo> result = new List<DeviceTypeDCOpModeSMPdo>();
            // Each element is dereferenced for Index and OsFac, so the list must not contain null
            // entries.
            foreach (Sm.Pdo pdo in pdos) {
                DeviceTypeDCOpModeSMPdo xmlPdo = new DeviceTypeDCOpModeSMPdo();
                // The index is written as whatever Index.ToString() produces; ImportDcOpModeSmPdos
                // reads this text back through EcXmlUtility.ParseHexUInt32.
                xmlPdo.Value = pdo.Index.ToString();
                // A missing OsFac is written as 0 with OSFacSpecified false. The importer checks
                // the flag, not the number, so an absent factor and an explicit 0 stay distinct.
                // Example: OsFac null gives OSFac 0 and OSFacSpecified false, and import yields
                // null again; OsFac 0 gives 0 and true, and import yields 0.
                xmlPdo.OSFac = pdo.OsFac.GetValueOrDefault();
                xmlPdo.OSFacSpecified = pdo.OsFac.HasValue;
                result.Add(xmlPdo);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Reverses ExportDcOpModeSmPdos for each XML entry. The declared return type is
        /// IEnumerable, but for non-null input it is an array copied from the list. A null input
        /// returns the empty list itself instead.
        /// </summary>
        private IEnumerable<Sm.Pdo> ImportDcOpModeSmPdos(DeviceTypeDCOpModeSMPdo[] xmlPdos) {
            List<Sm.Pdo> result = new List<Sm.Pdo>();
            if (xmlPdos == null) return result;
            foreach (DeviceTypeDCOpModeSMPdo xmlPdo in xmlPdos) {
                // OSFac is taken only when the XML marks it as specified; otherwise the model
                // keeps null rather than the serialized default of 0.
                Sm.Pdo pdo = new Sm.Pdo {
                    Index = EcXmlUtility.ParseHexUInt32(xmlPdo.Value, null, null),
                    OsFac = xmlPdo.OSFacSpecified ? xmlPdo.OSFac : (int?) null
                };
                result.Add(pdo);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Copies each SoE init command into its XML form, keeping list order. A null list returns
        /// null. Each command's Transition list must not be null, because ExportSoeTransitions
        /// enumerates it directly.
        /// </summary>
        private DeviceTypeMailboxSoEInitCmd[] ExportSoeInitCommands(List<EcEsiInfoSoeInitCommand> commands) {
            if (commands == null) return null;
            List<DeviceTypeMailboxSoEInitCmd> result = new List<DeviceTypeMailboxSoEInitCmd>();
            foreach (EcEsiInfoSoeInitCommand command in commands) {
                // Chn and Idn go through unchecked int casts, so values above int.MaxValue wrap
                // instead of throwing OverflowException, even in a checked context.
                // ImportSoeInitCommands casts back with unchecked uint casts to restore the same
                // bits. Example: if Chn holds 4294967295, it is written as -1, and importing -1
                // gives 4294967295 again.
                DeviceTypeMailboxSoEInitCmd xmlCommand = new DeviceTypeMailboxSoEInitCmd {
                    Comment = command.Comment,
                    Data = command.Data,
                    Chn = unchecked((int) command.Chn),
                    IDN = unchecked((int) command.Idn),
                    Transition = ExportSoeTransitions(command.Transition)
                };
                result.Add(xmlCommand);
            }
            return result.ToArray();
        }

        /// <summary>
        /// AoE commands carry only a comment, data and transitions, so the copy is field for field.
        /// A null list gives null, and each command's Transition list must be non-null.
        /// </summary>
        private DeviceTypeMailboxAoEInitCmd[] ExportAoeInitCommands(List<EcEsiInfoAoeInitCommand> commands) {
            if (commands == null) return null;
            List<DeviceTypeMailboxAoEInitCmd> result = new List<DeviceTypeMailboxAoEInitCmd>();
            foreach (EcEsiInfoAoeInitCommand command in commands) {
                DeviceTypeMailboxAoEInitCmd xmlCommand = new DeviceTypeMailboxAoEInitCmd {
                    Comment = command.Comment,
                    Data = command.Data,
                    Transition = ExportAoeTransitions(command.Transition)
                };
                result.Add(xmlCommand);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Works like the AoE export, with one addition: the frame type, which is stored in the XML
        /// as the integer value of EsiEoeFrameType.
        /// </summary>
        private DeviceTypeMailboxEoEInitCmd[] ExportEoeInitCommands(List<EcEsiInfoEoeInitCommand> commands) {
            if (commands == null) return null;
            List<DeviceTypeMailboxEoEInitCmd> result = new List<DeviceTypeMailboxEoEInitCmd>();
            foreach (EcEsiInfoEoeInitCommand command in commands) {
                // The enum-to-int cast does no range check, so whatever numeric value the enum
                // holds is written. ImportEoeInitCommands casts it straight back.
                DeviceTypeMailboxEoEInitCmd xmlCommand = new DeviceTypeMailboxEoEInitCmd {
                    Comment = command.Comment,
                    Data = command.Data,
                    Type = (int)command.EsiEoeFrameType,
                    Transition = ExportEoeTransitions(command.Transition)
                };
                result.Add(xmlCommand);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Produces one DeviceTypeMailboxCoEInitCmd per model command. Optional XML fields use the
        /// value-plus-Specified pairing, so the importer can tell an omitted field from a false
        /// one; see CompleteAccess and Fixed below.
        /// </summary>
        private DeviceTypeMailboxCoEInitCmd[] ExportCoeInitCommands(List<EcEsiInfoCoeInitCommand> commands) {
            if (commands == null) return null;
            List<DeviceTypeMailboxCoEInitCmd> result = new List<DeviceTypeMailboxCoEInitCmd>();
            foreach (EcEsiInfoCoeInitCommand command in commands) {
                // The Index text comes from EcXmlUtility.ToHexDec and is read back by
                // ParseHexUInt32 in ImportCoeInitCommands.
                DeviceTypeMailboxCoEInitCmd xmlCommand = new DeviceTypeMailboxCoEInitCmd {
                    Index = EcXmlUtility.ToHexDec(command.Index)
                };
                // SubIndex is written with plain ToString, unlike Index, and is still read back
                // through ParseHexUInt32 on import.
                xmlCommand.SubIndex = command.SubIndex.ToString();
                // CompleteAccess is flagged as specified only when it is true, so false is left
                // out. The importer treats an unspecified value as false, so either way the model
                // gets false back.
                xmlCommand.CompleteAccessSpecified = command.CompleteAccess;
                xmlCommand.CompleteAccess = command.CompleteAccess;
                xmlCommand.Comment = command.Comment;
                // Data is always wrapped in a new DeviceTypeMailboxCoEInitCmdData, even when
                // command.Data is null. As a result, the importer's read of xmlCommand.Data.Value
                // finds an object for anything exported here.
                xmlCommand.Data = new DeviceTypeMailboxCoEInitCmdData {
                    Value = command.Data
                };
                // Fixed is three-state. Null exports as Fixed false with FixedSpecified false.
                // True and false export with FixedSpecified true. ImportCoeInitCommands maps the
                // unspecified case back to null.
                xmlCommand.FixedSpecified = command.Fixed.HasValue;
                xmlCommand.Fixed = command.Fixed.GetValueOrDefault();
                xmlCommand.Transition = ExportCoeTransitions(command.Transition);
                result.Add(xmlCommand);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Builds model AoE commands from XML, one per element, in array order. A null array yields
        /// a new empty list, so the result can always be enumerated or added to. Each element's
        /// Transition array must be non-null, because ImportAoeTransitions enumerates it.
        /// </summary>
        private List<EcEsiInfoAoeInitCommand> ImportAoeInitCommands(DeviceTypeMailboxAoEInitCmd[] xmlCommands) {
            if (xmlCommands == null) return new List<EcEsiInfoAoeInitCommand>();
            List<EcEsiInfoAoeInitCommand> result = new List<EcEsiInfoAoeInitCommand>();
            foreach (DeviceTypeMailboxAoEInitCmd xmlCommand in xmlCommands) {
                EcEsiInfoAoeInitCommand command = new EcEsiInfoAoeInitCommand {
                    Comment = xmlCommand.Comment,
                    Data = xmlCommand.Data,
                    Transition = ImportAoeTransitions(xmlCommand.Transition)
                };
                result.Add(command);
            }
            return result;
        }

        /// <summary>
        /// Mirrors ExportEoeInitCommands, with the same null handling as ImportAoeInitCommands.
        /// </summary>
        private List<EcEsiInfoEoeInitCommand> ImportEoeInitCommands(DeviceTypeMailboxEoEInitCmd[] xmlCommands) {
            if (xmlCommands == null) return new List<EcEsiInfoEoeInitCommand>();
            List<EcEsiInfoEoeInitCommand> result = new List<EcEsiInfoEoeInitCommand>();
            foreach (DeviceTypeMailboxEoEInitCmd xmlCommand in xmlCommands) {
                // The integer Type is cast to EEsiEoeFrameType without checking that it names a
                // defined member, so an unknown number is kept as that numeric enum value.
                EcEsiInfoEoeInitCommand command = new EcEsiInfoEoeInitCommand {
                    Comment = xmlCommand.Comment,
                    Data = xmlCommand.Data,
                    EsiEoeFrameType = (EEsiEoeFrameType) xmlCommand.Type,
                    Transition = ImportEoeTransitions(xmlCommand.Transition)
                };
                result.Add(command);
            }
            return result;
        }

        /// <summary>
        /// Mirrors ExportCoeInitCommands. Besides handling a null array, it requires each element
        /// to have a non-null Data object and Transition array, since Data.Value and
        /// ImportCoeTransitions dereference them.
        /// </summary>
        private List<EcEsiInfoCoeInitCommand> ImportCoeInitCommands(DeviceTypeMailboxCoEInitCmd[] xmlCommands) {
            if (xmlCommands == null) return new List<EcEsiInfoCoeInitCommand>();
            List<EcEsiInfoCoeInitCommand> result = new List<EcEsiInfoCoeInitCommand>();
            foreach (DeviceTypeMailboxCoEInitCmd xmlCommand in xmlCommands) {
                // Both Index and SubIndex go through EcXmlUtility.ParseHexUInt32, however each was
                // formatted on export.
                EcEsiInfoCoeInitCommand command = new EcEsiInfoCoeInitCommand {
                    Index = EcXmlUtility.ParseHexUInt32(xmlCommand.Index, null, null),
                    SubIndex = EcXmlUtility.ParseHexUInt32(xmlCommand.SubIndex, null, null)
                };
                // Requiring both flags makes an omitted CompleteAccess read as false, whatever
                // CompleteAccess value is stored alongside it.
                command.CompleteAccess = xmlCommand.CompleteAccessSpecified && xmlCommand.CompleteAccess;
                command.Comment = xmlCommand.Comment;
                command.Data = xmlCommand.Data.Value;
                // An unspecified Fixed becomes null, so a file that never mentions Fixed also
                // omits it when exported again.
                command.Fixed = xmlCommand.FixedSpecified ? xmlCommand.Fixed : (bool?) null;
                command.Transition = ImportCoeTransitions(xmlCommand.Transition);
                result.Add(command);
            }
            return result;
        }

        /// <summary>
        /// Reverses ExportSoeInitCommands. The unchecked uint casts undo the unchecked int casts
        /// made there, so negative XML numbers come back as large unsigned values; for example, -2
        /// becomes 4294967294.
        /// </summary>
        private List<EcEsiInfoSoeInitCommand> ImportSoeInitCommands(DeviceTypeMailboxSoEInitCmd[] xmlCommands) {
            if (xmlCommands == null) return new List<EcEsiInfoSoeInitCommand>();
            List<EcEsiInfoSoeInitCommand> result = new List<EcEsiInfoSoeInitCommand>();
            foreach (DeviceTypeMailboxSoEInitCmd xmlCommand in xmlCommands) {
                EcEsiInfoSoeInitCommand command = new EcEsiInfoSoeInitCommand {
                    Comment = xmlCommand.Comment,
                    Data = xmlCommand.Data,
                    Chn = unchecked((uint) xmlCommand.Chn),
                    Idn = unchecked((uint) xmlCommand.IDN),
                    Transition = ImportSoeTransitions(xmlCommand.Transition)
                };
                result.Add(command);
            }
            return result;
        }

        /// <summary>
        /// Maps each model transition to the EoE schema enum, preserving order and duplicates.
        /// Values outside the six handled cases fall through the switch and are dropped, so the
        /// result can be shorter than the input. A null list throws NullReferenceException at the
        /// foreach.
        /// </summary>
        private DeviceTypeMailboxEoEInitCmdTransition[] ExportEoeTransitions(List<EcEsiTransitionType> transitions) {
            List<DeviceTypeMailboxEoEInitCmdTransition> result = new List<DeviceTypeMailboxEoEInitCmdTransition>();
            foreach (EcEsiTransitionType transition in transitions) {
                switch (transition) {
                    case EcEsiTransitionType.EIp:
                        result.Add(DeviceTypeMailboxEoEInitCmdTransition.IP);
                        break;
                    case EcEsiTransitionType.EPs:
                        result.Add(DeviceTypeMailboxEoEInitCmdTransition.PS);
                        break;
                    case EcEsiTransitionType.ESo:
                        result.Add(DeviceTypeMailboxEoEInitCmdTransition.SO);
                        break;
                    case EcEsiTransitionType.ESp:
                        result.Add(DeviceTypeMailboxEoEInitCmdTransition.SP);
                        break;
                    case EcEsiTransitionType.EOp:
                        result.Add(DeviceTypeMailboxEoEInitCmdTransition.OP);
                        break;
                    case EcEsiTransitionType.EOs:
                        result.Add(DeviceTypeMailboxEoEInitCmdTransition.OS);
                        break;
                }
            }
            // An empty input yields an empty array, not null.
            return result.ToArray();
        }

        /// <summary>
        /// Applies the same mapping as ExportEoeTransitions, targeting the SoE schema enum.
        /// Unmatched values are skipped, and a null list is not accepted.
        /// </summary>
        private DeviceTypeMailboxSoEInitCmdTransition[] ExportSoeTransitions(List<EcEsiTransitionType> transitions) {
            List<DeviceTypeMailboxSoEInitCmdTransition> result = new List<DeviceTypeMailboxSoEInitCmdTransition>();
            foreach (EcEsiTransitionType transition in transitions) {
                switch (transition) {
                    case EcEsiTransitionType.EIp:
                        result.Add(DeviceTypeMailboxSoEInitCmdTransition.IP);
                        break;
                    case EcEsiTransitionType.EPs:
                        result.Add(DeviceTypeMailboxSoEInitCmdTransition.PS);
                        break;
                    case EcEsiTransitionType.ESo:
                        result.Add(DeviceTypeMailboxSoEInitCmdTransition.SO);
                        break;
                    case EcEsiTransitionType.ESp:
                        result.Add(DeviceTypeMailboxSoEInitCmdTransition.SP);
                        break;
                    case EcEsiTransitionType.EOp:
                        result.Add(DeviceTypeMailboxSoEInitCmdTransition.OP);
                        break;
                    case EcEsiTransitionType.EOs:
                        result.Add(DeviceTypeMailboxSoEInitCmdTransition.OS);
                        break;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Applies the same mapping for device CoE init commands. It is static because it uses no
        /// instance members.
        /// </summary>
        private static DeviceTypeMailboxCoEInitCmdTransition[] ExportCoeTransitions(List<EcEsiTransitionType> transitions) {
            List<DeviceTypeMailboxCoEInitCmdTransition> result = new List<DeviceTypeMailboxCoEInitCmdTransition>();
            foreach (EcEsiTransitionType transition in transitions) {
                switch (transition) {
                    case EcEsiTransitionType.EIp:
                        result.Add(DeviceTypeMailboxCoEInitCmdTransition.IP);
                        break;
                    case EcEsiTransitionType.EPs:
                        result.Add(DeviceTypeMailboxCoEInitCmdTransition.PS);
                        break;
                    case EcEsiTransitionType.ESo:
                        result.Add(DeviceTypeMailboxCoEInitCmdTransition.SO);
                        break;
                    case EcEsiTransitionType.ESp:
                        result.Add(DeviceTypeMailboxCoEInitCmdTransition.SP);
                        break;
                    case EcEsiTransitionType.EOp:
                        result.Add(DeviceTypeMailboxCoEInitCmdTransition.OP);
                        break;
                    case EcEsiTransitionType.EOs:
                        result.Add(DeviceTypeMailboxCoEInitCmdTransition.OS);
                        break;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Module-level counterpart of ExportCoeTransitions, producing the ModuleType enum. The six
        /// cases and the skipping of unmatched values are identical.
        /// </summary>
        private ModuleTypeMailboxCoEInitCmdTransition[] ExportModuleCoeTransitions(List<EcEsiTransitionType> transitions) {
            List<ModuleTypeMailboxCoEInitCmdTransition> result = new List<ModuleTypeMailboxCoEInitCmdTransition>();
            foreach (EcEsiTransitionType transition in transitions) {
                switch (transition) {
                    case EcEsiTransitionType.EIp:
                        result.Add(ModuleTypeMailboxCoEInitCmdTransition.IP);
                        break;
                    case EcEsiTransitionType.EPs:
                        result.Add(ModuleTypeMailboxCoEInitCmdTransition.PS);
                        break;
                    case EcEsiTransitionType.ESo:
                        result.Add(ModuleTypeMailboxCoEInitCmdTransition.SO);
                        break;
                    case EcEsiTransitionType.ESp:
                        result.Add(ModuleTypeMailboxCoEInitCmdTransition.SP);
                        break;
                    case EcEsiTransitionType.EOp:
                        result.Add(ModuleTypeMailboxCoEInitCmdTransition.OP);
                        break;
                    case EcEsiTransitionType.EOs:
                        result.Add(ModuleTypeMailboxCoEInitCmdTransition.OS);
                        break;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// AoE version of the transition mapping. As with the others, order is kept and unknown
        /// values are left out.
        /// </summary>
        private static DeviceTypeMailboxAoEInitCmdTransition[] ExportAoeTransitions(List<EcEsiTransitionType> transitions) {
            List<DeviceTypeMailboxAoEInitCmdTransition> result = new List<DeviceTypeMailboxAoEInitCmdTransition>();
            foreach (EcEsiTransitionType transition in transitions) {
                switch (transition) {
                    case EcEsiTransitionType.EIp:
                        result.Add(DeviceTypeMailboxAoEInitCmdTransition.IP);
                        break;
                    case EcEsiTransitionType.EPs:
                        result.Add(DeviceTypeMailboxAoEInitCmdTransition.PS);
                        break;
                    case EcEsiTransitionType.ESo:
                        result.Add(DeviceTypeMailboxAoEInitCmdTransition.SO);
                        break;
                    case EcEsiTransitionType.ESp:
                        result.Add(DeviceTypeMailboxAoEInitCmdTransition.SP);
                        break;
                    case EcEsiTransitionType.EOp:
                        result.Add(DeviceTypeMailboxAoEInitCmdTransition.OP);
                        break;
                    case EcEsiTransitionType.EOs:
                        result.Add(DeviceTypeMailboxAoEInitCmdTransition.OS);
                        break;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Inverse of ExportCoeTransitions: each of the six XML values maps back to its
        /// EcEsiTransitionType, and any other value is ignored. A round trip therefore returns the
        /// original list whenever it held only the six handled values. The array must be non-null.
        /// </summary>
        private static List<EcEsiTransitionType> ImportCoeTransitions(DeviceTypeMailboxCoEInitCmdTransition[] xmlTransitions) {
            List<EcEsiTransitionType> result = new List<EcEsiTransitionType>();
            foreach (DeviceTypeMailboxCoEInitCmdTransition xmlTransition in xmlTransitions) {
                switch (xmlTransition) {
                    case DeviceTypeMailboxCoEInitCmdTransition.IP:
                        result.Add(EcEsiTransitionType.EIp);
                        break;
                    case DeviceTypeMailboxCoEInitCmdTransition.PS:
                        result.Add(EcEsiTransitionType.EPs);
                        break;
                    case DeviceTypeMailboxCoEInitCmdTransition.SO:
                        result.Add(EcEsiTransitionType.ESo);
                        break;
                    case DeviceTypeMailboxCoEInitCmdTransition.SP:
                        result.Add(EcEsiTransitionType.ESp);
                        break;
                    case DeviceTypeMailboxCoEInitCmdTransition.OP:
                        result.Add(EcEsiTransitionType.EOp);
                        break;
                    case DeviceTypeMailboxCoEInitCmdTransition.OS:
                        result.Add(EcEsiTransitionType.EOs);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Inverse of ExportModuleCoeTransitions, with the same rules: order kept, unknown values
        /// ignored, and a null array not accepted.
        /// </summary>
        private List<EcEsiTransitionType> ImportModuleCoeTransitions(ModuleTypeMailboxCoEInitCmdTransition[] xmlTransitions) {
            List<EcEsiTransitionType> result = new List<EcEsiTransitionType>();
            foreach (ModuleTypeMailboxCoEInitCmdTransition xmlTransition in xmlTransitions) {
                switch (xmlTransition) {
                    case ModuleTypeMailboxCoEInitCmdTransition.IP:
                        result.Add(EcEsiTransitionType.EIp);
                        break;
                    case ModuleTypeMailboxCoEInitCmdTransition.PS:
                        result.Add(EcEsiTransitionType.EPs);
                        break;
                    case ModuleTypeMailboxCoEInitCmdTransition.SO:
                        result.Add(EcEsiTransitionType.ESo);
                        break;
                    case ModuleTypeMailboxCoEInitCmdTransition.SP:
                        result.Add(EcEsiTransitionType.ESp);
                        break;
                    case ModuleTypeMailboxCoEInitCmdTransition.OP:
                        result.Add(EcEsiTransitionType.EOp);
                        break;
                    case ModuleTypeMailboxCoEInitCmdTransition.OS:
                        result.Add(EcEsiTransitionType.EOs);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Inverse of ExportSoeTransitions. ImportSoeInitCommands calls it once per command, so a
        /// command whose transition array is null cannot be imported.
        /// </summary>
        private List<EcEsiTransitionType> ImportSoeTransitions(DeviceTypeMailboxSoEInitCmdTransition[] xmlTransitions) {
            List<EcEsiTransitionType> result = new List<EcEsiTransitionType>();
            foreach (DeviceTypeMailboxSoEInitCmdTransition xmlTransition in xmlTransitions) {
                switch (xmlTransition) {
                    case DeviceTypeMailboxSoEInitCmdTransition.IP:
                        result.Add(EcEsiTransitionType.EIp);
                        break;
                    case DeviceTypeMailboxSoEInitCmdTransition.PS:
                        result.Add(EcEsiTransitionType.EPs);
                        break;
                    case DeviceTypeMailboxSoEInitCmdTransition.SO:
                        result.Add(EcEsiTransitionType.ESo);
                        break;
                    case DeviceTypeMailboxSoEInitCmdTransition.SP:
                        result.Add(EcEsiTransitionType.ESp);
                        break;
                    case DeviceTypeMailboxSoEInitCmdTransition.OP:
                        result.Add(EcEsiTransitionType.EOp);
                        break;
                    case DeviceTypeMailboxSoEInitCmdTransition.OS:
                        result.Add(EcEsiTransitionType.EOs);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Inverse of ExportEoeTransitions, used by ImportEoeInitCommands. The result keeps
        /// duplicates and follows the XML order.
        /// </summary>
        private List<EcEsiTransitionType> ImportEoeTransitions(DeviceTypeMailboxEoEInitCmdTransition[] xmlTransitions) {
            List<EcEsiTransitionType> result = new List<EcEsiTransitionType>();
            foreach (DeviceTypeMailboxEoEInitCmdTransition xmlTransition in xmlTransitions) {
                switch (xmlTransition) {
                    case DeviceTypeMailboxEoEInitCmdTransition.IP:
                        result.Add(EcEsiTransitionType.EIp);
                        break;
                    case DeviceTypeMailboxEoEInitCmdTransition.PS:
                        result.Add(EcEsiTransitionType.EPs);
                        break;
                    case DeviceTypeMailboxEoEInitCmdTransition.SO:
                        result.Add(EcEsiTransitionType.ESo);
                        break;
                    case DeviceTypeMailboxEoEInitCmdTransition.SP:
                        result.Add(EcEsiTransitionType.ESp);
                        break;
                    case DeviceTypeMailboxEoEInitCmdTransition.OP:
                        result.Add(EcEsiTransitionType.EOp);
                        break;
                    case DeviceTypeMailboxEoEInitCmdTransition.OS:
                        result.Add(EcEsiTransitionType.EOs);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Inverse of ExportAoeTransitions, used by ImportAoeInitCommands. The result order follows
        /// the XML array, and values outside the six cases are dropped.
        /// </summary>
        private static List<EcEsiTransitionType> ImportAoeTransitions(DeviceTypeMailboxAoEInitCmdTransition[] xmlTransitions) {
            List<EcEsiTransitionType> result = new List<EcEsiTransitionType>();
            foreach (DeviceTypeMailboxAoEInitCmdTransition xmlTransition in xmlTransitions) {
                switch (xmlTransition) {
                    case DeviceTypeMailboxAoEInitCmdTransition.IP:
                        result.Add(EcEsiTransitionType.EIp);
                        break;
                    case DeviceTypeMailboxAoEInitCmdTransition.PS:
                        result.Add(EcEsiTransitionType.EPs);
                        break;
                    case DeviceTypeMailboxAoEInitCmdTransition.SO:
                        result.Add(EcEsiTransitionType.ESo);
                        break;
                    case DeviceTypeMailboxAoEInitCmdTransition.SP:
                        result.Add(EcEsiTransitionType.ESp);
                        break;
                    case DeviceTypeMailboxAoEInitCmdTransition.OP:
                        result.Add(EcEsiTransitionType.EOp);
                        break;
                    case DeviceTypeMailboxAoEInitCmdTransition.OS:
                        result.Add(EcEsiTransitionType.EOs);
                        break;
                }
            }
            return result;
        }
    }
}

/*
 * Applies a device's patch entries to its init command lists, changing the builder's lists in
 * place. ApplyPatches always runs the plain-command pass. The AoE, CoE, EoE and SoE passes run
 * only when GetDistributedClock returns non-null, and each only when its section and command list
 * exist. Every pass walks the same PatchEntries in order, so earlier patches change the list that
 * later ones search. For each entry it wraps the current commands as PatchRecord objects through
 * PatchFactory, lets the entry's finder pick one, and uses that record's index to insert after it
 * or remove it from the real list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SolreDor;
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using SyvoLioInitDefinitions;

namespace EniExport
{
    /// <summary>
    /// Keeps no state of its own besides the builder, so calling ApplyPatches a second time applies
    /// every add patch again and duplicates the added commands.
    /// </summary>
    internal class SlaveInitPatcher
    {
        /// <summary>
        /// Owner of InitCommands and of the protocol command lists that every pass edits in place.
        /// </summary>
        private readonly InitCommandBuilder _builder;

        /// <summary>
        /// The builder is stored without a check; a null builder only fails once ApplyPatches runs.
        /// </summary>
        public SlaveInitPatcher( InitCommandBuilder builder )
        {
            _builder = builder;
        }

        /// <summary>
        /// When a protocol section or its Commands list is null, that pass is skipped, so patches
        /// of that kind are ignored without any error.
        /// </summary>
        public void ApplyPatches()
        {
            // The plain pass runs even when no protocol section exists.
            this._PatchSlaveInitCmds();

            if( _builder.GetDistributedClock() != null ) {
                // The AoE and EoE checks reach their sections through a cast to EoeConfigWrapper,
                // so the returned object must be of that type for these checks to run.
                if( ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Aoe != null && ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Aoe.Commands != null ) {
                    this._PatchAoeInitCmds();
                }
                if( _builder.GetDistributedClock().Coe != null && _builder.GetDistributedClock().Coe.Commands != null ) {
                    this._PatchCoeInitCmds();
                }
                if( ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Eoe != null && ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Eoe.Commands != null ) {
                    this._PatchEoeInitCmds();
                }
                if( _builder.GetDistributedClock().Soe != null && _builder.GetDistributedClock().Soe.Commands != null ) {
                    this._PatchSoeInitCmds();
                }
            }
        }

        /// <summary>
        /// Casts each transition straight to ResultCode and keeps the order, so [A, B] becomes two
        /// codes in the same order; a null list gives an empty list, never null.
        /// </summary>
        private List<ResultCode> _EnumTransition( List<SyvoLioSlaveInitCmd.ETransition> transitions )
        {
            var result = new List<ResultCode>();

            if( transitions != null ) {
                foreach( SyvoLioSlaveInitCmd.ETransition t in transitions ) {
                    result.Add( ( ResultCode )t );
                }
            }

            return result;
        }

        /// <summary>
        /// Handles add and remove patches for the plain InitCommands list; protocol-specific patch
        /// types are left to their own passes.
        /// </summary>
        private void _PatchSlaveInitCmds()
        {
            foreach( SyvoLioSlavePatch.Entry pe in _builder.GetSlaveConfiguration().SlaveDevice.PatchEntries() ) {

                var patch = pe.Patch;
                // An entry without its own finder uses the default finder, so every patch gets a
                // search.
                var finder = pe.Finder ?? new SyvoLioSlavePatch.Finder( SyvoLioSlavePatch.DefaultFinder );

                if( patch is SyvoLioSlavePatch.AddSlaveInitCmd ) {
                    var p = patch as SyvoLioSlavePatch.AddSlaveInitCmd;

                    // Patch fields are copied one to one; the enum-typed fields are plain casts of
                    // the patch values, with no range check made here.
                    // InitCmdData keeps the init command fields in ENI order (Adp, Ado, Addr,
                    // DataLength ... under its own field names) behind get/set method pairs.
                    var cmnd = new InitCmdData();
                    cmnd.set_Label( p.Comment );
                    cmnd.set_Categories( _EnumTransition( p.Transition ) );
                    cmnd.set_Mode( ( DisplayMode )p.RequiresType );
                    cmnd.set_ValidateKind( ( CodeSetFour )p.Cmd );
                    cmnd.set_SyncOffset( p.Adp );
                    cmnd.set_ProcessLength( p.Ado );
                    cmnd.set_Payload( p.Data );
                    cmnd.set_Threshold( p.Retries );
                    cmnd.set_Limit( p.Cnt );
                    cmnd.set_IsEnabled( p.BeforeSlave );
                    cmnd.set_AddressIndex( p.Addr );
                    cmnd.set_Priority( p.DataLength );
                    cmnd.set_DelayUs( p.Timeout );

                    // Validation is set only when the patch supplies one; otherwise the command
                    // keeps its default.
                    if( p.Validate != null ) {
                        var validation = new CommandData();
                        validation.set_RequestBytes( p.Validate.Data );
                        validation.set_ResponseBytes( p.Validate.DataMask );
                        validation.set_Timeout( p.Validate.Timeout );
                        cmnd.set_Validation( validation );
                    }

                    // The wrapper list is rebuilt for each patch, so the finder sees the result of
                    // earlier patches, and it matches InitCommands index for index.
                    var patchList = _builder.InitCommands().Select( PatchFactory.CreatePatch ).ToList();

                    // The finder gets the wrappers and the patch and returns one of those
                    // wrappers, or null when nothing matches.
                    var patchItem = finder( patchList, p );

                    if( patchItem != null ) {
                        // PatchRecord does not override Equals, so IndexOf finds this exact
                        // record; an object that did not come from patchList gives -1.
                        int pos = patchList.IndexOf( patchItem );

                        // A match at index 2 of 5 puts the new command at index 3 and shifts the
                        // later ones up; a -1 index also lands at 0.
                        _builder.InitCommands().Insert( pos+1, cmnd );
                    }
                    else {
                        // With no match the command goes to the front of the list.
                        _builder.InitCommands().Insert( 0, cmnd );
                    }
                }

                // A remove patch deletes at most one command, the one the finder picks.
                if( patch is SyvoLioSlavePatch.RemoveSlaveInitCmd ) {
                    var p = patch as SyvoLioSlavePatch.RemoveSlaveInitCmd;

                    var patchList = _builder.InitCommands().Select( PatchFactory.CreatePatch ).ToList();

                    var patchItem = finder( patchList, p );

                    if( patchItem != null ) {
                        int pos = patchList.IndexOf( patchItem );

                        // With an index of -1, RemoveAt throws ArgumentOutOfRangeException.
                        _builder.InitCommands().RemoveAt( pos );
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same add/insert/remove pattern as the plain pass, applied to the AoE command
        /// list.
        /// </summary>
        private void _PatchAoeInitCmds()
        {
            foreach( SyvoLioSlavePatch.Entry pe in _builder.GetSlaveConfiguration().SlaveDevice.PatchEntries() ) {

                var patch = pe.Patch;
                var finder = pe.Finder ?? new SyvoLioSlavePatch.Finder( SyvoLioSlavePatch.DefaultFinder );

                if( patch is SyvoLioSlavePatch.AddAoeSlaveInitCmd ) {
                    var p = patch as SyvoLioSlavePatch.AddAoeSlaveInitCmd;

                    // DataLength comes from the slave device's SelectedIndex, not from the
                    // patch.
                    var cmnd = new AoeCommandSource {
                        Transitions = _EnumTransition( p.Transition ),
                        Data = p.Data,
                        Comment = p.Comment,
                        Fixed = p.Fixed,
                        DataLength = _builder.GetSlaveConfiguration().SlaveDevice.SelectedIndex()
                    };

                    // The wrappers line up index for index with Aoe.Commands, so a wrapper's
                    // position is also the command's position.
                    var patchList = ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Aoe.Commands.Select( PatchFactory.CreatePatch ).ToList();

                    var patchItem = finder( patchList, p );

                    if( patchItem != null ) {
                        int pos = patchList.IndexOf( patchItem );

                        ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Aoe.Commands.Insert( pos + 1, cmnd );
                    }
                    else {
                        ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Aoe.Commands.Insert( 0, cmnd );
                    }
                }

                // Removes only the single AoE command the finder returns.
                if( patch is SyvoLioSlavePatch.RemoveAoeInitCmd ) {
                    var p = patch as SyvoLioSlavePatch.RemoveAoeInitCmd;

                    var patchList = ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Aoe.Commands.Select( PatchFactory.CreatePatch ).ToList();

                    var patchItem = finder( patchList, p );

                    if( patchItem != null ) {
                        int pos = patchList.IndexOf( patchItem );

                        ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Aoe.Commands.RemoveAt( pos );
                    }
                }
            }
        }


        /// <summary>
        /// Follows the same pattern over the CoE command list.
        /// </summary>
        private void _PatchCoeInitCmds()
        {
            foreach( SyvoLioSlavePatch.Entry pe in _builder.GetSlaveConfiguration().SlaveDevice.PatchEntries() ) {

                var patch = pe.Patch;
                var finder = pe.Finder ?? new SyvoLioSlavePatch.Finder( SyvoLioSlavePatch.DefaultFinder );

                if( patch is SyvoLioSlavePatch.AddCoeSlaveInitCmd ) {
                    var p = patch as SyvoLioSlavePatch.AddCoeSlaveInitCmd;

                    var cmnd = new CoeInitCommand();
                    ( ( CoeCommandFlags )cmnd ).IsConfigured = p.CompleteAccess;
                    ( ( CoeCommandFlags )cmnd ).StationAddress = p.Ccs;
                    // ConfigIndex and ProcessDataSize are the two values PatchFactory formats into
                    // CustomData, so a finder that matches on CustomData sees what is set here.
                    cmnd.Transitions = _EnumTransition( p.Transition );
                    cmnd.ConfigIndex = p.Index;
                    cmnd.ProcessDataSize = p.SubIndex;
                    cmnd.Payload = p.Data;
                    cmnd.Label = p.Comment;
                    cmnd.IsConfigured = p.Fixed;
                    cmnd.StationAddress = _builder.GetSlaveConfiguration().SlaveDevice.SelectedIndex();

                    // Built after the new command is created, so the search runs over the list as
                    // it stands before the insert.
                    var patchList = _builder.GetDistributedClock().Coe.Commands.Select( PatchFactory.CreatePatch ).ToList();

                    var patchItem = finder( patchList, p );

                    if( patchItem != null ) {
                        int pos = patchList.IndexOf( patchItem );

                        _builder.GetDistributedClock().Coe.Commands.Insert( pos+1, cmnd );
                    }
                    else {
                        _builder.GetDistributedClock().Coe.Commands.Insert( 0, cmnd );
                    }
                }

                // Removes only the single CoE command the finder returns.
                if( patch is SyvoLioSlavePatch.RemoveCoeInitCmd ) {
                    var p = patch as SyvoLioSlavePatch.RemoveCoeInitCmd;

                    var patchList = _builder.GetDistributedClock().Coe.Commands.Select( PatchFactory.CreatePatch ).ToList();

                    var patchItem = finder( patchList, p );

                    if( patchItem != null ) {
                        int pos = patchList.IndexOf( patchItem );

                        _builder.GetDistributedClock().Coe.Commands.RemoveAt( pos );
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern over the EoE command list.
        /// </summary>
        private void _PatchEoeInitCmds()
        {
            foreach( SyvoLioSlavePatch.Entry pe in _builder.GetSlaveConfiguration().SlaveDevice.PatchEntries() ) {

                var patch = pe.Patch;
                var finder = pe.Finder ?? new SyvoLioSlavePatch.Finder( SyvoLioSlavePatch.DefaultFinder );

                if( patch is SyvoLioSlavePatch.AddEoeSlaveInitCmd ) {
                    var p = patch as SyvoLioSlavePatch.AddEoeSlaveInitCmd;

                    var cmnd = new EoeCommandSource();
                    cmnd.Transitions = _EnumTransition( p.Transition );
                    ( ( EoeCommandFlags )cmnd ).FrameType = ( EoeFrameType )p.EoeFrameType;
                    cmnd.Payload = p.Data;
                    cmnd.Name = p.Comment;
                    cmnd.Active = p.Fixed;
                    // Index is filled from the device's SelectedIndex rather than from the patch.
                    cmnd.Index = _builder.GetSlaveConfiguration().SlaveDevice.SelectedIndex();

                    var patchList = ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Eoe.Commands.Select( PatchFactory.CreatePatch ).ToList();

                    var patchItem = finder( patchList, p );

                    if( patchItem != null ) {
                        int pos = patchList.IndexOf( patchItem );

                        ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Eoe.Commands.Insert( pos+1, cmnd );
                    }
                    else {
                        ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Eoe.Commands.Insert( 0, cmnd );
                    }
                }

                // Removes only the single EoE command the finder returns.
                if( patch is SyvoLioSlavePatch.RemoveEoeInitCmd ) {
                    var p = patch as SyvoLioSlavePatch.RemoveEoeInitCmd;

                    var patchList = ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Eoe.Commands.Select( PatchFactory.CreatePatch ).ToList();

                    var patchItem = finder( patchList, p );

                    if( patchItem != null ) {
                        int pos = patchList.IndexOf( patchItem );

                        ( ( EoeConfigWrapper )_builder.GetDistributedClock() ).Eoe.Commands.RemoveAt( pos );
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern over the SoE command list, building the command through
        /// setters.
        /// </summary>
        private void _PatchSoeInitCmds()
        {
            foreach( SyvoLioSlavePatch.Entry pe in _builder.GetSlaveConfiguration().SlaveDevice.PatchEntries() ) {

                var patch = pe.Patch;
                var finder = pe.Finder ?? new SyvoLioSlavePatch.Finder( SyvoLioSlavePatch.DefaultFinder );

                if( patch is SyvoLioSlavePatch.AddSoeSlaveInitCmd ) {
                    var p = patch as SyvoLioSlavePatch.AddSoeSlaveInitCmd;

                    // Address and Index set here are what PatchFactory formats into CustomData for
                    // SoE records.
                    var cmnd = new Options2();
                    cmnd.Index = p.Chn;
                    cmnd.SetVerbose( p.Disabled );
                    cmnd.Transitions = _EnumTransition( p.Transition );
                    cmnd.Address = p.Idn;
                    cmnd.Data = p.Data;
                    cmnd.Comment = p.Comment;
                    // Capacity comes from the device's SelectedIndex, the same value the
                    // other passes use.
                    cmnd.SetCapacity( _builder.GetSlaveConfiguration().SlaveDevice.SelectedIndex() );
                    cmnd.SetEnabled( p.Fixed );
                    cmnd.SetPolicy( ( ChannelKind )p.OpCode );
                    cmnd.SetFilter( ( AccessFlags )p.Elements );
                    cmnd.SetSize( p.Attribute );

                    // The wrappers line up index for index with Soe.Commands.
                    var patchList = _builder.GetDistributedClock().Soe.Commands.Select( PatchFactory.CreatePatch ).ToList();

                    var patchItem = finder( patchList, p );

                    if( patchItem != null ) {
                        int pos = patchList.IndexOf( patchItem );

                        _builder.GetDistributedClock().Soe.Commands.Insert( pos+1, cmnd );
                    }
                    else {
                        _builder.GetDistributedClock().Soe.Commands.Insert( 0, cmnd );
                    }
                }

                // Removes only the single SoE command the finder returns.
                if( patch is SyvoLioSlavePatch.RemoveSoeInitCmd ) {
                    var p = patch as SyvoLioSlavePatch.RemoveSoeInitCmd;

                    var patchList = _builder.GetDistributedClock().Soe.Commands.Select( PatchFactory.CreatePatch ).ToList();

                    var patchItem = finder( patchList, p );

                    if( patchItem != null ) {
                        int pos = patchList.IndexOf( patchItem );

                        _builder.GetDistributedClock().Soe.Commands.RemoveAt( pos );
                    }
                }
            }
        }

        /// <summary>
        /// Carrier that a finder inspects: transition text, comment, optional formatted key and the
        /// command it wraps; each getter returns its property.
        /// </summary>
        public class PatchRecord : SyvoLioSlavePatch.IPatch
        {
            public string Transition { get; set; }
            public string Comment { get; set; }
            /// <summary>
            /// Null for plain, AoE and EoE records; CoE and SoE records fill it with two formatted
            /// values.
            /// </summary>
            public string CustomData { get; set; }

            /// <summary>
            /// The command this record was made from, so a finder can check fields that the strings
            /// don't carry.
            /// </summary>
            public object ObjectData { get; set; }

            public string GetTransition() { return Transition; }
            public string GetComment() { return Comment; }
            public string GetCustomData() { return CustomData; }
            public object GetObjectData() { return ObjectData; }
        }

        /// <summary>
        /// The overloads are picked by the element type of the list passed to Select, so each
        /// command list gets its own wrapping.
        /// </summary>
        public class PatchFactory
        {
            /// <summary>
            /// Starts from a string taken from StringTable and appends each code's display name
            /// with no separator; a null or empty list returns only that starting string.
            /// </summary>
            static string _ListToString( List<ResultCode> xmlTransition )
            {
                string transition = StringTable.GetString58();

                if( xmlTransition != null ) {
                    foreach( ResultCode t in xmlTransition ) {
                        transition += App.Layout.DataTypeExtensions.GetDisplayName( t );
                    }
                }

                return transition;
            }

            /// <summary>
            /// Plain commands carry no CustomData, so a finder can tell them apart only by
            /// transition, comment or ObjectData.
            /// </summary>
            static public SyvoLioSlavePatch.IPatch CreatePatch( InitCmdData command )
            {
                return new PatchRecord {
                    Transition = _ListToString( command.get_Categories() ),
                    Comment = command.get_Label(),
                    CustomData = null,
                    ObjectData = command
                };
            }

            static public SyvoLioSlavePatch.IPatch CreatePatch( AoeCommandSource command )
            {
                return new PatchRecord {
                    Transition = _ListToString( command.Transitions ),
                    Comment = command.Comment,
                    CustomData = null,
                    ObjectData = command
                };
            }

            /// <summary>
            /// CustomData is built from ConfigIndex and ProcessDataSize with a format string from
            /// StringTable.
            /// </summary>
            static public SyvoLioSlavePatch.IPatch CreatePatch( CoeInitCommand command )
            {
                return new PatchRecord {
                    Transition = _ListToString( ( ( CoeCommandFlags )command ).Transitions ),
                    Comment = command.Label,
                    CustomData = string.Format( StringTable.GetString1529(),
                        command.ConfigIndex, command.ProcessDataSize ),
                    ObjectData = command
                };
            }

            /// <summary>
            /// The comment comes from Name, the property the EoE pass fills from the patch comment.
            /// </summary>
            static public SyvoLioSlavePatch.IPatch CreatePatch( EoeCommandSource command )
            {
                return new PatchRecord {
                    Transition = _ListToString( ( ( EoeCommandFlags )command ).Transitions ),
                    Comment = command.Name,
                    CustomData = null,
                    ObjectData = command
                };
            }

            /// <summary>
            /// CustomData is built from Address and Index with a format string from StringTable.
            /// </summary>
            static public SyvoLioSlavePatch.IPatch CreatePatch( Options2 command )
            {
                return new PatchRecord {
                    Transition = _ListToString( command.Transitions ),
                    Comment = command.Comment,
                    CustomData = string.Format( StringTable.LookupString2010(),
                        command.Address, command.Index ),
                    ObjectData = command
                };
            }
        }
    }
}

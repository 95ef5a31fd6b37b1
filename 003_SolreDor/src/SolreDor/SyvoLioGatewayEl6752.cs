/*
 * Represents one gateway type in a device tree. A static check decides whether a scanned slave is
 * this gateway, and Append turns a sequence of catalog devices into gateway slaves and modules.
 * Append walks the devices in order and keeps the last node it created, so each device is placed
 * relative to the one before it. After a slave or module, a non-Diagnostic device becomes a module
 * of the owning slave; otherwise it becomes a new slave under this gateway. Inserting at a
 * position that is already taken first moves the later entries by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa.Logger;

using System.Xml.Serialization;

namespace SolreDor
{
    public class SyvoLioGatewayEl6752 : SyvoLioGatewayEl6752Base
    {
        /// <summary>
        /// Every check must pass: the type is supported, gateway masters are enabled, and the
        /// vendor id and product code equal the values below. A revision whose low 16 bits equal 10
        /// is rejected, e.g. 0x0001000A.
        /// </summary>
        public static bool IsSupportedGateway( SyvoLioSlave slave )
        {
            if ( InternalError.AssertArgument( slave != null ) ) { return false; }

            if ( !SolreDorDefaults.IsSupported( EGatewayType.EEl6752 ) )
            {
                return false;
            }

            if ( !SolreDorDefaults.EnableGatewayMasters )
            {
                return false;
            }

            if ( slave.VendorId != 0x00000002 )
            {
                return false;
            }

            if ( slave.ProductCode != 0x1A603052 )
            {
                return false;
            }

            if ( ( slave.RevisionNo & 0x0000FFFF ) == 10 )
            {
                return false;
            }
            
            return true;
        }

        internal SyvoLioGatewayEl6752( SyvoLioSlave masterSlave ) 
            : base( masterSlave )
        {
            GatewayFeatures.Add( EGatewayFeature.EMasterByRevision );
        }

        public override String ToString()
        {
            return Name;
        }

        public override String ToTreeName()
        {
            return "EL6752-0000-0020";
        }

        public override bool CanAppend( SyvoLioTreeDevice parent, bool subModule )
        {
            // Nothing can be appended while the settings are inactive, and a module cannot take a
            // submodule.
            if ( !Settings.Activated )
            {
                return false;
            }

            if ( parent is SyvoLioGatewayEl6752Module && subModule )
            {
                return false;
            }

            return true;
        }

        public override bool Append( SyvoLioTreeDevice parent, SyvoLioGateway.CatalogDevice[] devices, bool skipUpdateDependencies = false  )
        {
            // Tracks the node created for the previous device, starting at parent, so each device
            // is placed after it.
            SyvoLioTreeDevice lastDevice = parent;

            if ( devices == null || devices.Length == 0 )
            {
                // A null or empty list appends nothing and skips the dependency update.
                return false;
            }

            foreach ( var device in devices )
            {
                //
                // Modules
                //

                if ( lastDevice is SyvoLioGatewayEl6752Module ||
                    ( lastDevice is SyvoLioGatewayEl6752Slave && !device.Group.Name.Equals( "Diagnostic" ) ) )
                {
                    UInt32 coeIndex = 1;

                    // The slave that owns the new module is the previous device itself, or, for a
                    // module, the Dst of that module's tree entry.
                    SyvoLioTreeDevice masterSlave = lastDevice;

                    if ( lastDevice is SyvoLioGatewayEl6752Module )
                    {
                        var tmp = Tree.Entries.FirstOrDefault( o => o.Src == lastDevice );
                        if ( tmp != null )
                        {
                            masterSlave = tmp.Dst;
                        }
                    }               

                    List<SyvoLioTree.Entry> moduleEntries = Tree.Entries.Where( o => o.Dst == masterSlave ).ToList();
                    // The number in the module name is one past the highest position under the
                    // slave, so positions 1 and 2 give "03 - name", whatever the module's actual
                    // placement.
                    if ( moduleEntries.Count > 0 ) { coeIndex = moduleEntries.Max( o => o.TypeDataAsUint ) + 1; }

                    SyvoLioGatewayEl6752Module module = new SyvoLioGatewayEl6752Module( this );
                    module.Name = String.Format( "{0:D2} - {1}", coeIndex, device.Name );
                    module.CatalogDevice = device;
                    module.LoadCatalogData( masterSlave as SyvoLioGatewayEl6752Slave );

                    AddModule( module );
                    ProcessImage.Update( module );

                    // The module goes first when it follows a slave, or right after the previous
                    // module's position.
                    UInt32 moduleIndex = 1;

                    if ( lastDevice is SyvoLioGatewayEl6752Module )
                    {
                        var entry = Tree.Entries.FirstOrDefault( o => o.Src == lastDevice );
                        if ( entry != null )
                        {
                            moduleIndex = entry.TypeDataAsUint + 1;
                        }
                    }                    

                    var destEntry = Tree.Entries.FirstOrDefault( o => o.Dst == masterSlave && o.TypeDataAsUint == moduleIndex );
                    // When the position is taken, the later modules move up by one and the new
                    // module is inserted before the current holder.
                    if ( destEntry != null )
                    {
                        MoveSubsequentModules( masterSlave, moduleIndex, 1 );
                        Tree.Insert( Tree.Entries.IndexOf( destEntry ), masterSlave, module, moduleIndex );
                    }
                    else
                    {
                        Tree.Add( masterSlave, module, moduleIndex );
                    }

                    lastDevice = module;
                }

                //
                // Slaves
                //

                else
                {
                    int index = 1;

                    List<SyvoLioTree.Entry> slaveEntries = Tree.Entries.Where( o => o.Src is SyvoLioGatewayEl6752Slave ).ToList();
                    // The MAC id is one past the highest among existing slave entries, or 1 when
                    // there are none; it also numbers the default name.
                    if ( slaveEntries.Count > 0 ) { index = slaveEntries.Max( o => ((SyvoLioGatewayEl6752Slave)o.Src).Settings.MacId ) + 1; }

                    SyvoLioGatewayEl6752Slave slave = new SyvoLioGatewayEl6752Slave( this );
                    slave.Name = String.Format( "{0} {1}", SolreDorDefaults.DefaultSlaveName, index );
                    slave.CatalogDevice = device;
                    slave.Settings.MacId = ( UInt16 )index;
                    slave.LoadCatalogData();

                    AddSlave( slave );
                    ProcessImage.Update( slave );

                    UInt32 slaveIndex = 1;

                    // The position is one after the previous device's tree entry, or 1 when that
                    // device has no entry.
                    var entry = Tree.Entries.FirstOrDefault( o => o.Src == lastDevice );
                    if ( entry != null )
                    {
                        slaveIndex = entry.TypeDataAsUint + 1;
                    }

                    var destEntry = Tree.Entries.FirstOrDefault( o => o.Src is SyvoLioGatewayEl6752Slave && o.TypeDataAsUint == slaveIndex );
                    if ( destEntry != null )
                    {
                        MoveSubsequentSlaves( slave, slaveIndex, 1 );
                        Tree.Insert( Tree.Entries.IndexOf( destEntry ), this, slave, slaveIndex );
                    }
                    else
                    {
                        Tree.Add( this, slave, slaveIndex );
                    }

                    lastDevice = slave;
                }
            }

            // The return value comes from the dependency update, which receives
            // skipUpdateDependencies.
            return UpdateGatewayDependencies( skipUpdateDependencies ); 
        }
    }
}

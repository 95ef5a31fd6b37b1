/*
 * Caches the gateway's process image, made up of the activation flag, the PDO list and the CoE
 * init commands, and rebuilds it lazily. Change notifications (MarkSlaveDirty, MarkDirty and the
 * Update, Add and Invalidate wrappers) only set IsDirty and per-slave NeedsRebuild flags. Each
 * getter first calls AutoRebuild. When rebuilding is enabled and IsDirty is set, AutoRebuild runs
 * Rebuild inside an EcPerfMon trace. Rebuild asks the gateway to fill a fresh ProcessImageData and
 * copies its results into the cache, and IsDirty is cleared only when that succeeds.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using DraneZa;
using DraneZa.Logger;


namespace SolreDor
{
    public class SyvoLioGatewayProcessImage
    {
        private readonly SyvoLioGateway _gateway;
        /// <summary>
        /// Per-slave flags, keyed by gateway slave. An entry is created the first time a slave is
        /// marked.
        /// </summary>
        private readonly Dictionary<SyvoLioGatewaySlave, SlaveImageState> _piSlaves;
        private bool _activated;
        private List<SyvoLioSlavePdo.Pdo> _pdos;
        private List<SyvoLioSlaveCoe.InitCmd> _coeInitCmds;

        internal bool AutoRebuildEnabled
        {
            get;
            set;
        }

        public bool IsDirty
        {
            get;
            private set;
        }

        public SyvoLioGatewayProcessImage(SyvoLioGateway gateway)
        {
            // The branch is taken when AssertArgument reports that the check failed, which here
            // means gateway is null.
            if (DraneZa.Logger.InternalError.AssertArgument(gateway != null, StringTable.GetString107()))
            {
                throw new ArgumentNullException(StringTable.GetString108());
            }

            _gateway = gateway;
            _piSlaves = new Dictionary<SyvoLioGatewaySlave, SlaveImageState>();
            // IsDirty starts false, so nothing is built until something marks the image dirty or
            // Rebuild is called directly.
            AutoRebuildEnabled = true;
        }

        public bool IsActivated()
        {
            // process image rebuild is triggered by the call to AutoRebuild, and
            // the dirty flag is checked.....
            AutoRebuild();
            // Stays false until a rebuild has succeeded at least once.
            return _activated;
        }

        public List<SyvoLioSlavePdo.Pdo> GetPdos()
        {
            AutoRebuild();

            // Gives callers an empty list instead of null before the first successful rebuild.
            // That empty list is cached until the next rebuild replaces it.
            if (_pdos == null)
            {
                _pdos = new List<SyvoLioSlavePdo.Pdo>();
            }

            return _pdos;
        }

        public List<SyvoLioSlaveCoe.InitCmd> GetCoeInitCmds()
        {
            AutoRebuild();

            if (_coeInitCmds == null)
            {
                _coeInitCmds = new List<SyvoLioSlaveCoe.InitCmd>();
            }

            return _coeInitCmds;
        }

        public void AutoRebuild()
        {
            // While rebuilding is disabled, the getters return whatever the last successful
            // rebuild cached.
            if (!AutoRebuildEnabled)
            {
                return;
            }

            if (!IsDirty)
            {
                return;
            }

            // rebuild the image
            EcPerfMon.Trace(StringTable.GetString109(),
            delegate()
                {
                    Rebuild(false);
                }
            );
        }

        /// <summary>
        /// Runs even when the image is not dirty. The force flag is passed unchanged to the
        /// gateway's OnRebuildProcessImage.
        /// </summary>
        public bool Rebuild(bool force=false)
        {
            SyvoLioGateway.ProcessImageData piData = new SyvoLioGateway.ProcessImageData();
            try
            {
                // Step 1: create the image (that automatically includes the master)
                _gateway.OnRebuildProcessImage(piData, force);
            }
            catch (Exception ex)
            {
                // do not allow to break performance measuring
                DraneZa.Logger.LogManager.GlobalLogger.LogException(StringTable.GetString110(), ex);
                // Leaves the image dirty so that the next getter tries again. The previously
                // cached values stay in place.
                IsDirty = true;
                return false;
            }

            // Results are stored only after the gateway call returns without throwing, so a failed
            // rebuild never leaves a half-updated cache.
            _activated = piData.Activated;
            _pdos = piData.Pdos;
            _coeInitCmds = piData.InitCmds;
            // Clearing the flag here stops AutoRebuild from rebuilding again until the next change
            // is reported.
            IsDirty = false;

            return true;
        }

        /// <summary>
        /// Records whether one gateway slave has changed since it was marked.
        /// </summary>
        private class SlaveImageState
        {
            private bool _needsRebuild;
            private SyvoLioSlave _slave;

            public bool NeedsRebuild
            {
                get
                {
                    return _needsRebuild;
                }
                set
                {
                    _needsRebuild = value;
                }
            }

            public SyvoLioSlave Slave
            {
                get
                {
                    return _slave;
                }
                set
                {
                    _slave = value;
                }
            }
        }

        private SlaveImageState GetPiSlave(SyvoLioGatewaySlave gwSlave)
        {
            // Adds a state entry on first lookup, so any slave can be marked without having been
            // registered first.
            if (!_piSlaves.ContainsKey(gwSlave))
            {
                _piSlaves[gwSlave] = new SlaveImageState();
            }
            return _piSlaves[gwSlave];
        }
        /// <summary>
        /// Flags the slave and the whole image, so the next getter call rebuilds.
        /// </summary>
        internal void MarkSlaveDirty(SyvoLioGatewaySlave gwSlave)
        {
            GetPiSlave(gwSlave).NeedsRebuild = true;
            IsDirty = true;
        }
        internal void MarkDirty()
        {
            IsDirty = true;
        }

        /// <summary>
        /// Update, AddForGatewaySlave and InvalidateChild all reduce to MarkSlaveDirty.
        /// </summary>
        internal void Update(SyvoLioGatewaySlave gwSlave)
        {
            MarkSlaveDirty(gwSlave);
        }

        internal void AddForGatewaySlave(SyvoLioGatewaySlave gwSlave)
        {
            MarkSlaveDirty(gwSlave);
        }

        internal void InvalidateChild(SyvoLioGatewaySlave gwSlave)
        {
            MarkSlaveDirty(gwSlave);
        }

        /// <summary>
        /// Marks the image dirty without flagging any particular slave.
        /// </summary>
        internal void InvalidateControl()
        {
            MarkDirty();
        }
    }
}

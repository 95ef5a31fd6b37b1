/*
 * Mirrors the device's logging configuration as a list of Variable objects and edits that
 * configuration. Read copies each entry of AllVariables into Variables. The Add, Edit, Move,
 * Remove and Clear methods change EcLoggingVariables directly and call UpdateDependencies, and
 * they leave Variables as it was, so call Read again to see their effect. Every method that
 * returns a value reports true unless an exception is thrown.
 */
using System.Collections.Generic;
using App.Strings;

namespace SolreDor
{
    /// <summary>
    /// Class for handling trace data variables of slave to slave links in ENI core.
    /// </summary>
    public class SyvoLioDeviceTraceData
    {
        #region Variable

        /// <summary>
        /// Dynamic trace data variable.
        /// </summary>
        public class Variable
        {
            /// <summary>
            /// Gets or sets name of variable.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets offset of data is placed in the logging configuration.
            /// </summary>
            public uint BitOffset { get; set; }

            /// <summary>
            /// Gets or sets bit size of variable.
            /// </summary>
            public uint BitSize { get; set; }

            /// <summary>
            /// Gets or sets type of variable.
            /// </summary>
            public string DataType { get; set; }
        }
        #endregion

        /// <summary>
        /// Gets connected Device.
        /// </summary>
        public SyvoLioDevice Device { get; protected set; }

        /// <summary>
        /// Gets list of this trace data in a link.
        /// </summary>
        public List<Variable> Variables { get; protected set; }

        // Constructor
        private SyvoLioDeviceTraceData(SyvoLioDevice c)
        {
            this.Device = c;
            // Only Read fills this list; the edit methods write to the configuration instead.
            this.Variables = new List<Variable>();
        }

        /// <summary>
        /// Create an instance of SyvoLioDeviceTraceData.
        /// </summary>
        /// <param name="device">The EniDevice device is used.</param>
        /// <returns>An instance of SyvoLioDeviceTraceData.</returns>
        public static SyvoLioDeviceTraceData Create(SyvoLioDevice device)
        {
            // Returns null whenever AssertArgument returns true for the device check, so callers
            // must test the result.
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.Text379()))
                return null;

            return new SyvoLioDeviceTraceData(device);
        }

        /// <summary>
        /// Read all links and traces data from the Eni device.
        /// </summary>
        /// <returns>Returns true if all data variables has been read successfully.</returns>
        public bool Read()
        {
            this.Variables.Clear();

            // Each trace data
            foreach (var d in this.Device.ConfigDevice.EcLogging.AllVariables)
            {
                // Fields map across as ProductName to Name, BuildNumber to BitSize and Channel to
                // DataType. BitOffset comes from the logging entry itself, not from its Data.
                this.Variables.Add(new Variable()
                {
                    Name = d.Data.ProductName,
                    BitSize = d.Data.BuildNumber,
                    DataType = d.Data.Channel,
                    BitOffset = d.BitOffset,
                });
            }
            return true;
        }

        /// <summary>
        /// Add a new trace data variable.
        /// </summary>
        /// <param name="variable">New variable to insert.</param>
        /// <returns>Return true if it succeeds. Otherwise, it returns false.</returns>
        public bool AddVariable(Variable variable)
        {
            // Append
            var vars = this.Device.ConfigDevice.EcLogging.EcLoggingVariables;
            // The variable is stored as an EniExport.VersionInfo using the same field mapping as
            // Read, and is appended at the end of EcLoggingVariables. variable.BitOffset has no
            // target here and is not stored.
            var v = new EniExport.VersionInfo()
            {
                ProductName = variable.Name,
                BuildNumber = variable.BitSize,
                Channel = variable.DataType,
            };
            vars.Add(v);

            // Update dependnecies
            this.Device.UpdateDependencies();

            return true;
        }

        /// <summary>
        /// Edit a trace data variable.
        /// </summary>
        /// <param name="idx">Target index to edit.</param>
        /// <param name="name">variable name to replace.</param>
        /// <returns>>Return true if it succeeds. Otherwise, it returns false.</returns>
        public bool EditVariable(int idx, string name)
        {
            // idx indexes EcLoggingVariables and is not range-checked here; only the name changes.
            this.Device.ConfigDevice.EcLogging.EcLoggingVariables[idx].ProductName = name;

            // Update dependnecies
            this.Device.UpdateDependencies();

            return true;
        }

        /// <summary>
        /// Move a trace data variable.
        /// </summary>
        /// <param name="idx">Target index to edit.</param>
        /// <param name="step">Index step to move.</param>
        /// <param name="tryOnly">Set only try to move without arguments error. </param>
        /// <returns>>Return true if it succeeds. Otherwise, it returns false.</returns>
        public bool MoveVariable(int idx, int step, bool tryOnly = false)
        {
            if (tryOnly)
            {
                // Only the target position idx + step is checked against 0 to Count-1, and the
                // configuration is not changed. Example: with 3 variables, idx 2 and step 1 give
                // 3, which is not below 3, so the result is false.
                if ((idx + step) >= 0 && (idx + step) < this.Device.ConfigDevice.EcLogging.EcLoggingVariables.Count)
                    return true;

                return false;
            }

            // Move
            var tmp = this.Device.ConfigDevice.EcLogging.EcLoggingVariables[idx];
            // The two entries swap places and the entries between them stay where they are: with
            // A, B, C, idx 0 and step 2, the order becomes C, B, A. This path has no range check,
            // so callers should test with tryOnly first.
            this.Device.ConfigDevice.EcLogging.EcLoggingVariables[idx] = this.Device.ConfigDevice.EcLogging.EcLoggingVariables[idx + step];
            this.Device.ConfigDevice.EcLogging.EcLoggingVariables[idx + step] = tmp;

            // Update dependnecies
            this.Device.UpdateDependencies();

            return true;
        }

        /// <summary>
        /// Remove a trace data variable.
        /// </summary>
        /// <param name="idx">Target index to remove.</param>
        /// <returns>>Return true if it succeeds. Otherwise, it returns false.</returns>
        public bool RemoveVariable(int idx)
        {
            // Remove
            this.Device.ConfigDevice.EcLogging.EcLoggingVariables.Remove(this.Device.ConfigDevice.EcLogging.EcLoggingVariables[idx]);

            // Update dependnecies
            this.Device.UpdateDependencies();

            // The entry is taken by idx, which must be valid, and is removed before dependencies
            // are refreshed; true is returned once this succeeds.
            return true;
        }

        /// <summary>
        /// Clear all trace data variable.
        /// </summary>
        /// <returns>>Return true if it succeeds. Otherwise, it returns false.</returns>
        public bool ClearVariables()
        {
            // Clear
            if (this.Device.ConfigDevice.EcLogging.EcLoggingVariables.Count > 0)
            {
                // Only a non-empty list is cleared, so an empty list skips UpdateDependencies; the
                // result is true either way.
                this.Device.ConfigDevice.EcLogging.EcLoggingVariables.Clear();
                // Update dependnecies
                this.Device.UpdateDependencies();
            }

            return true;
        }
    }
}

using System;

namespace SolreDor
{
    /// <summary>
    /// Represents an OD-Object entry flags
    /// </summary>
    public class SyvoLioCoeOdFlags
    {
        /// <summary>
        /// Gets or sets a value indicating whether this object/entry is mappable for RxPDOs
        /// </summary>
        public bool RxPdoMapping { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this object/entry is mappable for TxPDOs
        /// </summary>
        public bool TxPdoMapping { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the access right in PreOp
        /// </summary>
        public SyvoLioCoeOdAccessFlags PreOpAccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the access right in SafeOp
        /// </summary>
        public SyvoLioCoeOdAccessFlags SafeOpAccess { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the access right in Op
        /// </summary>
        public SyvoLioCoeOdAccessFlags OpAccess { get; set; }

        /// <summary>
        /// Gets or sets the backup flag, true if the object has the backup attribute set, null if this information shall not be touched because it is not used within the application
        /// </summary>
        public bool? Backup { get; set; }

        /// <summary>
        /// Gets or sets the setting flag, true if the object has the setting attribute set, null if this information shall not be touched because it is not used within the application
        /// </summary>
        public bool? Setting { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            string flagsString = string.Empty;

            flagsString += RxPdoMapping ? "RxPdoMapping" : "-";
            flagsString += TxPdoMapping ? ", TxPdoMapping" : "-";
            flagsString += ", PreOp:";
            flagsString += SyvoLioCoeOdAccessFlagsHelper.GetName(PreOpAccess) + ", ";
            flagsString += SyvoLioCoeOdAccessFlagsHelper.GetName(SafeOpAccess) + ", ";
            flagsString += SyvoLioCoeOdAccessFlagsHelper.GetName(OpAccess);

            return flagsString;
        }
    }
}

using System;
using SolreDor.Xml.Esi;
using SolreDor;

namespace SolreDor
{
    /// <summary>
    /// Defines a variable which holds a number of flags.
    /// </summary>
    public class SyvoLioOdFlags
    {
        /// <summary>
        /// Gets or sets the RxPdoMapping flag.
        /// </summary>
        public Boolean RxPdoMapping { get; set; }

        /// <summary>
        /// Gets or sets the TxPdoMapping flag.
        /// </summary>
        public Boolean TxPdoMapping { get; set; }

        /// <summary>
        /// Gets or sets the PreOpAccess flag.
        /// </summary>
        public SyvoLioOdAccessFlags PreOpAccess { get; set; }

        /// <summary>
        /// Gets or sets the SafeOpAccess flag.
        /// </summary>
        public SyvoLioOdAccessFlags SafeOpAccess { get; set; }
        
        /// <summary>
        /// Gets or sets the OpAccess flag.
        /// </summary>
        public SyvoLioOdAccessFlags OpAccess { get; set; }
        
        /// <summary>
        /// Gets or sets the Backup flag.
        /// </summary>
        public bool? Backup { get; set; }

        /// <summary>
        /// Gets or sets the SdoAccess flag.
        /// </summary>
        public EcEsiInfoOdSdoAccess? SdoAccess { get; set; }

        /// <summary>
        /// Gets or sets the Setting flag.
        /// </summary>
        public bool? Setting { get; set; }

        /// <summary>
        /// Returns the textual representation of the object.
        /// </summary>
        /// <returns>The textual representation of the object.</returns>
        public override String ToString()
        {
            String s;
            String s2;
            String s4;
            String str9;

            s = "";
            s = s + (this.RxPdoMapping ? "R" : "-");
            s = s + (this.TxPdoMapping ? "T" : "-");
            
            s2 = (this.Backup == true) ? "B" : "-";
            s = s + s2;

            s4 = (this.Setting == true) ? "A" : "-";
            s = s +s4;
            
            s = s + " ";

            str9 = SyvoLioOdAccessFlagsHelper.GetName(this.PreOpAccess);
            s = s + str9;
            s = s + "/";

            str9 = SyvoLioOdAccessFlagsHelper.GetName(this.SafeOpAccess);
            s = s + str9;
            s = s + "/";

            str9 = SyvoLioOdAccessFlagsHelper.GetName(this.OpAccess);
            s = s + str9;
            s = s + " ";

            return s;
        }
    }
}

/*
 * The flags of one subitem of a data type in the object dictionary, as the description gives
 * them: access rights, category, PDO and safety mapping, attribute, SDO access, and whether the
 * value is backed up and is a setting.
 */
using SolreDor;
using SolreDor.Xml.Esi;

namespace App.Options
{
    internal class SubItemFlags
    {
        public EcEsiInfoOdAccess Access { get; set; }

        public EcEsiInfoOdCategory? Category { get; set; }

        public EcEsiInfoOdPdoMapping? PdoMapping { get; set; }

        public EcEsiInfoOdSafetyMapping? SafetyMapping { get; set; }

        public uint? Attribute { get; set; }

        public EcEsiInfoOdSdoAccess? SdoAccess { get; set; }

        public bool? Backup { get; set; }

        public bool? Setting { get; set; }

        /// <summary>Takes over the flags of the description; the info is not needed for them.</summary>
        public void Load(EcSerializationInfo info, EcEsiInfoOdFlags flags)
        {
            this.Access = flags.Access;
            this.Category = flags.Category;
            this.PdoMapping = flags.PdoMapping;
            this.SafetyMapping = flags.SafetyMapping;
            this.Attribute = flags.Attribute;
            this.SdoAccess = flags.SdoAccess;
            this.Backup = flags.Backup;
            this.Setting = flags.Setting;
        }
    }
}

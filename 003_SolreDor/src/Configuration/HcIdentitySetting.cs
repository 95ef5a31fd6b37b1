using System;
using App.Layout;

namespace Configuration
{
    /// <summary>
    /// The identification value of a hot connect group: the value the head slave of the group
    /// must return when it is identified.
    /// </summary>
    internal class HcIdentitySetting
    {
        public HcIdentitySetting(DcConfig aConfig)
        {
            Config = aConfig;
        }

        /// <summary>The group configuration this setting belongs to.</summary>
        public DcConfig Config { get; private set; }

        public UInt16 IdentityValue { get; set; }

        public UInt16 a()
        {
            return IdentityValue;
        }

        public void A(UInt16 value)
        {
            IdentityValue = value;
        }

        public UInt16 Identification()
        {
            return IdentityValue;
        }

        public void Identification(UInt16 value)
        {
            IdentityValue = value;
        }
    }
}

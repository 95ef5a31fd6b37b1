using System;
using System.Collections.Generic;
using EniExport;
using SolreDor;
using SolreDor.Xml.Esi;

namespace App.Options
{
    /// <summary>
    /// A device profile of a slave (ESI Profile element): profile number, channel count,
    /// diagnosis texts in the language of the configuration, and the object dictionary model
    /// (null until one is assigned).
    /// </summary>
    internal class ProfileInfo
    {
        private readonly EcEsiInfoProfile esiProfile;
        private readonly string languageTag;
        private OdMap dictionary;

        public ProfileInfo(EcEsiInfoProfile esiProfile, string languageTag)
        {
            this.esiProfile = esiProfile;
            this.languageTag = languageTag;
        }

        /// <summary>One ProfileInfo per ESI profile, in the order of <paramref name="profiles"/>.</summary>
        public static List<ProfileInfo> A(EcSerializationInfo info, object profiles)
        {
            List<ProfileInfo> list = new List<ProfileInfo>();
            IEnumerable<EcEsiInfoProfile> esiProfiles = profiles as IEnumerable<EcEsiInfoProfile>;
            if (esiProfiles == null)
            {
                return list;
            }
            foreach (EcEsiInfoProfile esiProfile in esiProfiles)
            {
                list.Add(new ProfileInfo(esiProfile, info != null ? info.LanguageTag : null));
            }
            return list;
        }

        /// <summary>Profile number.</summary>
        public EcEsiInfoProfileNo a()
        {
            return esiProfile.ProfileNo;
        }

        /// <summary>Number of channels of the profile, null when the description gives none.</summary>
        public uint? B()
        {
            return esiProfile.ChannelCount;
        }

        /// <summary>Diagnosis texts by message number.</summary>
        public Dictionary<uint, string> b()
        {
            Dictionary<uint, string> messages = new Dictionary<uint, string>();
            if (esiProfile.DiagMessages != null)
            {
                foreach (KeyValuePair<uint, EcEsiText> message in esiProfile.DiagMessages)
                {
                    messages[message.Key] = message.Value != null ? message.Value.Get(languageTag) : null;
                }
            }
            return messages;
        }

        /// <summary>The ESI profile this profile was read from.</summary>
        public EcEsiInfoProfile c()
        {
            return esiProfile;
        }

        /// <summary>Object dictionary model of the profile.</summary>
        public OdMap A()
        {
            return dictionary;
        }

        public void A(OdMap value)
        {
            dictionary = value;
        }

        /// <summary>Object dictionary model of the profile (A).</summary>
        public OdMap Map
        {
            get { return dictionary; }
        }
    }
}

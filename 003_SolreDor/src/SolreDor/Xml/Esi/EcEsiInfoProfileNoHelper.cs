/*
 * Converts between EcEsiInfoProfileNo values and text: GetName returns string-table text for the
 * two known profiles, and Parse reads a number and maps it to a profile.
 */
namespace SolreDor.Xml.Esi
{
    using App.Strings;

    /// <summary>
    /// Extension methods for EcEsiInfoProfileNo
    /// </summary>
    public static class EcEsiInfoProfileNoHelper
    {
        public static string GetName(this EcEsiInfoProfileNo input)
        {
            switch (input)
            {
                case EcEsiInfoProfileNo.ECia402:
                    return StringTable.GetString1052();
                case EcEsiInfoProfileNo.EMdp5001:
                    return StringTable.GetString1053();
            }

            // Any other value, ENoProfile included, falls through to this fallback entry.
            return StringTable.GetString22();
        }

        public static EcEsiInfoProfileNo Parse(this EcEsiInfoProfileNo input, string value)
        {
            EcEsiInfoProfileNo result = EcEsiInfoProfileNo.ENoProfile;

            var number = EcXmlUtility.ParseUint(value);
            // For example, "402" gives ECia402 and "5001" gives EMdp5001; any other number leaves
            // ENoProfile.
            switch (number)
            {
                case 402:
                    result = EcEsiInfoProfileNo.ECia402;
                    break;
                case 5001:
                    result = EcEsiInfoProfileNo.EMdp5001;
                    break;
            }

            return result;
        }
    }
}

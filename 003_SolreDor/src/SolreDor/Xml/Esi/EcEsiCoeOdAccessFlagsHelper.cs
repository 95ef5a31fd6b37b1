namespace SolreDor.Xml.Esi
{
    internal static class EcEsiCoeOdAccessFlagsHelper
    {
        /// <summary>
        /// Access name as the ESI object dictionary writes it (see <see cref="EcEsiOdAccessFlagsHelper"/>).
        /// </summary>
        public static string GetName(EcEsiCoeOdAccessFlags flags)
        {
            switch (flags)
            {
                case EcEsiCoeOdAccessFlags.EReadOnly:
                    return EcEsiOdAccessFlags.EReadOnly.GetName();
                case EcEsiCoeOdAccessFlags.EWriteOnly:
                    return EcEsiOdAccessFlags.EWriteOnly.GetName();
                case EcEsiCoeOdAccessFlags.EReadWrite:
                    return EcEsiOdAccessFlags.EReadWrite.GetName();
            }
            return default(EcEsiOdAccessFlags).GetName();
        }
    }
}

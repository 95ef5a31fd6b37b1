/*
 * Declares two public enums with explicit values: tree view kinds numbered 0 to 4, and frame
 * kinds.
 */
namespace SolreDor
{
    namespace Xml.Esi
    {
        public enum EEsiTreeviewType
        {
            EUndef = 0,
            ESlotgroup = 1,
            ESlot = 2,
            ESlotcompact = 3,
            EPdo = 4,
        }
        public enum EEsiEoeFrameType
        {
            /// <summary>
            /// Because EUnknown is -1, default(EEsiEoeFrameType) is EFragmentRequest, and no member
            /// has the value 3.
            /// </summary>
            EUnknown = -1,
            EFragmentRequest = 0,
            ETimestampResponse = 1,
            EIpParameterRequest = 2,
            ESetMacAddressFilterRequest = 4,
        }
    }
}

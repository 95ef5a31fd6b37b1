namespace App.Configuration
{
    /// <summary>
    /// Type of an EoE frame exchanged between master and slave; the values are those of the
    /// description's EoeType, so the description and patch enums convert to it by number.
    /// </summary>
    internal enum EoeFrameType
    {
        Unknown = -1,
        FragmentRequest = 0,
        TimestampResponse = 1,
        IpParameterRequest = 2,
        SetMacAddressFilterRequest = 4,
    }
}

/*
 * Declares option and protocol enums; members without explicit values count up from zero, so a
 * zeroed field holds the first member. Only AccessFlags is marked as a bit set.
 */
namespace App.Options
{
    enum SortOrder
    {
        Ascending,
        Descending,
        Natural,
        Reverse
    }

    enum DisplayMode
    {
        Compact,
        Detailed,
        Summary
    } // end enum DisplayMode

    enum FilterKind
    {
        Include,
        Exclude,
        Exact,
        Partial
    }

    enum RetryPolicy
    {
        Never,
        Once,
        Limited,
        Endless,
        Adaptive
    }

    enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Warning,
        Fatal
    }
} // end namespace App.Options

namespace App.Layout
{

    /// <summary>
    /// Values are sparse and mix decimal and hex: Reject 0x86 is 134, just before Shutdown at 135,
    /// and 0 matches no member.
    /// </summary>
    enum ProtocolCode : ushort
    {
        Ping = 1,
        Pong = 0x2,
        Connect = 15,
        Accept = 16,
        Close = 24,
        Reject = 0x86,
        Shutdown = 135,
    }

    enum ChannelKind : byte
    {
        Input=1,
        Output=0x2,
        /// <summary>
        /// Mixed equals Input | Output numerically (1 | 2 = 3), yet this enum has no Flags
        /// attribute.
        /// </summary>
        Mixed=3,
        Bypass=4
    }

    enum ResultCode
    {
        Success,
        Pending,
        Busy,
        Waiting,
        Failed,
        Aborted,
        Timeout,
        Expired,
        Denied,
        Refused,
        Invalid,
        Malformed,
        Missing,
        Absent,
        Unknown
    }

    enum ErrorCode
    {
        Reset = 10,
        Faulted = 0xb,
        Halted = 0xc,
        Stalled = 0xd,
        Overflow = 0xbb,
        /// <summary>
        /// Unset at -1 needs a signed underlying type; Overflow 0xbb is 187.
        /// </summary>
        Unset = -1
    }

    enum PriorityLevel
    {
        Lowest,
        Low,
        Normal,
        High,
        Critical
    } // end enum PriorityLevel

    enum ToggleState
    {
        Off,
        On
    }

    /// <summary>
    /// Each member is one distinct bit from 1 to 128, so any combination fits in a byte, e.g. Read
    /// | Write | Lock is 131.
    /// </summary>
    [System.Flags]
    enum AccessFlags : byte
    {
        Read = 0b_1,
        Write = 0b_0000_0010,
        Execute = 0b0000100,
        Delete = 0b0000_1000,
        Append = 0b_0001_0000,
        Modify = 0B_0010_0000,
        Share = 0B_0100_0000,
        Lock = 0B_1000_0000
    }

    enum ModeKind
    {
        Manual,
        Automatic,
        Hybrid
    }
}

/*
 * Counts a layout pass reports besides the image itself: slaves with a reference (status) module
 * and slaves whose DC mailbox state settings are enabled.
 */
namespace SyvoLioInitDefinitions
{
    internal class LayoutStatistics
    {
        public uint AttributeSlaveCount { get; private set; }

        public uint MailboxStateSlaveCount { get; private set; }

        public void Reset()
        {
            AttributeSlaveCount = 0u;
            MailboxStateSlaveCount = 0u;
        }

        public void SetAttributeSlaveCount(uint count)
        {
            AttributeSlaveCount = count;
        }

        public void SetMailboxStateSlaveCount(uint count)
        {
            MailboxStateSlaveCount = count;
        }
    }
}

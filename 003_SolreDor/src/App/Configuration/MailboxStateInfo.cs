/*
 * How the master learns that a slave's input mailbox is full: by polling the mailbox, or by a
 * bit of the mailbox state field that a cyclic logical command reads. The layout pass numbers
 * the slaves that use the state field; Index is the bit of the slave in that field.
 */
using App.Layout;

namespace App.Configuration
{
    internal class MailboxStateInfo
    {
        private readonly EoeConfigWrapper mailbox;

        public MailboxStateInfo(EoeConfigWrapper mailbox)
        {
            this.mailbox = mailbox;
        }

        /// <summary>The bit of the slave in the mailbox state field; null when it has none.</summary>
        public uint? Index { get; set; }

        /// <summary>The slave's mailbox state is read through the state field instead of by polling.</summary>
        public bool IsEnabled
        {
            get
            {
                return this.mailbox.StateSupported && this.mailbox.A().b().e() == ToggleState.Off;
            }
        }

        /// <summary>The bit of the slave in the mailbox state field (Index).</summary>
        public uint? b()
        {
            return this.Index;
        }

        public void a(uint? value)
        {
            this.Index = value;
        }
    }
}

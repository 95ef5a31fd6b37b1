namespace Configuration
{
    /// <summary>
    /// Use of an FMMU as the device description gives it. The numbers follow the description's
    /// FMMU types (0 undefined, 1 outputs, 2 inputs, 3 mailbox state), so a value can be cast to
    /// and from the other FMMU type enums. The callers know each use under several names.
    /// </summary>
    internal enum AttributeKind
    {
        Undefined = 0,

        /// <summary>Maps the outputs: the master writes them (FMMU direction write).</summary>
        Outputs = 1,
        a = Outputs,
        Output = Outputs,
        Write = Outputs,

        /// <summary>Maps the inputs: the master reads them (FMMU direction read).</summary>
        Inputs = 2,
        B = Inputs,
        C = Inputs,
        Input = Inputs,
        Read = Inputs,

        /// <summary>Maps the mailbox state bit of the input mailbox, polled in the cyclic frame.</summary>
        MailboxState = 3,
        b = MailboxState,
        Reference = MailboxState,
        StatusMonitoring = MailboxState,
        ReadWrite = MailboxState
    }
}

namespace DraneZa.Logger
{
    /// <summary>
    /// Severity of a log message, from the most verbose to the most severe.
    /// A logger only writes messages whose level is at least the level set with
    /// <see cref="LogManager.SetLogLevel"/>.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Internal,
        Information,
        Warning,
        EError
    }
}

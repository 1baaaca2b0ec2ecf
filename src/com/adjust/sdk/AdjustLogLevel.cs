/*
 * Adjust SDK log levels, from 1 for Verbose to 7 for Suppress.
 */
namespace com.adjust.sdk
{
    public enum AdjustLogLevel {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress
    }
}

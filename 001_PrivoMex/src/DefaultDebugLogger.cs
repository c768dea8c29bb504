namespace PrivoMex;

public class DefaultDebugLogger : IDebugLogger
{
    /// <summary>
    /// Accepts any message, including null, and discards it without side effects.
    /// </summary>
    public void LogDebugMessage(string message)
    {
        // Do nothing in the default implementation
    }
}

public interface IDebugLogger
{
    void LogDebugMessage(string message);
}

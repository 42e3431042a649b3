using System.Collections.Concurrent;

namespace PelteDor.Web.Logging;

/// <summary>
/// Process-wide throttle for chat alerts: the same key and message may pass at most max times
/// within the window, so a repeating error does not flood the chat.
/// </summary>
public static class TelegramAlertGate
{
    private static readonly ConcurrentDictionary<string, Queue<DateTime>> SentAt = new();

    public static bool ShouldSend(string key, string message, TimeSpan window, int max)
    {
        var now = DateTime.UtcNow;
        var times = SentAt.GetOrAdd($"{key}\n{message}", _ => new Queue<DateTime>());
        lock (times)
        {
            while (times.Count > 0 && now - times.Peek() >= window)
                times.Dequeue();
            if (times.Count >= max)
                return false;
            times.Enqueue(now);
            return true;
        }
    }
}

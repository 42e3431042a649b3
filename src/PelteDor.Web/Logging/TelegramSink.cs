using System.Net;
using System.Net.Http.Json;
using Serilog.Core;
using Serilog.Events;

namespace PelteDor.Web.Logging;

/// <summary>
/// Serilog sink that posts each event it receives to a Telegram chat; Program.cs adds it with an
/// Error minimum level. Sending is fire-and-forget, so logging never waits on the network, and the
/// same message goes out at most once every 10 minutes.
/// </summary>
public class TelegramSink : ILogEventSink
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(10) };
    private static readonly TimeSpan Window = TimeSpan.FromMinutes(10);

    private readonly string _botToken;
    private readonly string _chatId;
    private readonly string _apiBaseUrl;

    public TelegramSink(string botToken, string chatId, string apiBaseUrl = "https://api.telegram.org")
    {
        _botToken = botToken;
        _chatId = chatId;
        _apiBaseUrl = apiBaseUrl;
    }

    public void Emit(LogEvent logEvent)
    {
        var message = logEvent.RenderMessage();
        if (!TelegramAlertGate.ShouldSend("telegram:sink", message, Window, 1))
            return;

        var text = $"<b>🚨 {logEvent.Level}</b> <code>{logEvent.Timestamp:yyyy-MM-dd HH:mm:ss zzz}</code>\n\n" +
                   WebUtility.HtmlEncode(message);
        if (logEvent.Exception != null)
        {
            var exception = logEvent.Exception.ToString();
            // Telegram rejects messages over 4096 characters.
            if (exception.Length > 3000)
                exception = exception[..3000];
            text += $"\n\n<pre>{WebUtility.HtmlEncode(exception)}</pre>";
        }

        _ = SendAsync(text);
    }

    private async Task SendAsync(string text)
    {
        try
        {
            await Http.PostAsJsonAsync(
                $"{_apiBaseUrl}/bot{_botToken}/sendMessage",
                new { chat_id = _chatId, text, parse_mode = "HTML", disable_web_page_preview = true });
        }
        catch
        {
            // A failing chat must not throw into the logging pipeline.
        }
    }
}

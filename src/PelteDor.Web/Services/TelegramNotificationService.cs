using System.Net.Http.Json;

namespace PelteDor.Web.Services;

public interface ITelegramNotificationService
{
    /// <summary>True when a bot token and a chat id are configured.</summary>
    bool IsConfigured { get; }

    /// <summary>
    /// Sends HTML-formatted text to the business chat (Telegram:ChatId); false when not configured
    /// or refused.
    /// </summary>
    Task<bool> SendMessageAsync(string text, CancellationToken ct = default);

    /// <summary>
    /// Sends an alert to the system chat (Telegram:SystemChatId, else Telegram:ChatId). The title
    /// and message are escaped, so they may hold any text.
    /// </summary>
    Task<bool> SendErrorAsync(string title, string message, CancellationToken ct = default);
}

/// <summary>
/// Calls the Telegram Bot API sendMessage method through a typed HttpClient. Failures are logged
/// and reported as false, never thrown, so a chat outage does not break the caller.
/// </summary>
public class TelegramNotificationService : ITelegramNotificationService
{
    private readonly HttpClient _http;
    private readonly ILogger<TelegramNotificationService> _logger;
    private readonly string? _botToken;
    private readonly string? _chatId;
    private readonly string? _systemChatId;
    private readonly string _apiBaseUrl;

    public TelegramNotificationService(HttpClient http, IConfiguration configuration, ILogger<TelegramNotificationService> logger)
    {
        _http = http;
        _logger = logger;
        _botToken = configuration["Telegram:BotToken"];
        _chatId = configuration["Telegram:ChatId"];
        _systemChatId = configuration["Telegram:SystemChatId"];
        _apiBaseUrl = ApiBaseUrl(configuration);
    }

    /// <summary>Telegram:ApiBaseUrl (a local stand-in in development), else the real Bot API.</summary>
    public static string ApiBaseUrl(IConfiguration configuration)
        => (configuration["Telegram:ApiBaseUrl"] is { Length: > 0 } url ? url : "https://api.telegram.org").TrimEnd('/');

    public bool IsConfigured => !string.IsNullOrWhiteSpace(_botToken) && !string.IsNullOrWhiteSpace(_chatId);

    public Task<bool> SendMessageAsync(string text, CancellationToken ct = default)
        => SendAsync(_chatId, text, ct);

    public Task<bool> SendErrorAsync(string title, string message, CancellationToken ct = default)
    {
        var text = $"<b>{System.Net.WebUtility.HtmlEncode(title)}</b>\n\n<pre>{System.Net.WebUtility.HtmlEncode(message)}</pre>";
        return SendAsync(string.IsNullOrWhiteSpace(_systemChatId) ? _chatId : _systemChatId, text, ct);
    }

    private async Task<bool> SendAsync(string? chatId, string text, CancellationToken ct)
    {
        if (string.IsNullOrWhiteSpace(_botToken) || string.IsNullOrWhiteSpace(chatId))
            return false;

        try
        {
            var response = await _http.PostAsJsonAsync(
                $"{_apiBaseUrl}/bot{_botToken}/sendMessage",
                new { chat_id = chatId, text, parse_mode = "HTML", disable_web_page_preview = true },
                ct);
            if (response.IsSuccessStatusCode)
                return true;

            _logger.LogWarning("Telegram sendMessage failed with status {StatusCode}", response.StatusCode);
            return false;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            _logger.LogWarning(ex, "Telegram sendMessage failed");
            return false;
        }
    }
}

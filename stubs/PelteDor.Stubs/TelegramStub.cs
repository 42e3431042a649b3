// Local stand-in for the Telegram Bot API's sendMessage, recording what was sent, for development and tests.
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace PelteDor.Stubs;

public sealed record TelegramMessage(long MessageId, string Token, string ChatId, string Text,
    string? ParseMode, bool? DisableWebPagePreview, DateTimeOffset Time);

/// <summary>Messages received by this app instance; optionally appended to <c>Telegram:LogFile</c> as JSON lines.</summary>
public sealed class TelegramStore(IConfiguration config)
{
    private readonly Lock _gate = new();
    private readonly List<TelegramMessage> _messages = [];
    private long _lastId;

    public TelegramMessage Add(string token, string chatId, string text, string? parseMode, bool? disablePreview)
    {
        lock (_gate)
        {
            var message = new TelegramMessage(++_lastId, token, chatId, text, parseMode, disablePreview, DateTimeOffset.UtcNow);
            _messages.Add(message);
            if (config["Telegram:LogFile"] is { Length: > 0 } path)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
                File.AppendAllText(path, JsonSerializer.Serialize(message, StubApp.JsonOptions) + "\n");
            }
            return message;
        }
    }

    public IReadOnlyList<TelegramMessage> List(string? chatId = null)
    {
        lock (_gate)
            return _messages.Where(m => chatId is null || m.ChatId == chatId).ToList();
    }

    public void Clear()
    {
        lock (_gate)
            _messages.Clear();
    }
}

public static class TelegramStub
{
    private const int MaxTextLength = 4096;
    private static readonly Regex Entity = new(@"\G&(#[0-9]+|#x[0-9a-fA-F]+|[a-zA-Z]+);");
    private static readonly HashSet<string> HtmlTags =
        ["b", "strong", "i", "em", "u", "ins", "s", "strike", "del", "span", "tg-spoiler", "a", "code", "pre", "blockquote", "tg-emoji"];

    public static void Map(WebApplication app)
    {
        app.MapPost("/bot{token}/sendMessage", SendMessage);
        app.MapGet("/telegram/messages", (string? chat_id, TelegramStore store) => StubApp.Json(store.List(chat_id)));
        app.MapDelete("/telegram/messages", (TelegramStore store) =>
        {
            store.Clear();
            return Results.NoContent();
        });
    }

    private static async Task<IResult> SendMessage(string token, HttpRequest req, TelegramStore store, IConfiguration config, ILoggerFactory logs)
    {
        var expectedToken = config["Telegram:BotToken"];
        if (!string.IsNullOrEmpty(expectedToken) && token != expectedToken)
            return Fail(401, "Unauthorized");

        // Like the Bot API: parameters from the query string, a form (urlencoded or multipart) or a JSON object.
        var fields = req.Query.ToDictionary(p => p.Key, p => (string?)p.Value.ToString());
        if (req.HasFormContentType)
        {
            foreach (var (key, value) in await req.ReadFormAsync())
                fields[key] = value.ToString();
        }
        else if (req.HasJsonContentType())
        {
            try
            {
                using var doc = await JsonDocument.ParseAsync(req.Body);
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    return Fail(400, "Bad Request: can't parse JSON object");
                foreach (var p in doc.RootElement.EnumerateObject())
                    fields[p.Name] = p.Value.ValueKind switch
                    {
                        JsonValueKind.String => p.Value.GetString(),
                        JsonValueKind.Null => null,
                        _ => p.Value.GetRawText(),
                    };
            }
            catch (JsonException)
            {
                return Fail(400, "Bad Request: can't parse JSON object");
            }
        }

        var chatId = fields.GetValueOrDefault("chat_id")?.Trim();
        var text = fields.GetValueOrDefault("text");
        var parseMode = fields.GetValueOrDefault("parse_mode") is { Length: > 0 } pm ? pm : null;
        bool? disablePreview = bool.TryParse(fields.GetValueOrDefault("disable_web_page_preview"), out var d) ? d : null;

        if (string.IsNullOrEmpty(chatId))
            return Fail(400, "Bad Request: chat_id is empty");
        if (string.IsNullOrWhiteSpace(text))
            return Fail(400, "Bad Request: message text is empty");
        if (parseMode is not null && !new[] { "HTML", "Markdown", "MarkdownV2" }.Contains(parseMode, StringComparer.OrdinalIgnoreCase))
            return Fail(400, "Bad Request: unsupported parse_mode");

        var visibleLength = text.Length;
        if (string.Equals(parseMode, "HTML", StringComparison.OrdinalIgnoreCase) && CheckHtml(text, out visibleLength) is { } htmlError)
            return Fail(400, "Bad Request: can't parse entities: " + htmlError);
        if (visibleLength > MaxTextLength)
            return Fail(400, "Bad Request: message is too long");

        var message = store.Add(token, chatId, text, parseMode, disablePreview);
        logs.CreateLogger("TelegramStub").LogInformation("Telegram message {MessageId} to chat {ChatId}: {Text}",
            message.MessageId, chatId, text);

        return StubApp.Json(new
        {
            ok = true,
            result = new
            {
                message_id = message.MessageId,
                from = new { id = long.TryParse(token.Split(':')[0], out var botId) ? botId : 0, is_bot = true, first_name = "PelteDor Stub Bot" },
                chat = long.TryParse(chatId, out var numericId)
                    ? new { id = (object)numericId, type = numericId > 0 ? "private" : chatId.StartsWith("-100") ? "supergroup" : "group" }
                    : new { id = (object)chatId, type = "channel" },
                date = message.Time.ToUnixTimeSeconds(),
                text,
            },
        });
    }

    private static IResult Fail(int code, string description) =>
        StubApp.Json(new { ok = false, error_code = code, description }, code);

    /// <summary>
    /// The part of Telegram's HTML rules that most often breaks real messages: every '&lt;' must open or
    /// close a supported tag, and tags must nest. Returns an error, or null with the length without markup.
    /// </summary>
    private static string? CheckHtml(string text, out int visibleLength)
    {
        visibleLength = 0;
        var open = new Stack<string>();
        for (var i = 0; i < text.Length;)
        {
            if (text[i] != '<')
            {
                var entity = Entity.Match(text, i); // an entity such as &lt; counts as one character
                i += entity.Success ? entity.Length : 1;
                visibleLength++;
                continue;
            }
            var offset = Encoding.UTF8.GetByteCount(text.AsSpan(0, i));
            var end = text.IndexOf('>', i);
            if (end < 0)
                return $"Unclosed start tag at byte offset {offset}";
            var inner = text[(i + 1)..end];
            var closing = inner.StartsWith('/');
            var name = (closing ? inner[1..] : inner).Split([' ', '\t', '\n', '\r'], 2)[0].ToLowerInvariant();
            if (!HtmlTags.Contains(name))
                return closing ? $"Unexpected end tag at byte offset {offset}" : $"Unsupported start tag \"{name}\" at byte offset {offset}";
            if (!closing)
                open.Push(name);
            else if (!open.TryPop(out var expected) || expected != name)
                return $"Unmatched end tag at byte offset {offset}, expected \"</{expected}>\", found \"</{name}>\"";
            i = end + 1;
        }
        return open.TryPeek(out var unclosed) ? $"Can't find end tag corresponding to start tag \"{unclosed}\"" : null;
    }
}

/*
 * Builds the HTML text for inquiry alerts and hands it to ITelegramNotificationService, which
 * sends it to the business chat. Every caller-supplied string is encoded before it goes into the
 * markup, while the fixed tags and labels are left as they are.
 */
using System.Net;
using PelteDor.Application.Services;

namespace PelteDor.Web.Services;

/// <summary>
/// Posts new inquiries and their status changes to the business Telegram chat. User-entered text is
/// HTML-escaped because the message is sent with HTML parsing.
/// </summary>
public class TelegramInquiryNotificationService : IInquiryNotificationService
{
    private readonly ITelegramNotificationService _telegram;

    public TelegramInquiryNotificationService(ITelegramNotificationService telegram)
    {
        _telegram = telegram;
    }

    public Task NotifyCreatedAsync(
        int inquiryId,
        string name,
        string phone,
        string serviceType,
        string message,
        string? ipAddress,
        DateTime createdAtUtc,
        CancellationToken ct = default)
    {
        // The optional IP line appears only when an address is given, and the message body comes
        // last, after a blank line.
        var text =
            $"<b>📩 새 상담 문의 #{inquiryId}</b>\n\n" +
            $"이름: {Escape(name)}\n" +
            $"연락처: {Escape(phone)}\n" +
            $"분야: {Escape(serviceType)}\n" +
            $"접수: <code>{ToKoreaTime(createdAtUtc):yyyy-MM-dd HH:mm}</code>\n" +
            (string.IsNullOrWhiteSpace(ipAddress) ? "" : $"IP: <code>{Escape(ipAddress)}</code>\n") +
            $"\n{Escape(message)}";
        return _telegram.SendMessageAsync(text, ct);
    }

    public Task NotifyStatusChangedAsync(
        int inquiryId,
        string name,
        string phone,
        string serviceType,
        string previousStatus,
        string newStatus,
        string? changedBy = null,
        CancellationToken ct = default)
    {
        var text =
            $"<b>🔄 문의 #{inquiryId} 상태 변경</b>\n\n" +
            $"이름: {Escape(name)}\n" +
            $"연락처: {Escape(phone)}\n" +
            $"분야: {Escape(serviceType)}\n" +
            $"상태: <code>{Escape(previousStatus)}</code> → <code>{Escape(newStatus)}</code>" +
            (string.IsNullOrWhiteSpace(changedBy) ? "" : $"\n처리자: {Escape(changedBy)}");
        // The bool from SendMessageAsync (false when Telegram is not configured or refuses the
        // message) is dropped by returning it as a plain Task, so callers see no failure.
        return _telegram.SendMessageAsync(text, ct);
    }

    /// <summary>
    /// Null becomes an empty string, and characters such as &lt; and &amp; are turned into entities
    /// so that Telegram's HTML parsing cannot read user text as tags.
    /// </summary>
    private static string Escape(string? value) => WebUtility.HtmlEncode(value ?? "");

    /// <summary>
    /// Korea time is taken as a fixed UTC+9 with no daylight saving, so 15:30 UTC is shown as 00:30
    /// on the next day.
    /// </summary>
    private static DateTime ToKoreaTime(DateTime utc) => utc.AddHours(9);
}

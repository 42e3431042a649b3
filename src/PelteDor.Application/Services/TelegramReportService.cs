/*
 * Gathers counts and revenue from the inquiry, client, tax filing schedule and revenue services
 * into daily and weekly report records, then turns those records into Korean message text with
 * HTML tags. The build methods only read through the services and await one call at a time. The
 * format methods are static and depend only on the record passed in, so a caller builds a report
 * first and then formats it.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Application.Services;

public record TelegramDailyReport(
    DateOnly Date,
    int NewInquiries,
    int PendingInquiries,
    int NewClients,
    int PendingTaxFilings,
    int PendingPayments);

public record TelegramWeeklyReport(
    DateOnly WeekStart,
    DateOnly WeekEnd,
    int NewInquiries,
    int NewClients,
    int UpcomingTaxFilings,
    decimal RevenueThisWeek);

public class TelegramReportService
{
    private readonly InquiryService _inquiryService;
    private readonly ClientService _clientService;
    private readonly TaxFilingScheduleService _taxFilingScheduleService;
    private readonly RevenueTrackingService _revenueTrackingService;

    public TelegramReportService(
        InquiryService inquiryService,
        ClientService clientService,
        TaxFilingScheduleService taxFilingScheduleService,
        RevenueTrackingService revenueTrackingService)
    {
        _inquiryService = inquiryService;
        _clientService = clientService;
        _taxFilingScheduleService = taxFilingScheduleService;
        _revenueTrackingService = revenueTrackingService;
    }

    public async Task<TelegramDailyReport> BuildDailyReportAsync(DateOnly date, CancellationToken ct = default)
    {
        // The day runs from 00:00 to 23:59:59.9999999 marked as UTC, so it covers the calendar day
        // in UTC, not in local time.
        var start = date.ToDateTime(TimeOnly.MinValue, DateTimeKind.Utc);
        var end = date.ToDateTime(TimeOnly.MaxValue, DateTimeKind.Utc);

        var newInquiries = await _inquiryService.CountByDateRangeAsync(start, end, ct);
        // Pending inquiries, filings and payments are current totals across all dates; only new
        // inquiries and new clients are limited to the given day.
        var pendingInquiries = await _inquiryService.CountByStatusAsync(InquiryStatusMapper.StatusNew, ct);
        var newClients = await _clientService.CountCreatedAtRangeAsync(start, end, ct);
        var pendingTaxFilings = await _taxFilingScheduleService.GetPendingCountAsync(ct);
        var pendingPayments = await _revenueTrackingService.GetPendingPaymentsAsync(ct);

        return new TelegramDailyReport(
            date,
            newInquiries,
            pendingInquiries,
            newClients,
            pendingTaxFilings,
            pendingPayments.Count());
    }

    public async Task<TelegramWeeklyReport> BuildWeeklyReportAsync(DateOnly weekStart, CancellationToken ct = default)
    {
        // For a weekStart of 2026-03-02 the week ends on 2026-03-08, and upcomingEnd falls at the
        // end of 2026-03-15, one week past the report week.
        var weekEnd = weekStart.AddDays(6);
        var start = weekStart.ToDateTime(TimeOnly.MinValue, DateTimeKind.Utc);
        var end = weekEnd.ToDateTime(TimeOnly.MaxValue, DateTimeKind.Utc);
        var upcomingEnd = weekEnd.AddDays(7).ToDateTime(TimeOnly.MaxValue, DateTimeKind.Utc);

        // Revenue is fetched first; the other values are awaited in argument order while the
        // record is built.
        var revenue = await _revenueTrackingService.GetTotalRevenueAsync(start, end, ct);

        // Upcoming filings are the repository's 14-day list, filtered again to due dates from the
        // week's start through upcomingEnd, so both limits apply.
        return new TelegramWeeklyReport(
            weekStart,
            weekEnd,
            await _inquiryService.CountByDateRangeAsync(start, end, ct),
            await _clientService.CountCreatedAtRangeAsync(start, end, ct),
            (await _taxFilingScheduleService.GetUpcomingDuesAsync(14, ct))
                .Count(x => x.DueDate >= start && x.DueDate <= upcomingEnd),
            revenue);
    }

    public static string FormatDailyMessage(TelegramDailyReport report)
    {
        // Every interpolated value is a number or a date, so no stored text ends up inside the
        // bold and code tags.
        return
            $"<b>📊 일간 리포트</b>\n\n" +
            $"기준일: <code>{report.Date:yyyy-MM-dd}</code>\n" +
            $"신규 문의: <code>{report.NewInquiries}</code>\n" +
            $"처리 대기 문의: <code>{report.PendingInquiries}</code>\n" +
            $"신규 고객: <code>{report.NewClients}</code>\n" +
            $"신고 대기: <code>{report.PendingTaxFilings}</code>\n" +
            $"미수 청구: <code>{report.PendingPayments}</code>";
    }

    public static string FormatWeeklyMessage(TelegramWeeklyReport report)
    {
        // N0 rounds revenue to whole units with the current culture's group separator; for
        // example, 1234567.4 becomes ₩1,234,567 under a culture that uses commas.
        return
            $"<b>📈 주간 리포트</b>\n\n" +
            $"기간: <code>{report.WeekStart:yyyy-MM-dd}</code> ~ <code>{report.WeekEnd:yyyy-MM-dd}</code>\n" +
            $"신규 문의: <code>{report.NewInquiries}</code>\n" +
            $"신규 고객: <code>{report.NewClients}</code>\n" +
            $"다가오는 신고: <code>{report.UpcomingTaxFilings}</code>\n" +
            $"주간 매출: <code>₩{report.RevenueThisWeek:N0}</code>";
    }
}

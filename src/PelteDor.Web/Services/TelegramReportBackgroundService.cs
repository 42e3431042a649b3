using PelteDor.Application.Services;

namespace PelteDor.Web.Services;

/// <summary>
/// Sends the daily report every morning at 09:00 Korea time, covering the previous day, and on
/// Mondays also the weekly report for the previous Monday-to-Sunday week. Does nothing when
/// Telegram is not configured. Telegram:ReportEvery (a time span, for a trial run) sends both
/// reports that often instead.
/// </summary>
public class TelegramReportBackgroundService : BackgroundService
{
    private static readonly TimeSpan KoreaOffset = TimeSpan.FromHours(9);
    private static readonly TimeOnly SendTime = new(9, 0);

    private readonly IServiceScopeFactory _scopeFactory;
    private readonly ILogger<TelegramReportBackgroundService> _logger;
    private readonly TimeSpan? _every;

    public TelegramReportBackgroundService(IServiceScopeFactory scopeFactory, ILogger<TelegramReportBackgroundService> logger, IConfiguration configuration)
    {
        _scopeFactory = scopeFactory;
        _logger = logger;
        _every = configuration.GetValue<TimeSpan?>("Telegram:ReportEvery");
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        using (var scope = _scopeFactory.CreateScope())
        {
            if (!scope.ServiceProvider.GetRequiredService<ITelegramNotificationService>().IsConfigured)
                return;
        }

        while (!stoppingToken.IsCancellationRequested)
        {
            var now = DateTimeOffset.UtcNow.ToOffset(KoreaOffset);
            var next = new DateTimeOffset(DateOnly.FromDateTime(now.DateTime).ToDateTime(SendTime), KoreaOffset);
            if (next <= now)
                next = next.AddDays(1);
            if (_every is { } every)
                next = now + every;

            try
            {
                await Task.Delay(next - now, stoppingToken);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            try
            {
                await SendReportsAsync(DateOnly.FromDateTime(next.DateTime), stoppingToken);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                _logger.LogError(ex, "Telegram report failed");
            }
        }
    }

    private async Task SendReportsAsync(DateOnly today, CancellationToken ct)
    {
        using var scope = _scopeFactory.CreateScope();
        var reports = scope.ServiceProvider.GetRequiredService<TelegramReportService>();
        var telegram = scope.ServiceProvider.GetRequiredService<ITelegramNotificationService>();

        var daily = await reports.BuildDailyReportAsync(today.AddDays(-1), ct);
        await telegram.SendMessageAsync(TelegramReportService.FormatDailyMessage(daily), ct);

        if (today.DayOfWeek == DayOfWeek.Monday || _every != null)
        {
            // The last whole Monday-to-Sunday week; on a Monday that is the one starting 7 days ago.
            var weekly = await reports.BuildWeeklyReportAsync(today.AddDays(-7 - ((int)today.DayOfWeek + 6) % 7), ct);
            await telegram.SendMessageAsync(TelegramReportService.FormatWeeklyMessage(weekly), ct);
        }
    }
}

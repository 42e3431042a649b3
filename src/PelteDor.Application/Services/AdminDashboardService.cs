/*
 * Builds admin dashboard figures from InquiryService and BlogService and keeps them in
 * IMemoryCache. GetSummaryAsync starts four queries before awaiting any of them, combines the
 * results into an AdminDashboardSummary and caches it for 30 seconds. GetMonthlyStatsAsync turns a
 * "yyyy-MM" string into a month range, counts inquiries by status and caches a separate result per
 * month for one hour. GetRecentInquiriesAsync is not cached.
 */
using Microsoft.Extensions.Caching.Memory;
using PelteDor.Domain.Entities;

namespace PelteDor.Application.Services;

public record AdminDashboardSummary(
    int ThisMonthInquiries,
    int NewInquiries,
    int TotalPosts,
    int PublishedPosts,
    IReadOnlyList<Inquiry> RecentInquiries);

/// <summary>
/// 관리자 대시보드 조회 전용 서비스.
/// 집계 로직과 캐싱 정책을 담당한다.
/// </summary>
public class AdminDashboardService
{
    /// <summary>
    /// Dashboard counts can lag behind real changes by up to this long unless the entry is removed
    /// early.
    /// </summary>
    private static readonly TimeSpan CacheDuration = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Public, so code outside this class can evict the summary by this key.
    /// </summary>
    public const string CacheKey = "admin-dashboard-summary";

    private readonly InquiryService _inquiryService;
    private readonly BlogService _blogService;
    private readonly IMemoryCache _memoryCache;

    public AdminDashboardService(
        InquiryService inquiryService,
        BlogService blogService,
        IMemoryCache memoryCache)
    {
        _inquiryService = inquiryService;
        _blogService = blogService;
        _memoryCache = memoryCache;
    }

    public async Task<AdminDashboardSummary> GetSummaryAsync(CancellationToken ct = default)
    {
        if (_memoryCache.TryGetValue(CacheKey, out AdminDashboardSummary? cachedSummary) && cachedSummary is not null)
        {
            return cachedSummary;
        }

        // All four tasks start before any await, so the queries may overlap; they share the same
        // cancellation token.
        var recentInquiriesTask = _inquiryService.GetPagedAsync(1, 5, ct: ct);
        var thisMonthTask = _inquiryService.CountThisMonthAsync(ct);
        var newTask = _inquiryService.CountByStatusAsync(InquiryStatusMapper.StatusNew, ct);
        var statsTask = _blogService.GetStatsAsync(ct);

        // The second tuple element from the paged query is discarded.
        var (recentInquiries, _) = await recentInquiriesTask;
        var (totalPosts, publishedPosts) = await statsTask;
        var thisMonth = await thisMonthTask;
        var newInquiries = await newTask;

        // The inquiries are re-sorted newest first and capped at five here, whatever order
        // GetPagedAsync returned them in.
        var summary = new AdminDashboardSummary(
            ThisMonthInquiries: thisMonth,
            NewInquiries: newInquiries,
            TotalPosts: totalPosts,
            PublishedPosts: publishedPosts,
            RecentInquiries: recentInquiries.OrderByDescending(x => x.CreatedAt).Take(5).ToList());

        // A cache hit above also requires a non-null value, so only a built summary is ever served
        // from the cache.
        _memoryCache.Set(CacheKey, summary, CacheDuration);
        return summary;
    }

    public async Task<IReadOnlyList<Inquiry>> GetRecentInquiriesAsync(int limit, CancellationToken ct = default)
    {
        var (items, _) = await _inquiryService.GetPagedAsync(1, limit, ct: ct);
        return items.OrderByDescending(x => x.CreatedAt).ToList();
    }

    /// <summary>
    /// 월별 문의 통계 조회 (1시간 캐시).
    /// </summary>
    public async Task<object> GetMonthlyStatsAsync(string? month, CancellationToken ct = default)
    {
        // The input is completed to a full date with "-01". A null or unparsable value falls back
        // to the current month. Parsing uses the current culture.
        var targetMonth = month != null && DateTime.TryParse(month + "-01", out var dt) ? dt : DateTime.Today;
        var startDate = new DateTime(targetMonth.Year, targetMonth.Month, 1);
        // Example: "2026-02" gives 2026-02-01 00:00 to the last instant of 2026-02-28.
        var endDate = startDate.AddMonths(1).AddTicks(-1);

        // Each month has its own key, so months are cached independently of each other and of the
        // summary.
        var cacheKey = $"admin-stats-{startDate:yyyy-MM}";
        if (_memoryCache.TryGetValue(cacheKey, out object? cached) && cached != null)
            return cached;

        // These three counts run one after another over the same inclusive range.
        var total = await _inquiryService.CountByDateRangeAsync(startDate, endDate, ct);
        var consulting = await _inquiryService.CountByStatusAndDateAsync(InquiryStatusMapper.StatusConsulting, startDate, endDate, ct);
        var contracted = await _inquiryService.CountByStatusAndDateAsync(InquiryStatusMapper.StatusContracted, startDate, endDate, ct);

        // "other" covers every status except consulting and contracted. The conversion rate is a
        // percentage: 40 total with 6 contracted gives 15.0. A month with no inquiries gives 0.0
        // instead of dividing by zero.
        var result = new
        {
            month = startDate.ToString("yyyy-MM"),
            total,
            consulting,
            contracted,
            other = total - consulting - contracted,
            conversionRate = total > 0 ? contracted * 100.0 / total : 0.0
        };

        _memoryCache.Set(cacheKey, result, TimeSpan.FromHours(1));
        return result;
    }
}

/*
 * Fetches admin dashboard data over HTTP using relative endpoint paths. Before each request, every
 * public method calls EnsureAuthHeader, which copies the current token from ITokenStore into the
 * HttpClient's default Authorization header. Responses are read as JSON, and a null body is
 * replaced by an empty default. An HttpRequestException is logged and then rethrown. Other
 * exceptions, such as JSON errors or cancellation, propagate unlogged. List endpoints arrive
 * wrapped in ApiResponse, and only Data is returned from them.
 */
using System.Net.Http.Json;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services;

public class AdminDashboardClient : IAdminDashboardClient
{
    private readonly HttpClient _http;
    private readonly ILogger<AdminDashboardClient> _logger;
    private readonly ITokenStore _tokenStore;

    public AdminDashboardClient(HttpClient http, ILogger<AdminDashboardClient> logger, ITokenStore tokenStore)
    {
        _http = http;
        _logger = logger;
        _tokenStore = tokenStore;
    }

    /// <summary>
    /// Runs on every call so that a refreshed or removed token takes effect. Because these are
    /// default headers, the change applies to every request sent through this HttpClient instance.
    /// </summary>
    private void EnsureAuthHeader()
    {
        if (!string.IsNullOrEmpty(_tokenStore.AccessToken))
        {
            _http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _tokenStore.AccessToken);
        }
        else
        {
            // Clearing the header stops a previous token from being sent once the store is empty.
            _http.DefaultRequestHeaders.Authorization = null;
        }
    }

    public async Task<AdminDashboardSummary> GetSummaryAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // A JSON null body produces a zero-count summary with an empty inquiry list instead of
            // returning null.
            return await _http.GetFromJsonAsync<AdminDashboardSummary>("admin-dashboard/summary", ct) 
                   ?? new AdminDashboardSummary(0, 0, 0, 0, Array.Empty<Inquiry>());
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch dashboard summary");
            // A bare throw keeps the original stack trace after logging, so callers still see the
            // failure.
            throw;
        }
    }

    public async Task<IEnumerable<TaxFiling>> GetUpcomingFilingsAsync(int days = 30, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // With the default of 30, this requests admin-dashboard/upcoming-filings?days=30.
            // Total, Page and PageSize are discarded, and only Data is returned.
            var response = await _http.GetFromJsonAsync<ApiResponse<TaxFiling>>(
                $"admin-dashboard/upcoming-filings?days={days}", ct);
            return response?.Data ?? Array.Empty<TaxFiling>();
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch upcoming filings");
            throw;
        }
    }

    public async Task<IEnumerable<Inquiry>> GetRecentInquiriesAsync(int limit = 10, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.GetFromJsonAsync<ApiResponse<Inquiry>>(
                $"admin-dashboard/recent-inquiries?limit={limit}", ct);
            return response?.Data ?? Array.Empty<Inquiry>();
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch recent inquiries");
            throw;
        }
    }

    public async Task<object> GetMonthlyStatsAsync(string? month = null, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var url = "admin-dashboard/monthly-stats";
            // A null or empty month sends the request without a query string. Otherwise the value
            // is appended exactly as given.
            if (!string.IsNullOrEmpty(month))
            {
                url += $"?month={month}";
            }
            // With System.Text.Json, an object target deserializes to a JsonElement. Callers
            // receive that element, or a plain object when the body is null.
            return await _http.GetFromJsonAsync<object>(url, ct) ?? new object();
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch monthly stats");
            throw;
        }
    }
}

/// <summary>
/// Models the paged envelope returned by list endpoints. Data may be null, and callers here
/// substitute an empty array in that case.
/// </summary>
internal class ApiResponse<T>
{
    public IEnumerable<T>? Data { get; set; }
    public int Total { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
}

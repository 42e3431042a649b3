/*
 * Talks to the tax-filing endpoints for the admin UI, reading lists through the private
 * TaxFilingListResponse envelope and single filings as bare objects. Each method first copies the
 * current access token onto the shared HttpClient through EnsureAuthHeader. Non-success statuses
 * from the GetFromJson reads surface as HttpRequestException, which is logged and rethrown where a
 * try exists. Create, update and delete instead report a refused status as null or false without
 * throwing. Only HttpRequestException is caught, so JSON and cancellation errors pass up unlogged.
 */
using System.Net.Http.Json;
using System.Text.Json;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services;

/// <summary>
/// 세무 일정 관련 Blazor WebAssembly HTTP 클라이언트
/// </summary>
public class TaxFilingBrowserClient : ITaxFilingBrowserClient
{
    private readonly HttpClient _http;
    private readonly ILogger<TaxFilingBrowserClient> _logger;
    private readonly ITokenStore _tokenStore;

    public TaxFilingBrowserClient(HttpClient http, ILogger<TaxFilingBrowserClient> logger, ITokenStore tokenStore)
    {
        _http = http;
        _logger = logger;
        _tokenStore = tokenStore;
    }

    /// <summary>
    /// Same rule as the other browser clients: the header is set when a token exists and removed
    /// otherwise, on the client-wide defaults.
    /// </summary>
    private void EnsureAuthHeader()
    {
        if (!string.IsNullOrEmpty(_tokenStore.AccessToken))
        {
            _http.DefaultRequestHeaders.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _tokenStore.AccessToken);
        }
        else
        {
            _http.DefaultRequestHeaders.Authorization = null;
        }
    }

    /// <summary>
    /// Only HttpRequestException is logged and rethrown; a missing or null body yields an empty
    /// list rather than an error.
    /// </summary>
    /// <summary>
    /// Every filing whatever its status, in the same envelope as the upcoming list.
    /// </summary>
    public async Task<IEnumerable<TaxFiling>> GetAllAsync(CancellationToken ct = default)
    {
        // With no try block here, any failure, including a non-success status, reaches the caller
        // without a log entry.
        EnsureAuthHeader();
        var response = await _http.GetFromJsonAsync<TaxFilingListResponse>("taxfiling", ct);
        // A reply without "content" keeps Data's empty default, an explicit null is replaced by an
        // empty list, and a null body gives an empty list too.
        return response?.Data ?? new List<TaxFiling>();
    }

    /// <summary>
    /// daysAhead goes into the query string unchanged; for example, the default 30 requests
    /// "taxfiling/upcoming?daysAhead=30".
    /// </summary>
    public async Task<IEnumerable<TaxFiling>> GetUpcomingAsync(int daysAhead = 30, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // The server wraps the list in a "content" envelope, so the body is read into
            // TaxFilingListResponse rather than straight into a list.
            var response = await _http.GetFromJsonAsync<TaxFilingListResponse>(
                $"taxfiling/upcoming?daysAhead={daysAhead}", ct);
            return response?.Data ?? new List<TaxFiling>();
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch upcoming filings");
            throw;
        }
    }

    public async Task<IEnumerable<TaxFiling>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.GetFromJsonAsync<TaxFilingListResponse>(
                $"taxfiling/client/{clientId}", ct);
            return response?.Data ?? new List<TaxFiling>();
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch filings for client {ClientId}", clientId);
            throw;
        }
    }

    public async Task<TaxFiling?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // A filing that does not exist, such as a 404, throws HttpRequestException here
            // instead of returning null; null comes only from a literal JSON null body.
            return await _http.GetFromJsonAsync<TaxFiling>($"taxfiling/{id}", ct);
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch filing {FilingId}", id);
            throw;
        }
    }

    public async Task<TaxFiling?> CreateAsync(TaxFiling filing, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.PostAsJsonAsync("taxfiling", filing, ct);
            // A refused status gives null without reading the body, so the caller cannot see the
            // server's reason.
            if (!response.IsSuccessStatusCode) return null;

            var content = await response.Content.ReadAsStringAsync(ct);
            // Reading the body as a string and deserializing it with case-insensitive names binds
            // the server's field casing to TaxFiling's properties; an empty success body makes
            // Deserialize throw a JsonException, which this catch does not take.
            return JsonSerializer.Deserialize<TaxFiling>(content, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to create filing");
            throw;
        }
    }

    public async Task<TaxFiling?> UpdateAsync(int id, TaxFiling filing, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.PutAsJsonAsync($"taxfiling/{id}", filing, ct);
            // Same handling as CreateAsync: null for a refused status, otherwise the filing as the
            // server returns it after the update.
            if (!response.IsSuccessStatusCode) return null;

            var content = await response.Content.ReadAsStringAsync(ct);
            return JsonSerializer.Deserialize<TaxFiling>(content, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to update filing {FilingId}", id);
            throw;
        }
    }

    public async Task<bool> DeleteAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.DeleteAsync($"taxfiling/{id}", ct);
            // Unlike the reads, a refused delete is reported as false; only transport failures and
            // cancellation throw.
            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to delete filing {FilingId}", id);
            throw;
        }
    }

    private class TaxFilingListResponse
    {
        /// <summary>
        /// Maps the server's "content" field onto Data; the empty default stands when that field is
        /// absent.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("content")]
        public List<TaxFiling> Data { get; set; } = new();
    }
}

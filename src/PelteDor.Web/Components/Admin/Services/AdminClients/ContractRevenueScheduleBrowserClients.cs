/*
 * Three admin clients for the contract, revenue-tracking and tax-filing APIs, which turn each call
 * into one HTTP request and map the JSON reply to domain entities. Every public method first calls
 * its class's EnsureAuthHeader, which copies the current token from the token store onto the
 * shared HttpClient's default headers, so that step must come before the request. Lists arrive
 * either as bare arrays or wrapped in an object under a property whose name differs by class
 * ("items", "content", "data"). Each public method catches every exception, logs it and returns an
 * empty list, null, 0 or nothing.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace PelteDor.Web.Components.Admin.Services.AdminClients;

/// <summary>
/// Browser client for admin contract operations.
/// Uses HttpClient to call API controllers via relative URLs.
/// </summary>
public class ContractBrowserClient : IContractBrowserClient
{
    /// <summary>
    /// EnsureAuthHeader rewrites this client's DefaultRequestHeaders before each call, so the
    /// Authorization header is state held on the HttpClient instance, not on each request; anything
    /// else sending through the same instance sees whatever value was set last.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly ITokenStore _tokenStore;
    private readonly ILogger<ContractBrowserClient> _logger;
    /// <summary>
    /// Has no leading slash, so it resolves against the HttpClient's BaseAddress: a base path
    /// ending in "/" keeps its last segment, while one without the trailing slash has that segment
    /// replaced.
    /// </summary>
    private const string BaseUrl = "contract";

    public ContractBrowserClient(HttpClient httpClient, ITokenStore tokenStore, ILogger<ContractBrowserClient> logger)
    {
        _httpClient = httpClient;
        _tokenStore = tokenStore;
        _logger = logger;
    }

    /// <summary>
    /// Reads the token on every call, so a token refreshed or removed in the store takes effect on
    /// the next request; clearing the header when the token is empty stops a previous token from
    /// still being sent.
    /// </summary>
    private void EnsureAuthHeader()
    {
        if (!string.IsNullOrEmpty(_tokenStore.AccessToken))
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _tokenStore.AccessToken);
        }
        else
        {
            _httpClient.DefaultRequestHeaders.Authorization = null;
        }
    }

    public async Task<List<PelteDor.Domain.Entities.Contract>> GetAllAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // GetFromJsonAsync throws on any non-success status, so a 401 or 500 ends in the catch
            // and returns an empty list, the same result as a server with no contracts; a JSON
            // null body also becomes an empty list.
            var response = await _httpClient.GetFromJsonAsync<List<PelteDor.Domain.Entities.Contract>>($"{BaseUrl}", ct);
            return response ?? new();
        }
        catch (Exception ex)
        {
            // This also catches OperationCanceledException from ct, so a cancelled call is logged
            // as an error and returns an empty list instead of propagating the cancellation.
            _logger.LogError(ex, "Failed to get contracts");
            return new();
        }
    }

    public async Task<PelteDor.Domain.Entities.Contract?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // A 404 throws inside GetFromJsonAsync and a JSON null body deserializes to null, so
            // both end as null, the same as a network failure; callers cannot tell "not found"
            // from "request failed".
            return await _httpClient.GetFromJsonAsync<PelteDor.Domain.Entities.Contract>($"{BaseUrl}/{id}", ct);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get contract {Id}", id);
            return null;
        }
    }

    public async Task<List<PelteDor.Domain.Entities.Contract>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // The id is placed in the path unchanged, e.g. clientId 42 requests
            // "contract/client/42"; nothing checks for zero or negative ids.
            var response = await _httpClient.GetFromJsonAsync<List<PelteDor.Domain.Entities.Contract>>($"{BaseUrl}/client/{clientId}", ct);
            return response ?? new();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get contracts for client {ClientId}", clientId);
            return new();
        }
    }

    public async Task<List<PelteDor.Domain.Entities.Contract>> GetActiveContractsAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // Active contracts arrive wrapped in an object; only its "items" property is read, and
            // a body without it yields an empty list rather than an error.
            var response = await _httpClient.GetFromJsonAsync<JsonElement>($"contract/active", ct);
            // TryGetProperty throws InvalidOperationException when the root is not a JSON object
            // (for example a bare array or null), which the catch turns into an empty list.
            if (response.TryGetProperty("items", out var data))
            {
                // The inner array is deserialized with the web defaults, as GetFromJsonAsync does.
                return JsonSerializer.Deserialize<List<PelteDor.Domain.Entities.Contract>>(data.GetRawText(), JsonSerializerOptions.Web) ?? new();
            }
            return new();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get active contracts");
            return new();
        }
    }

    public async Task<List<PelteDor.Domain.Entities.Contract>> GetExpiringContractsAsync(int daysAhead = 30, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // daysAhead is sent as given, with no range check; the default 30 requests
            // "contract/expiring?daysAhead=30", and the reply is unwrapped from "items" as for
            // active contracts.
            var response = await _httpClient.GetFromJsonAsync<JsonElement>($"{BaseUrl}/expiring?daysAhead={daysAhead}", ct);
            if (response.TryGetProperty("items", out var data))
            {
                return JsonSerializer.Deserialize<List<PelteDor.Domain.Entities.Contract>>(data.GetRawText(), JsonSerializerOptions.Web) ?? new();
            }
            return new();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get expiring contracts");
            return new();
        }
    }

    public async Task<decimal> GetMonthlyRecurringRevenueAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // The revenue figure is read from the "monthlyRecurringRevenue" property; a missing
            // property returns 0, which callers cannot tell apart from a failed call or a true zero.
            var response = await _httpClient.GetFromJsonAsync<JsonElement>($"contract/mrr", ct);
            if (response.TryGetProperty("monthlyRecurringRevenue", out var mrr))
            {
                // Deserializing with default options accepts only a JSON number, e.g. 1250.75
                // becomes 1250.75m; a quoted number or null throws, and the catch returns 0.
                return JsonSerializer.Deserialize<decimal>(mrr.GetRawText());
            }
            return 0;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get MRR");
            return 0;
        }
    }

    public async Task<int> CreateAsync(int clientId, string contractNumber, string serviceType, DateTime startDate, decimal? monthlyFee = null, decimal? totalAmount = null, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // PostAsJsonAsync uses web defaults, so these names go out in camelCase as written and
            // a null monthlyFee or totalAmount is sent as an explicit JSON null, not left out.
            var data = new
            {
                clientId,
                contractNumber,
                serviceType,
                startDate,
                monthlyFee,
                totalAmount
            };
            var response = await _httpClient.PostAsJsonAsync($"{BaseUrl}", data, ct);
            // Throws on any non-2xx status, so a rejected create never reaches the body parsing
            // below and returns 0.
            response.EnsureSuccessStatusCode();
            var result = await response.Content.ReadFromJsonAsync<JsonElement>(ct);
            // Returns 0 when "id" is absent; GetInt32 throws if "id" is not an integer (a string
            // or 2.5), and the catch also yields 0, so 0 is the only failure signal a caller
            // receives.
            return result.TryGetProperty("id", out var id) ? id.GetInt32() : 0;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to create contract");
            return 0;
        }
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.DeleteAsync($"{BaseUrl}/{id}", ct);
            // A failed delete is only logged and the method still completes normally, so callers
            // see no difference between a deleted contract and a failed request.
            response.EnsureSuccessStatusCode();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to delete contract {Id}", id);
        }
    }
}

/// <summary>
/// Browser client for invoice and payment records under /api/revenuetracking. Wrapped endpoints
/// return their list in "content" and totals in "total"; every failure is logged and turned into an
/// empty list, 0, or nothing.
/// </summary>
public class RevenueTrackingBrowserClient : IRevenueTrackingBrowserClient
{
    private readonly HttpClient _httpClient;
    private readonly ITokenStore _tokenStore;
    private readonly ILogger<RevenueTrackingBrowserClient> _logger;
    private const string BaseUrl = "revenuetracking";

    public RevenueTrackingBrowserClient(HttpClient httpClient, ITokenStore tokenStore, ILogger<RevenueTrackingBrowserClient> logger)
    {
        _httpClient = httpClient;
        _tokenStore = tokenStore;
        _logger = logger;
    }

    /// <summary>
    /// Each of the three classes holds its own identical copy of this header logic, so a change to
    /// how the token is applied has to be made in all of them.
    /// </summary>
    private void EnsureAuthHeader()
    {
        if (!string.IsNullOrEmpty(_tokenStore.AccessToken))
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _tokenStore.AccessToken);
        }
        else
        {
            _httpClient.DefaultRequestHeaders.Authorization = null;
        }
    }

    public async Task<List<PelteDor.Domain.Entities.RevenueTracking>> GetAllAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // This endpoint returns a bare array, unlike the pending and monthly endpoints below,
            // which wrap their list in "content".
            var response = await _httpClient.GetFromJsonAsync<List<PelteDor.Domain.Entities.RevenueTracking>>($"{BaseUrl}", ct);
            return response ?? new();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get revenue tracking");
            return new();
        }
    }

    public async Task<List<PelteDor.Domain.Entities.RevenueTracking>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.GetFromJsonAsync<List<PelteDor.Domain.Entities.RevenueTracking>>($"{BaseUrl}/client/{clientId}", ct);
            return response ?? new();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get revenue for client {ClientId}", clientId);
            return new();
        }
    }

    public async Task<List<PelteDor.Domain.Entities.RevenueTracking>> GetPendingPaymentsAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.GetFromJsonAsync<JsonElement>($"{BaseUrl}/pending", ct);
            // The wrapper property here is "content", not the "items" the contract client reads,
            // so unwrapping code copied between the two clients must have its name changed.
            if (response.TryGetProperty("content", out var data))
            {
                return JsonSerializer.Deserialize<List<PelteDor.Domain.Entities.RevenueTracking>>(data.GetRawText(), JsonSerializerOptions.Web) ?? new();
            }
            return new();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get pending payments");
            return new();
        }
    }

    public async Task<List<PelteDor.Domain.Entities.RevenueTracking>> GetMonthlyRevenueAsync(int year, int month, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // Year and month go into the query unchecked and unpadded, e.g. month 3 is sent as
            // "month=3"; a month of 13 is passed through to the server as is.
            var response = await _httpClient.GetFromJsonAsync<JsonElement>($"{BaseUrl}/monthly?year={year}&month={month}", ct);
            if (response.TryGetProperty("content", out var data))
            {
                return JsonSerializer.Deserialize<List<PelteDor.Domain.Entities.RevenueTracking>>(data.GetRawText(), JsonSerializerOptions.Web) ?? new();
            }
            return new();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get monthly revenue {Year}-{Month}", year, month);
            return new();
        }
    }

    public async Task<decimal> GetTotalRevenueAsync(DateTime startDate, DateTime endDate, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // The custom format drops the time of day, so two DateTime values on the same calendar
            // day produce identical query parameters.
            var response = await _httpClient.GetFromJsonAsync<JsonElement>($"{BaseUrl}/total?startDate={startDate:yyyy-MM-dd}&endDate={endDate:yyyy-MM-dd}", ct);
            if (response.TryGetProperty("total", out var total))
            {
                // Same parsing rule as the MRR figure: only a JSON number is read, and a missing
                // "total", a failure and a true zero all return 0.
                return JsonSerializer.Deserialize<decimal>(total.GetRawText());
            }
            return 0;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get total revenue");
            return 0;
        }
    }

    public async Task<int> CreateAsync(int clientId, string invoiceNumber, DateTime invoiceDate, decimal amount, string? serviceType = null, DateTime? dueDate = null, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // Null serviceType or dueDate values are sent as explicit nulls; DateTime values are
            // written as ISO 8601, and the offset part depends on Kind (Utc adds "Z", Local adds
            // its offset, Unspecified has none).
            var data = new
            {
                clientId,
                invoiceNumber,
                invoiceDate,
                amount,
                serviceType,
                dueDate
            };
            var response = await _httpClient.PostAsJsonAsync($"{BaseUrl}", data, ct);
            response.EnsureSuccessStatusCode();
            var result = await response.Content.ReadFromJsonAsync<JsonElement>(ct);
            return result.TryGetProperty("id", out var id) ? id.GetInt32() : 0;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to create revenue tracking");
            return 0;
        }
    }

    public async Task MarkPaidAsync(int id, DateTime paymentDate, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var data = new { paymentDate };
            // The body is a single-property object {"paymentDate": ...} sent with PUT to the
            // record's "paid" path; the response body is not read.
            var response = await _httpClient.PutAsJsonAsync($"{BaseUrl}/{id}/paid", data, ct);
            response.EnsureSuccessStatusCode();
        }
        catch (Exception ex)
        {
            // A failure here is only logged, so callers cannot learn whether the payment was
            // recorded.
            _logger.LogError(ex, "Failed to mark payment {Id}", id);
        }
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.DeleteAsync($"{BaseUrl}/{id}", ct);
            // As with contracts, the status check's exception is swallowed, and the method returns
            // normally whether or not the record was removed.
            response.EnsureSuccessStatusCode();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to delete revenue tracking {Id}", id);
        }
    }
}

/// <summary>
/// Same request and failure pattern as the two clients above, for tax filing schedules; its one
/// wrapped endpoint, the upcoming list, puts its array under "data".
/// </summary>
public class TaxFilingScheduleBrowserClient : ITaxFilingScheduleBrowserClient
{
    private readonly HttpClient _httpClient;
    private readonly ITokenStore _tokenStore;
    private readonly ILogger<TaxFilingScheduleBrowserClient> _logger;
    private const string BaseUrl = "taxfilingschedule";

    public TaxFilingScheduleBrowserClient(HttpClient httpClient, ITokenStore tokenStore, ILogger<TaxFilingScheduleBrowserClient> logger)
    {
        _httpClient = httpClient;
        _tokenStore = tokenStore;
        _logger = logger;
    }

    private void EnsureAuthHeader()
    {
        if (!string.IsNullOrEmpty(_tokenStore.AccessToken))
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _tokenStore.AccessToken);
        }
        else
        {
            _httpClient.DefaultRequestHeaders.Authorization = null;
        }
    }

    public async Task<List<PelteDor.Domain.Entities.TaxFilingSchedule>> GetAllAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.GetFromJsonAsync<List<PelteDor.Domain.Entities.TaxFilingSchedule>>($"{BaseUrl}", ct);
            return response ?? new();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get tax filing schedules");
            return new();
        }
    }

    public async Task<PelteDor.Domain.Entities.TaxFilingSchedule?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // A 404, a JSON null body and a transport failure all return null here, as in the
            // contract lookup.
            return await _httpClient.GetFromJsonAsync<PelteDor.Domain.Entities.TaxFilingSchedule>($"{BaseUrl}/{id}", ct);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get tax filing schedule {Id}", id);
            return null;
        }
    }

    public async Task<List<PelteDor.Domain.Entities.TaxFilingSchedule>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.GetFromJsonAsync<List<PelteDor.Domain.Entities.TaxFilingSchedule>>($"{BaseUrl}/client/{clientId}", ct);
            return response ?? new();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get filing schedules for client {ClientId}", clientId);
            return new();
        }
    }

    public async Task<List<PelteDor.Domain.Entities.TaxFilingSchedule>> GetUpcomingDuesAsync(int daysAhead = 30, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.GetFromJsonAsync<JsonElement>($"{BaseUrl}/upcoming?daysAhead={daysAhead}", ct);
            // "data" is the third wrapper name in this document, after "items" and "content"; if
            // the property is missing, the method returns an empty list without logging anything.
            if (response.TryGetProperty("data", out var data))
            {
                return JsonSerializer.Deserialize<List<PelteDor.Domain.Entities.TaxFilingSchedule>>(data.GetRawText(), JsonSerializerOptions.Web) ?? new();
            }
            return new();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get upcoming filings");
            return new();
        }
    }

    public async Task<int> CreateAsync(int clientId, string filingType, DateTime dueDate, int filingYear, int? assignedTo = null, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // assignedTo is an optional id; when null it is still sent, as an explicit JSON null.
            var data = new
            {
                clientId,
                filingType,
                dueDate,
                filingYear,
                assignedTo
            };
            var response = await _httpClient.PostAsJsonAsync($"{BaseUrl}", data, ct);
            response.EnsureSuccessStatusCode();
            var result = await response.Content.ReadFromJsonAsync<JsonElement>(ct);
            // As with the other creates, 0 comes back for a missing or non-integer "id" as well as
            // for any failed request.
            return result.TryGetProperty("id", out var id) ? id.GetInt32() : 0;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to create tax filing schedule");
            return 0;
        }
    }

    public async Task MarkCompletedAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var data = new { };
            // new { } serializes to "{}", so the PUT carries an empty JSON object as its body
            // rather than no content.
            var response = await _httpClient.PutAsJsonAsync($"{BaseUrl}/{id}/complete", data, ct);
            response.EnsureSuccessStatusCode();
        }
        catch (Exception ex)
        {
            // A failure is only logged; the method returns normally, so a caller sees no sign that
            // the filing stayed incomplete.
            _logger.LogError(ex, "Failed to mark filing as completed {Id}", id);
        }
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.DeleteAsync($"{BaseUrl}/{id}", ct);
            response.EnsureSuccessStatusCode();
        }
        catch (Exception ex)
        {
            // Failed deletes are logged and swallowed here too, with nothing returned to the
            // caller.
            _logger.LogError(ex, "Failed to delete tax filing schedule {Id}", id);
        }
    }
}

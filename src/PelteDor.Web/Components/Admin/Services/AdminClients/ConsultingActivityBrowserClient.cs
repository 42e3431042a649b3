/*
 * Calls the consulting-activity endpoints for the admin UI and maps their JSON to
 * ConsultingActivity entities. As in the other browser clients, each method refreshes the shared
 * HttpClient's Authorization header from the token store before sending. Error handling differs by
 * method: list reads return an empty list and CreateAsync returns 0 after logging, while
 * UpdateAsync and DeleteAsync log and rethrow. One list endpoint returns an object with an "items"
 * field instead of a bare array, and it is parsed by hand.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services.AdminClients;

/// <summary>
/// 상담 활동 관련 Blazor WebAssembly HTTP 클라이언트
/// </summary>
public class ConsultingActivityBrowserClient : IConsultingActivityBrowserClient
{
    private readonly HttpClient _httpClient;
    private readonly ITokenStore _tokenStore;
    private readonly ILogger<ConsultingActivityBrowserClient> _logger;
    private const string BaseUrl = "consultingactivity";

    public ConsultingActivityBrowserClient(
        HttpClient httpClient,
        ITokenStore tokenStore,
        ILogger<ConsultingActivityBrowserClient> logger)
    {
        _httpClient = httpClient;
        _tokenStore = tokenStore;
        _logger = logger;
    }

    /// <summary>
    /// Writes the token to the client-wide default headers, or clears the header when the store has
    /// none, so it must run before each send to pick up a token that changed since the last call.
    /// </summary>
    private void EnsureAuthHeader()
    {
        if (!string.IsNullOrEmpty(_tokenStore.AccessToken))
        {
            _httpClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", _tokenStore.AccessToken);
        }
        else
        {
            _httpClient.DefaultRequestHeaders.Authorization = null;
        }
    }

    /// <summary>
    /// Reads and creates log and swallow exceptions, falling back to empty lists or 0; updates and
    /// deletes log and rethrow, so the caller can report the failure.
    /// </summary>
    public async Task<List<ConsultingActivity>> GetAllAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // GetFromJsonAsync throws on a non-success status, so a 401 or 500 lands in the catch
            // and becomes an empty list, as does cancellation.
            var response = await _httpClient.GetFromJsonAsync<List<ConsultingActivity>>(BaseUrl, ct);
            return response ?? new List<ConsultingActivity>();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get consulting activities");
            return new List<ConsultingActivity>();
        }
    }

    public async Task<List<ConsultingActivity>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // The client id becomes a path segment; for example, clientId 42 requests
            // "consultingactivity/client/42".
            var response = await _httpClient.GetFromJsonAsync<List<ConsultingActivity>>($"{BaseUrl}/client/{clientId}", ct);
            return response ?? new List<ConsultingActivity>();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get activities for client {ClientId}", clientId);
            return new List<ConsultingActivity>();
        }
    }

    public async Task<List<ConsultingActivity>> GetPendingFollowupsAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // This endpoint wraps its list in an "items" field, so it is read as a raw JsonElement
            // and unwrapped by hand.
            var response = await _httpClient.GetFromJsonAsync<System.Text.Json.JsonElement>("consultingactivity/pending-followups", ct);
            // If the body is not a JSON object, TryGetProperty throws and the catch returns an
            // empty list.
            if (response.TryGetProperty("items", out var dataElement))
            {
                // Case-insensitive matching binds camelCase fields to the entity; a missing "items"
                // field yields an empty list.
                return System.Text.Json.JsonSerializer.Deserialize<List<ConsultingActivity>>(dataElement.GetRawText(),
                    new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? new List<ConsultingActivity>();
            }
            return new List<ConsultingActivity>();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get pending followups");
            return new List<ConsultingActivity>();
        }
    }

    public async Task<int> CreateAsync(int clientId, string activityType, DateTime activityDate, string description, int? consultantId = null, DateTime? nextFollowupDate = null, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // An anonymous object takes its JSON field names from the parameter names, so renaming
            // a parameter changes what the server receives.
            var request = new { clientId, activityType, activityDate, description, consultantId, nextFollowupDate };
            var response = await _httpClient.PostAsJsonAsync(BaseUrl, request, ct);
            // A non-success status throws here, so the catch returns 0 instead of reading an error
            // body.
            response.EnsureSuccessStatusCode();
            
            var result = await response.Content.ReadFromJsonAsync<System.Text.Json.JsonElement>(ct);
            // The new id is read from the reply's "id" field; a reply without it gives 0, the same
            // value as a failure, and a non-numeric id throws inside GetInt32 and also ends as 0.
            return result.TryGetProperty("id", out var idElement) ? idElement.GetInt32() : 0;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to create consulting activity");
            return 0;
        }
    }

    /// <summary>
    /// Failures are logged and rethrown, so the caller knows the update did not apply.
    /// </summary>
    public async Task UpdateAsync(int id, string? outcome = null, DateTime? nextFollowupDate = null, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // Only the outcome and the follow-up date are sent; either may be null when the caller
            // omits it.
            var request = new { outcome, nextFollowupDate };
            var response = await _httpClient.PutAsJsonAsync($"{BaseUrl}/{id}", request, ct);
            response.EnsureSuccessStatusCode();
        }
        catch (Exception ex)
        {
            // Cancellation is caught here too, so it is logged as an error before being rethrown.
            _logger.LogError(ex, "Failed to update consulting activity {Id}", id);
            throw;
        }
    }

    /// <summary>
    /// Like UpdateAsync, a failed delete is logged and rethrown.
    /// </summary>
    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // The id is the only path segment after the base; for example, id 7 deletes
            // "consultingactivity/7".
            var response = await _httpClient.DeleteAsync($"{BaseUrl}/{id}", ct);
            response.EnsureSuccessStatusCode();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to delete consulting activity {Id}", id);
            throw;
        }
    }
}

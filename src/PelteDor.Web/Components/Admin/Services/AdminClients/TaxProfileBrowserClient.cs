/*
 * Calls the tax profile API from the browser. Each method first sets or clears the Bearer header
 * from the shared token store, then sends JSON to paths under "taxprofile" relative to the
 * client's base address. Every exception, including cancellation, is logged and swallowed. Reads
 * therefore give an empty list, creates give 0, and updates and deletes simply return, so a caller
 * cannot tell a failed write from a successful one.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services.AdminClients;

/// <summary>
/// Browser client for tax profiles under /api/taxprofile, following the same token and fail-soft
/// rules as the contract and revenue clients.
/// </summary>
public class TaxProfileBrowserClient : ITaxProfileBrowserClient
{
    /// <summary>
    /// A typed HttpClient, with its base address and token handler configured in Program.cs.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly ITokenStore _tokenStore;
    private readonly ILogger<TaxProfileBrowserClient> _logger;
    /// <summary>
    /// A relative path with no leading slash, so it is appended to a base address ending in api/; a
    /// leading slash would drop that prefix.
    /// </summary>
    private const string BaseUrl = "taxprofile";

    public TaxProfileBrowserClient(HttpClient httpClient, ITokenStore tokenStore, ILogger<TaxProfileBrowserClient> logger)
    {
        _httpClient = httpClient;
        _tokenStore = tokenStore;
        _logger = logger;
    }

    /// <summary>
    /// Rewrites the header on every call so that a token renewed in the store is used, and so that
    /// a signed-out session stops sending the old token.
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

    public async Task<List<TaxProfile>> GetAllAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.GetFromJsonAsync<List<TaxProfile>>(BaseUrl, ct);
            // A JSON null body gives an empty list instead of null.
            return response ?? new();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get tax profiles");
            return new();
        }
    }

    public async Task<int> CreateAsync(int clientId, string businessType, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.PostAsJsonAsync(BaseUrl, new { clientId, businessType }, ct);
            // Turns an error status into an exception, which the catch logs before returning 0.
            response.EnsureSuccessStatusCode();
            var result = await response.Content.ReadFromJsonAsync<JsonElement>(ct);
            // TryGetProperty is case-sensitive: a response of {"Id": 5} returns 0 although the
            // profile was created. A non-numeric "id" makes GetInt32 throw, and the catch also
            // returns 0.
            return result.TryGetProperty("id", out var id) ? id.GetInt32() : 0;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to create tax profile");
            return 0;
        }
    }

    public async Task UpdateAsync(int id, string? businessType = null, string? accountingMethod = null, DateTime? nextFilingDueDate = null, string taxRiskLevel = "normal", string? specialNotes = null, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // The web defaults of PutAsJsonAsync write these names in camelCase and keep null
            // arguments as JSON nulls rather than leaving them out.
            var data = new { businessType, accountingMethod, nextFilingDueDate, taxRiskLevel, specialNotes };
            var response = await _httpClient.PutAsJsonAsync($"{BaseUrl}/{id}", data, ct);
            response.EnsureSuccessStatusCode();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to update tax profile {Id}", id);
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
            _logger.LogError(ex, "Failed to delete tax profile {Id}", id);
        }
    }
}

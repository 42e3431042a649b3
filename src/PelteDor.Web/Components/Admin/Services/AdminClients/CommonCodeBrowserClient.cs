/*
 * Wraps the server's common-code endpoints for the admin UI and turns each call into a typed
 * result that does not throw: reads fall back to an empty list or null, and writes fall back to
 * false, with the exception logged. Every public method first runs EnsureAuthHeader, which copies
 * the current access token from the token store onto the shared HttpClient's default headers. The
 * header therefore reflects the token held at the moment of each call. All paths are relative to
 * BaseUrl and are resolved against the HttpClient's base address.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services.AdminClients;

/// <summary>
/// 공통코드 관련 Blazor WebAssembly HTTP 클라이언트
/// </summary>
public class CommonCodeBrowserClient : ICommonCodeBrowserClient
{
    private readonly HttpClient _httpClient;
    private readonly ITokenStore _tokenStore;
    private readonly ILogger<CommonCodeBrowserClient> _logger;
    /// <summary>
    /// Root path segment shared by every endpoint; for example, GetByGroupAsync with group "A"
    /// requests "commoncode/group/A".
    /// </summary>
    private const string BaseUrl = "commoncode";

    public CommonCodeBrowserClient(
        HttpClient httpClient,
        ITokenStore tokenStore,
        ILogger<CommonCodeBrowserClient> logger)
    {
        _httpClient = httpClient;
        _tokenStore = tokenStore;
        _logger = logger;
    }

    /// <summary>
    /// Sets or clears the client-wide Authorization header; because it writes
    /// DefaultRequestHeaders, it affects every later request through this HttpClient instance, and
    /// clearing it on an empty token keeps an old token from being sent once the store has been
    /// emptied.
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

    public async Task<List<CommonCode>> GetAllActiveAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // GetFromJsonAsync throws on a non-success status, and catch (Exception) also takes
            // cancellation, so a 401, a 500 or a cancelled call all end as the same empty list a
            // genuinely empty result gives.
            var response = await _httpClient.GetFromJsonAsync<List<CommonCode>>(BaseUrl, ct);
            return response ?? new List<CommonCode>();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get all active common codes");
            return new List<CommonCode>();
        }
    }

    public async Task<List<CommonCode>> GetByGroupAsync(string group, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.GetFromJsonAsync<List<CommonCode>>($"{BaseUrl}/group/{group}", ct);
            return response ?? new List<CommonCode>();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get common codes for group {Group}", group);
            return new List<CommonCode>();
        }
    }

    public async Task<List<string>> GetGroupsAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.GetFromJsonAsync<List<string>>($"{BaseUrl}/groups", ct);
            return response ?? new List<string>();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get common code groups");
            return new List<string>();
        }
    }

    public async Task<CommonCode?> GetAsync(string group, string value, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // A missing code, such as a 404, throws inside GetFromJsonAsync and ends as null, the
            // same value any failed call gives.
            return await _httpClient.GetFromJsonAsync<CommonCode>($"{BaseUrl}/{group}/{value}", ct);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get common code {Group}/{Value}", group, value);
            return null;
        }
    }

    public async Task<bool> UpsertAsync(CommonCode code, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _httpClient.PostAsJsonAsync(BaseUrl, code, ct);
            // Success is judged only by the status code; the response body is not read.
            return response.IsSuccessStatusCode;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to upsert common code {Group}/{Value}", code.CodeGroup, code.CodeValue);
            return false;
        }
    }

    public async Task<bool> DeleteAsync(string group, string value, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // Group and value become two path segments, the same route shape GetAsync reads from.
            var response = await _httpClient.DeleteAsync($"{BaseUrl}/{group}/{value}", ct);
            return response.IsSuccessStatusCode;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to delete common code {Group}/{Value}", group, value);
            return false;
        }
    }
}

/*
 * Calls the inquiry routes of the server API with relative paths such as "inquiry/5", which
 * resolve against the injected HttpClient's base address. Before every request, EnsureAuthHeader
 * copies the current access token from ITokenStore onto the client's default headers, so each
 * request uses the token stored at call time, and that header stays on the HttpClient for later
 * requests too. Every method catches only HttpRequestException, logs it with the inquiry id where
 * there is one, and rethrows; cancellation and JSON errors pass through unlogged.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using PelteDor.Application.DTOs;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services;

/// <summary>
/// Inquiry calls under /api/inquiry; reads throw on failure after logging, while writes return
/// null, false or 0 on error statuses.
/// </summary>
public class InquiryBrowserClient : IInquiryBrowserClient
{
    private readonly HttpClient _http;
    private readonly ILogger<InquiryBrowserClient> _logger;
    private readonly ITokenStore _tokenStore;

    public InquiryBrowserClient(HttpClient http, ILogger<InquiryBrowserClient> logger, ITokenStore tokenStore)
    {
        _http = http;
        _logger = logger;
        _tokenStore = tokenStore;
    }

    /// <summary>
    /// Runs at the start of every call rather than once in the constructor, so a token refreshed or
    /// cleared between calls is picked up; a null or empty token removes the header so no stale
    /// Bearer value is sent.
    /// </summary>
    private void EnsureAuthHeader()
    {
        if (!string.IsNullOrEmpty(_tokenStore.AccessToken))
        {
            _http.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", _tokenStore.AccessToken);
        }
        else
        {
            _http.DefaultRequestHeaders.Authorization = null;
        }
    }

    public async Task<(IEnumerable<Inquiry> Items, int Total)> GetPagedAsync(int page = 1, int pageSize = 20, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // With page 2 and pageSize 20 this requests "inquiry?page=2&pageSize=20"; a
            // non-success status makes GetFromJsonAsync throw HttpRequestException.
            var response = await _http.GetFromJsonAsync<InquiryPagedResponse>($"inquiry?page={page}&pageSize={pageSize}", ct);
            return response != null ? (response.Items, response.Total) : (new List<Inquiry>(), 0);
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch inquiries");
            throw;
        }
    }

    public async Task<Inquiry?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // A JSON null body comes back as null, while a 404 throws because GetFromJsonAsync
            // treats any non-success status as failure.
            return await _http.GetFromJsonAsync<Inquiry>($"inquiry/{id}", ct);
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch inquiry {InquiryId}", id);
            throw;
        }
    }

    /// <summary>
    /// Returns the server's confirmation message; a refused form throws the service's ValidationException,
    /// other refusals give null.
    /// </summary>
    public async Task<string?> CreateAsync(SubmitInquiryDto dto, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.PostAsJsonAsync("inquiry", dto, ct);
            // A refused form carries the service's validation message as the problem title.
            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                throw new PelteDor.Application.Services.ValidationException((await response.Content.ReadFromJsonAsync<JsonElement>(ct)).GetProperty("title").GetString() ?? "");
            // Any other error status returns null; the ValidationException from the 400 branch is
            // not an HttpRequestException, so it reaches the caller unlogged.
            if (!response.IsSuccessStatusCode) return null;
            var result = await response.Content.ReadFromJsonAsync<JsonElement>(ct);
            // A success without a "message" field, or with a null one, gives an empty string, so
            // callers can tell success (a string) from refusal (null).
            return result.TryGetProperty("message", out var message) ? message.GetString() ?? "" : "";
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to create inquiry");
            throw;
        }
    }

    public async Task<Inquiry?> UpdateAsync(int id, UpdateInquiryDto dto, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.PutAsJsonAsync($"inquiry/{id}", dto, ct);
            if (!response.IsSuccessStatusCode) return null;
            var json = await response.Content.ReadAsStringAsync(ct);
            // The body is read as text and parsed with case-insensitive names, so camelCase JSON
            // fields bind to Inquiry's properties.
            return JsonSerializer.Deserialize<Inquiry>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to update inquiry {InquiryId}", id);
            throw;
        }
    }

    public async Task<bool> UpdateStatusAsync(int id, string status, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // Sends a body of the form {"status": "..."}, the anonymous object's member name
            // becoming the JSON key.
            var response = await _http.PutAsJsonAsync($"inquiry/{id}/status", new { status }, ct);
            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to update status of inquiry {InquiryId}", id);
            throw;
        }
    }

    public async Task<bool> UpdateAdminMemoAsync(int id, string? adminMemo, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // A null adminMemo is serialized as a JSON null rather than omitted, so the memo field
            // is always present in the body.
            var response = await _http.PutAsJsonAsync($"inquiry/{id}/memo", new { adminMemo }, ct);
            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to update memo of inquiry {InquiryId}", id);
            throw;
        }
    }

    /// <summary>
    /// Returns the new client's id from the response's "clientId" field, or 0 when refused.
    /// </summary>
    public async Task<int> ConvertToClientAsync(int id, string? name, string? phone, string? serviceType, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.PostAsJsonAsync($"inquiry/{id}/convert-to-client", new { name, phone, serviceType }, ct);
            if (!response.IsSuccessStatusCode) return 0;
            var result = await response.Content.ReadFromJsonAsync<JsonElement>(ct);
            // A success without "clientId" also returns 0, and GetInt32 throws if the field is not
            // a JSON number that fits an int.
            return result.TryGetProperty("clientId", out var clientId) ? clientId.GetInt32() : 0;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to convert inquiry {InquiryId} to a client", id);
            throw;
        }
    }

    public async Task<bool> DeleteAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.DeleteAsync($"inquiry/{id}", ct);
            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to delete inquiry {InquiryId}", id);
            throw;
        }
    }

    /// <summary>
    /// Paged envelope of the inquiry list: one page of Items and the overall Total.
    /// </summary>
    private class InquiryPagedResponse
    {
        /// <summary>
        /// Starts as an empty list, so a response that omits items leaves Items empty rather than
        /// null.
        /// </summary>
        public List<Inquiry> Items { get; set; } = new();
        public int Total { get; set; }
    }
}

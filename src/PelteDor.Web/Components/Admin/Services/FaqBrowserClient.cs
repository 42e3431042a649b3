/*
 * Calls the FAQ API from the browser with relative "faq" paths and refreshes the Bearer header
 * from the token store before each request. Only HttpRequestException is caught, and it is logged
 * and rethrown. Network failures, and error statuses on the two Get calls, therefore reach the
 * caller. JSON errors and cancellation pass through without being logged.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services;

/// <summary>
/// FAQ calls under /api/faq; reads throw on failure after logging, while writes return null or
/// false on error statuses.
/// </summary>
public class FaqBrowserClient : IFaqBrowserClient
{
    private readonly HttpClient _http;
    private readonly ILogger<FaqBrowserClient> _logger;
    private readonly ITokenStore _tokenStore;

    public FaqBrowserClient(HttpClient http, ILogger<FaqBrowserClient> logger, ITokenStore tokenStore)
    {
        _http = http;
        _logger = logger;
        _tokenStore = tokenStore;
    }

    /// <summary>
    /// Sets or clears the header on each call, so a token renewed or cleared in the store takes
    /// effect on the next request.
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

    public async Task<IEnumerable<Faq>> GetAllAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // The list arrives wrapped in a "content" envelope.
            var response = await _http.GetFromJsonAsync<FaqListResponse>("faq", ct);
            // Gives an empty list whether the body is JSON null, lacks "content" or has "content":
            // null.
            return response?.Content ?? new List<Faq>();
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch FAQs");
            throw;
        }
    }

    public async Task<Faq?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // A 404 throws HttpRequestException instead of returning null, so the result is null
            // only when the body is JSON null.
            return await _http.GetFromJsonAsync<Faq>($"faq/{id}", ct);
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch FAQ {FaqId}", id);
            throw;
        }
    }

    public async Task<Faq?> CreateAsync(Faq faq, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.PostAsJsonAsync("faq", faq, ct);
            // An error status returns null without logging or throwing.
            if (!response.IsSuccessStatusCode) return null;
            var json = await response.Content.ReadAsStringAsync(ct);
            // Deserializes case-insensitively, as the Get calls do through the web defaults. An
            // empty success body makes Deserialize throw JsonException, which this catch does not
            // handle.
            return JsonSerializer.Deserialize<Faq>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to create FAQ");
            throw;
        }
    }

    public async Task<Faq?> UpdateAsync(int id, Faq faq, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.PutAsJsonAsync($"faq/{id}", faq, ct);
            if (!response.IsSuccessStatusCode) return null;
            var json = await response.Content.ReadAsStringAsync(ct);
            return JsonSerializer.Deserialize<Faq>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to update FAQ {FaqId}", id);
            throw;
        }
    }

    public async Task<bool> DeleteAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.DeleteAsync($"faq/{id}", ct);
            // Reports the status as a bool; only transport failures throw.
            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to delete FAQ {FaqId}", id);
            throw;
        }
    }

    /// <summary>
    /// Only Content is mapped, so any other properties of the body are skipped. Content starts as
    /// an empty list when the body lacks it.
    /// </summary>
    private class FaqListResponse
    {
        public List<Faq> Content { get; set; } = new();
    }
}

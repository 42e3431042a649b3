/*
 * Reads, creates, updates and deletes announcements over HTTP for the admin pages. Before every
 * request EnsureAuthHeader copies the current token from the token store into the shared client's
 * default Authorization header, so a token change shows up on the next call. Transport failures,
 * and error statuses on the two reads, are logged and rethrown. A refused create or update returns
 * null and a refused delete returns false, with no log entry.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using PelteDor.Application.DTOs;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services;

public class AnnouncementBrowserClient : IAnnouncementBrowserClient
{
    private readonly HttpClient _http;
    private readonly ILogger<AnnouncementBrowserClient> _logger;
    private readonly ITokenStore _tokenStore;

    public AnnouncementBrowserClient(
        HttpClient http,
        ILogger<AnnouncementBrowserClient> logger,
        ITokenStore tokenStore)
    {
        _http = http;
        _logger = logger;
        _tokenStore = tokenStore;
    }

    /// <summary>
    /// Writes to DefaultRequestHeaders, which every later request through this HttpClient instance
    /// carries. A null or empty token clears the header, so an earlier token is not sent again.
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

    public async Task<IEnumerable<Announcement>> GetAllAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // GetFromJsonAsync throws HttpRequestException on a non-success status, so an error
            // response is logged and rethrown rather than treated as an empty list. A null body,
            // or a "data" field that is null, yields an empty list.
            var response = await _http.GetFromJsonAsync<AnnouncementListResponse>("announcement", ct);
            return response?.Data ?? new List<Announcement>();
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch announcements");
            throw;
        }
    }

    public async Task<Announcement?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // A missing id also throws here instead of returning null. Null comes back only when
            // the body is the JSON literal null.
            return await _http.GetFromJsonAsync<Announcement>($"announcement/{id}", ct);
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch announcement {AnnouncementId}", id);
            throw;
        }
    }

    public async Task<Announcement?> CreateAsync(AnnouncementDto dto, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.PostAsJsonAsync("announcement", dto, ct);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            // The body is read as text and deserialized case-insensitively, so field names that
            // differ only in case still bind. An empty or malformed body throws JsonException,
            // which the catch below does not log.
            var json = await response.Content.ReadAsStringAsync(ct);
            return JsonSerializer.Deserialize<Announcement>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to create announcement");
            throw;
        }
    }

    public async Task<Announcement?> UpdateAsync(int id, AnnouncementDto dto, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.PutAsJsonAsync($"announcement/{id}", dto, ct);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            var json = await response.Content.ReadAsStringAsync(ct);
            return JsonSerializer.Deserialize<Announcement>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to update announcement {AnnouncementId}", id);
            throw;
        }
    }

    public async Task<bool> DeleteAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.DeleteAsync($"announcement/{id}", ct);
            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to delete announcement {AnnouncementId}", id);
            throw;
        }
    }

    /// <summary>
    /// Envelope for the list call. Data binds to a "data" field because GetFromJsonAsync uses web
    /// defaults, which match names case-insensitively.
    /// </summary>
    private class AnnouncementListResponse
    {
        public List<Announcement> Data { get; set; } = new();
    }
}

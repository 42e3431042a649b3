/*
 * Admin access to client records: a filtered, paged list plus read, create, update and delete by
 * id under the "client" path. Each method refreshes the bearer header from the token store before
 * its request. It logs any HttpRequestException with context and rethrows it, including error
 * statuses raised by the GET helpers. Create and update return null, and delete returns false,
 * when the API refuses, with no log entry.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using PelteDor.Application.DTOs;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services;

public class ClientBrowserClient : IClientBrowserClient
{
    private readonly HttpClient _http;
    private readonly ILogger<ClientBrowserClient> _logger;
    private readonly ITokenStore _tokenStore;

    public ClientBrowserClient(
        HttpClient http,
        ILogger<ClientBrowserClient> logger,
        ITokenStore tokenStore)
    {
        _http = http;
        _logger = logger;
        _tokenStore = tokenStore;
    }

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

    public async Task<(IEnumerable<Client> Items, int Total)> GetPagedAsync(int page = 1, int pageSize = 20, string? status = null, string? search = null, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // Filters are appended only when non-empty, so page 2, size 20, status "active" and
            // search "a b" give "client?page=2&pageSize=20&status=active&search=a%20b". The search
            // text is escaped so characters such as & or spaces cannot split the query.
            var url = $"client?page={page}&pageSize={pageSize}";
            if (!string.IsNullOrEmpty(status)) url += $"&status={status}";
            if (!string.IsNullOrEmpty(search)) url += $"&search={Uri.EscapeDataString(search)}";
            var response = await _http.GetFromJsonAsync<ClientPagedResponse>(url, ct);
            return response != null ? (response.Data, response.Total) : (new List<Client>(), 0);
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch clients");
            throw;
        }
    }

    public async Task<Client?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            // A missing id throws and goes through the catch below rather than returning null.
            return await _http.GetFromJsonAsync<Client>($"client/{id}", ct);
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch client {ClientId}", id);
            throw;
        }
    }

    public async Task<Client?> CreateAsync(CreateClientDto dto, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.PostAsJsonAsync("client", dto, ct);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            var json = await response.Content.ReadAsStringAsync(ct);
            // Deserialized case-insensitively to match how GetFromJsonAsync binds the same entity
            // in the read calls. An empty or malformed body throws JsonException, which is not
            // logged here.
            return JsonSerializer.Deserialize<Client>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to create client");
            throw;
        }
    }

    public async Task<Client?> UpdateAsync(int id, CreateClientDto dto, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.PutAsJsonAsync($"client/{id}", dto, ct);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            var json = await response.Content.ReadAsStringAsync(ct);
            return JsonSerializer.Deserialize<Client>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to update client {ClientId}", id);
            throw;
        }
    }

    public async Task<bool> DeleteAsync(int id, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthHeader();
            var response = await _http.DeleteAsync($"client/{id}", ct);
            // False covers any refused status, including a missing id. Only transport failures
            // throw.
            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to delete client {ClientId}", id);
            throw;
        }
    }

    /// <summary>
    /// Unlike the blog envelope there is no name mapping. The list binds to a "data" field and the
    /// count to "total", matched case-insensitively.
    /// </summary>
    private class ClientPagedResponse
    {
        public List<Client> Data { get; set; } = new();
        public int Total { get; set; }
    }
}

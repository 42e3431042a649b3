/*
 * Admin access to blog posts: paged lists of active and archived posts, single-post reads, create,
 * update, delete, restore, and a publish toggle built on update. Each call first refreshes the
 * default Authorization header from the token store. Nothing here catches exceptions, so transport
 * errors, error statuses on GET and malformed JSON all reach the caller unlogged. Writes report a
 * refused request as null or false instead of throwing.
 */
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using PelteDor.Application.DTOs;

namespace PelteDor.Web.Components.Admin.Services;

public class BlogBrowserClient : IBlogBrowserClient
{
    private readonly HttpClient _http;
    private readonly ILogger<BlogBrowserClient> _logger;
    private readonly ITokenStore _tokenStore;

    public BlogBrowserClient(HttpClient http, ILogger<BlogBrowserClient> logger, ITokenStore tokenStore)
    {
        _http = http;
        _logger = logger;
        _tokenStore = tokenStore;
    }

    /// <summary>
    /// Reads the token at call time rather than caching it, so the header follows sign-in and
    /// sign-out. A null or empty token removes the header.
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

    public async Task<(IEnumerable<BlogPostResponseDto> Items, int Total)> GetAdminPagedAsync(int page = 1, int pageSize = 20, CancellationToken ct = default)
    {
        EnsureAuthHeader();
        // page and pageSize go into the query unchecked, so page 2 with size 20 requests
        // "blog/admin?page=2&pageSize=20". A null body falls back to an empty list with total 0.
        var response = await _http.GetFromJsonAsync<PagedResponse>($"blog/admin?page={page}&pageSize={pageSize}", ct);
        return response != null ? (response.Data, response.Total) : (new List<BlogPostResponseDto>(), 0);
    }

    public async Task<(IEnumerable<BlogPostResponseDto> Items, int Total)> GetArchivedPagedAsync(int page = 1, int pageSize = 20, CancellationToken ct = default)
    {
        EnsureAuthHeader();
        var response = await _http.GetFromJsonAsync<PagedResponse>($"blog/admin/archived?page={page}&pageSize={pageSize}", ct);
        return response != null ? (response.Data, response.Total) : (new List<BlogPostResponseDto>(), 0);
    }

    public async Task<BlogPostResponseDto?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        EnsureAuthHeader();
        return await _http.GetFromJsonAsync<BlogPostResponseDto>($"blog/admin/{id}", ct);
    }

    public async Task<BlogPostResponseDto?> CreateAsync(CreateBlogPostDto dto, CancellationToken ct = default)
    {
        EnsureAuthHeader();
        var response = await _http.PostAsJsonAsync("blog", dto, ct);
        // A refused write yields null content, so the method returns null without reading the
        // error body.
        var created = response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync(ct) : null;
        
        if (created == null) return null;
        return JsonSerializer.Deserialize<BlogPostResponseDto>(created, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
    }

    public async Task<BlogPostResponseDto?> UpdateAsync(int id, CreateBlogPostDto dto, CancellationToken ct = default)
    {
        EnsureAuthHeader();
        var response = await _http.PutAsJsonAsync($"blog/{id}", dto, ct);
        var updated = response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync(ct) : null;
        
        if (updated == null) return null;
        return JsonSerializer.Deserialize<BlogPostResponseDto>(updated, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
    }

    public async Task<bool> DeleteAsync(int id, CancellationToken ct = default)
    {
        EnsureAuthHeader();
        var response = await _http.DeleteAsync($"blog/{id}", ct);
        
        return response.IsSuccessStatusCode;
    }

    public async Task<bool> RestoreAsync(int id, CancellationToken ct = default)
    {
        EnsureAuthHeader();
        // Posts with no body; only the id in the path identifies the post.
        var response = await _http.PostAsync($"blog/{id}/restore", null, ct);
        
        return response.IsSuccessStatusCode;
    }

    public async Task<bool> TogglePublishAsync(int id, CreateBlogPostDto dto, CancellationToken ct = default)
    {
        // Goes through the same PUT as UpdateAsync with the full dto. It returns true only when
        // that call returns a non-null post, so a success whose body is JSON null counts as false.
        var result = await UpdateAsync(id, dto, ct);
        
        return result != null;
    }

    /// <summary>
    /// Mirrors the paged envelope from the API: one page of Data (sent as "items") and the overall
    /// Total.
    /// </summary>
    private sealed class PagedResponse
    {
        /// <summary>
        /// Without this attribute the property would look for "data" and stay an empty list. Total
        /// needs no attribute because GetFromJsonAsync matches names case-insensitively.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("items")]
        public List<BlogPostResponseDto> Data { get; set; } = new();
        public int Total { get; set; }
    }
}

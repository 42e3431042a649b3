/*
 * Loads the full category list for the admin pages from the "category" endpoint; a null body
 * becomes an empty list, and transport or status failures are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Components.Admin.Services;

public class CategoryBrowserClient : ICategoryBrowserClient
{
    private readonly HttpClient _http;
    private readonly ILogger<CategoryBrowserClient> _logger;

    public CategoryBrowserClient(HttpClient http, ILogger<CategoryBrowserClient> logger)
    {
        _http = http;
        _logger = logger;
    }

    public async Task<IReadOnlyList<Category>> GetAllAsync(CancellationToken ct = default)
    {
        try
        {
            // This client sets no Authorization header itself, so the request carries whatever
            // defaults this HttpClient already has.
            var categories = await _http.GetFromJsonAsync<List<Category>>("category", ct);
            return categories ?? new List<Category>();
        }
        catch (HttpRequestException ex)
        {
            _logger.LogError(ex, "Failed to fetch categories");
            throw;
        }
    }
}

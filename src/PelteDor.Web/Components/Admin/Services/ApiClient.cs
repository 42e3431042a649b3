/*
 * Sends JSON requests to the host's own API by resolving each endpoint under "api/" against the
 * navigation base URI. Every request carries one bearer token, set at construction or by a later
 * SetAuthToken call. Reads and writes deserialize responses case-insensitively. When GetAsync is
 * asked for object, it instead turns the JSON into plain dictionaries, lists and scalars through
 * ToPlain.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;

namespace PelteDor.Web.Components.Admin.Services;

/// <summary>
/// Generic API caller whose reads and writes swallow every failure and return default, so a null or
/// zero result can mean an error status, a network fault or a bad payload; deletes throw.
/// </summary>
public class ApiClient : IApiClient
{
    private readonly HttpClient _httpClient;
    private readonly NavigationManager _navigationManager;
    private string? _authToken;

    public ApiClient(HttpClient httpClient, NavigationManager navigationManager, ITokenStore tokenStore)
    {
        _httpClient = httpClient;
        _navigationManager = navigationManager;
        // The signed-in operator's token, as the browser clients send it.
        _ = SetAuthToken(tokenStore.AccessToken);
    }

    /// <summary>
    /// Replaces the default Authorization header on the injected HttpClient, so the change applies
    /// to every later request from this instance. Only a null token removes the header.
    /// </summary>
    public async Task SetAuthToken(string? token)
    {
        _authToken = token;
        if (token != null)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                "Bearer", token);
        }
        else
        {
            _httpClient.DefaultRequestHeaders.Authorization = null;
        }
    }

    public async Task<T?> GetAsync<T>(string endpoint)
    {
        try
        {
            var response = await _httpClient.GetAsync(BuildApiUri(endpoint));
            if (!response.IsSuccessStatusCode) return default;

            var json = await response.Content.ReadAsStringAsync();
            // Read as object or dynamic, JSON objects come back as dictionaries of plain values.
            if (typeof(T) == typeof(object))
                return (T?)ToPlain(JsonSerializer.Deserialize<JsonElement>(json));
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });
        }
        catch
        {
            return default;
        }
    }

    /// <summary>
    /// Recursively converts a parsed JSON value. A number that fits Int32 becomes int, otherwise
    /// decimal: 42 gives int 42, while 3.5 and 3000000000 give decimal. Null and undefined give
    /// null. A JSON object with a repeated key makes ToDictionary throw, and GetAsync's catch turns
    /// that into default.
    /// </summary>
    private static object? ToPlain(JsonElement e) => e.ValueKind switch
    {
        JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => ToPlain(p.Value)!),
        JsonValueKind.Array => e.EnumerateArray().Select(ToPlain).ToList(),
        JsonValueKind.String => e.GetString(),
        JsonValueKind.Number => e.TryGetInt32(out var i) ? (object)i : e.GetDecimal(),
        JsonValueKind.True or JsonValueKind.False => e.GetBoolean(),
        _ => null
    };

    public async Task<T?> PostAsync<T>(string endpoint, object data)
    {
        try
        {
            // The request is serialized with default options, so property names go out exactly as
            // declared on the data object. Only the response side is matched case-insensitively.
            var json = JsonSerializer.Serialize(data);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var response = await _httpClient.PostAsync(BuildApiUri(endpoint), content);
            if (!response.IsSuccessStatusCode) return default;

            var responseJson = await response.Content.ReadAsStringAsync();
            return JsonSerializer.Deserialize<T>(responseJson, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });
        }
        catch
        {
            return default;
        }
    }

    public async Task<T?> PutAsync<T>(string endpoint, object data)
    {
        try
        {
            var json = JsonSerializer.Serialize(data);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var response = await _httpClient.PutAsync(BuildApiUri(endpoint), content);
            if (!response.IsSuccessStatusCode) return default;

            var responseJson = await response.Content.ReadAsStringAsync();
            return JsonSerializer.Deserialize<T>(responseJson, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });
        }
        catch
        {
            return default;
        }
    }

    /// <summary>
    /// A refused delete or a network fault throws, so callers can tell whether the delete happened.
    /// </summary>
    public async Task DeleteAsync(string endpoint)
    {
        var response = await _httpClient.DeleteAsync(BuildApiUri(endpoint));
        response.EnsureSuccessStatusCode();
    }

    private Uri BuildApiUri(string endpoint)
    {
        // Trimming leading slashes makes "/blog/1" and "blog/1" both become "api/blog/1" instead
        // of "api//blog/1". Because BaseUri ends in a slash, the result is appended under the
        // app's base path rather than replacing its last segment.
        var relative = "api/" + endpoint.TrimStart('/');
        return new Uri(new Uri(_navigationManager.BaseUri), relative);
    }
}

using Microsoft.JSInterop;

namespace PelteDor.Web.Components.Admin.Services;

public interface ILocalStorageService
{
    /// <summary>Returns null when the key is not stored.</summary>
    Task<string?> GetItemAsStringAsync(string key);
}

/// <summary>
/// Reads the browser's localStorage through JS interop; during prerendering the call throws, and
/// callers fall back to their defaults.
/// </summary>
public class LocalStorageService : ILocalStorageService
{
    private readonly IJSRuntime _js;

    public LocalStorageService(IJSRuntime js)
    {
        _js = js;
    }

    public async Task<string?> GetItemAsStringAsync(string key)
        => await _js.InvokeAsync<string?>("localStorage.getItem", key);
}

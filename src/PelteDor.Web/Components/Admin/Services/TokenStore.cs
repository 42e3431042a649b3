using Microsoft.JSInterop;

namespace PelteDor.Web.Components.Admin.Services;

public interface ITokenStore
{
    string? AccessToken { get; set; }
    string? RefreshToken { get; set; }
    /// <summary>UTC ticks at which the access token expires; 0 when unknown.</summary>
    long TokenExpiryTicks { get; set; }
    void Clear();
}

/// <summary>
/// Token pair returned by the refresh endpoint; ExpiresIn is in seconds.
/// </summary>
public record WasmAuthTokenPair(string AccessToken, string RefreshToken, int ExpiresIn);

/// <summary>
/// In the browser the tokens live in localStorage, where admin-session.js puts them after login,
/// so the store sees a sign-in made outside .NET. Where JS cannot be called synchronously, as
/// during server prerendering, they are kept in memory only.
/// </summary>
public class TokenStore : ITokenStore
{
    private const string AccessTokenKey = "peltedor-admin-access-token";
    private const string RefreshTokenKey = "peltedor-admin-refresh-token";
    private const string TokenExpiryKey = "peltedor-admin-token-expiry";

    private readonly IJSInProcessRuntime? _js;
    private string? _accessToken;
    private string? _refreshToken;
    private long _tokenExpiryTicks;

    public TokenStore(IJSRuntime js)
    {
        _js = js as IJSInProcessRuntime;
    }

    public string? AccessToken
    {
        get => _js != null ? Read(AccessTokenKey) : _accessToken;
        set { _accessToken = value; Write(AccessTokenKey, value); }
    }

    public string? RefreshToken
    {
        get => _js != null ? Read(RefreshTokenKey) : _refreshToken;
        set { _refreshToken = value; Write(RefreshTokenKey, value); }
    }

    public long TokenExpiryTicks
    {
        get => _js != null ? (long.TryParse(Read(TokenExpiryKey), out var ticks) ? ticks : 0) : _tokenExpiryTicks;
        set { _tokenExpiryTicks = value; Write(TokenExpiryKey, value == 0 ? null : value.ToString()); }
    }

    public void Clear()
    {
        AccessToken = null;
        RefreshToken = null;
        TokenExpiryTicks = 0;
    }

    private string? Read(string key) => _js!.Invoke<string?>("localStorage.getItem", key);

    private void Write(string key, string? value)
    {
        if (_js == null) return;
        if (value == null)
            _js.InvokeVoid("localStorage.removeItem", key);
        else
            _js.InvokeVoid("localStorage.setItem", key, value);
    }
}

using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Components.Authorization;

namespace PelteDor.Web.Components.Admin.Services;

/// <summary>
/// Builds the admin user from the claims in the stored admin JWT. The signature is not checked
/// here; the API checks it on every call.
/// </summary>
public class CustomAuthenticationStateProvider : AuthenticationStateProvider
{
    private static readonly AuthenticationState Anonymous = new(new ClaimsPrincipal(new ClaimsIdentity()));

    private readonly ITokenStore _tokenStore;

    public CustomAuthenticationStateProvider(ITokenStore tokenStore)
    {
        _tokenStore = tokenStore;
    }

    public override Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var identity = ReadIdentity(_tokenStore.AccessToken, canRefresh: !string.IsNullOrEmpty(_tokenStore.RefreshToken));
        return Task.FromResult(identity == null ? Anonymous : new AuthenticationState(new ClaimsPrincipal(identity)));
    }

    public Task LogoutAsync()
    {
        _tokenStore.Clear();
        NotifyAuthenticationStateChanged(Task.FromResult(Anonymous));
        return Task.CompletedTask;
    }

    /// <summary>
    /// Each payload property becomes a claim of the same type, one per element for arrays. An
    /// expired token counts as signed out unless a refresh token can renew it.
    /// </summary>
    private static ClaimsIdentity? ReadIdentity(string? token, bool canRefresh)
    {
        var parts = token?.Split('.');
        if (parts is not { Length: 3 }) return null;

        try
        {
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            using var doc = JsonDocument.Parse(Convert.FromBase64String(payload));
            var root = doc.RootElement;

            if (!canRefresh && root.TryGetProperty("exp", out var exp)
                && DateTimeOffset.FromUnixTimeSeconds(exp.GetInt64()) <= DateTimeOffset.UtcNow)
                return null;

            var claims = new List<Claim>();
            foreach (var property in root.EnumerateObject())
            {
                if (property.Value.ValueKind == JsonValueKind.Array)
                    claims.AddRange(property.Value.EnumerateArray().Select(v => new Claim(property.Name, v.ToString())));
                else
                    claims.Add(new Claim(property.Name, property.Value.ToString()));
            }
            return new ClaimsIdentity(claims, "jwt");
        }
        catch (Exception ex) when (ex is FormatException or JsonException or InvalidOperationException)
        {
            return null;
        }
    }
}

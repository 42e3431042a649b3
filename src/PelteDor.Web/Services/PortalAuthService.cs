using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Options;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Services;

/// <summary>
/// The "Authentication" section: one id/secret pair per social login provider.
/// </summary>
public class PortalAuthOptions
{
    public ProviderOptions Google { get; set; } = new();
    public ProviderOptions Naver { get; set; } = new();
    public ProviderOptions Kakao { get; set; } = new();

    public class ProviderOptions
    {
        public string? ClientId { get; set; }
        public string? ClientSecret { get; set; }
    }
}

/// <summary>
/// Client portal sign-in: local accounts by email and password, and the PortalCookie scheme that
/// Program.cs registers for every portal page.
/// </summary>
public class PortalAuthService
{
    public const string CookieScheme = "PortalCookie";

    private readonly PortalUserService _portalUsers;
    private readonly ClientService _clients;
    private readonly PortalAuthOptions _options;
    private readonly PasswordHasher<PortalUser> _passwordHasher = new();

    public PortalAuthService(PortalUserService portalUsers, ClientService clients, IOptions<PortalAuthOptions> options)
    {
        _portalUsers = portalUsers;
        _clients = clients;
        _options = options.Value;
    }

    /// <summary>
    /// A provider ("google", "naver" or "kakao") is enabled when both its id and secret are set,
    /// the same rule Program.cs uses to register its scheme.
    /// </summary>
    public bool IsProviderEnabled(string provider)
    {
        var settings = provider.ToLowerInvariant() switch
        {
            "google" => _options.Google,
            "naver" => _options.Naver,
            "kakao" => _options.Kakao,
            _ => null
        };
        return !string.IsNullOrWhiteSpace(settings?.ClientId) && !string.IsNullOrWhiteSpace(settings?.ClientSecret);
    }

    /// <summary>
    /// Returns the user for a matching local email and password, or null; social-only accounts
    /// have no password and never match.
    /// </summary>
    public async Task<PortalUser?> ValidateLocalAsync(string email, string password, CancellationToken ct = default)
    {
        var user = await _portalUsers.GetByEmailAsync(email, ct);
        if (user == null || string.IsNullOrEmpty(user.PasswordHash))
            return null;
        return _passwordHasher.VerifyHashedPassword(user, user.PasswordHash, password) == PasswordVerificationResult.Failed
            ? null
            : user;
    }

    /// <summary>
    /// Creates a local account with a hashed password, linked to the client with that email or
    /// phone when one exists, and returns its id.
    /// </summary>
    public async Task<int> RegisterLocalAsync(string name, string email, string? phone, string password, CancellationToken ct = default)
    {
        var passwordHash = _passwordHasher.HashPassword(new PortalUser { Provider = "local", Email = email }, password);
        return await _portalUsers.RegisterLocalAsync(name, email, phone, passwordHash, await FindClientIdAsync(email, phone, ct), ct);
    }

    /// <summary>
    /// The id of the client with this email, else of the one with this phone, or null.
    /// </summary>
    public async Task<int?> FindClientIdAsync(string? email, string? phone, CancellationToken ct = default)
    {
        var client = (string.IsNullOrWhiteSpace(email) ? null : await _clients.GetByEmailAsync(email.Trim(), ct))
            ?? (string.IsNullOrWhiteSpace(phone) ? null : await _clients.GetByPhoneAsync(phone.Trim(), ct));
        return client?.Id;
    }

    public Task SignInAsync(HttpContext httpContext, PortalUser user)
    {
        var claims = new List<Claim>
        {
            new(ClaimTypes.NameIdentifier, user.Id.ToString()),
            new(ClaimTypes.Name, user.Name ?? user.Email ?? ""),
        };
        if (!string.IsNullOrEmpty(user.Email))
            claims.Add(new Claim(ClaimTypes.Email, user.Email));
        if (user.ClientId.HasValue)
            claims.Add(new Claim("client_id", user.ClientId.Value.ToString()));

        return httpContext.SignInAsync(CookieScheme, new ClaimsPrincipal(new ClaimsIdentity(claims, CookieScheme)));
    }
}

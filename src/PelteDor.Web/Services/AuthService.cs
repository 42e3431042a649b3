using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Web.Services;

/// <summary>
/// Tokens handed to the admin client after a successful login or refresh; ExpiresIn is in seconds.
/// </summary>
public record AdminTokenResponse(string AccessToken, string RefreshToken, int ExpiresIn);

/// <summary>
/// Admin login: checks the password against the stored hash and issues the JWT that Program.cs
/// validates (issuer peltedor-admin, audience peltedor-admin-client, HMAC-SHA256 over the ASCII
/// bytes of Jwt:SecretKey).
/// </summary>
public class AuthService
{
    public const string Issuer = "peltedor-admin";
    public const string Audience = "peltedor-admin-client";
    private static readonly TimeSpan AccessTokenLifetime = TimeSpan.FromHours(1);
    private static readonly TimeSpan RefreshTokenLifetime = TimeSpan.FromDays(7);

    private readonly IAdminUserRepository _adminUsers;
    private readonly IConfiguration _configuration;
    private readonly IMemoryCache _cache;
    private readonly PasswordHasher<AdminUser> _passwordHasher = new();

    public AuthService(IAdminUserRepository adminUsers, IConfiguration configuration, IMemoryCache cache)
    {
        _adminUsers = adminUsers;
        _configuration = configuration;
        _cache = cache;
    }

    /// <summary>
    /// Creates the operator account from AdminAccount:Username and AdminAccount:Password when both
    /// are set and no account has that username; an existing account is left as it is.
    /// </summary>
    public async Task EnsureAdminAccountAsync()
    {
        var username = _configuration["AdminAccount:Username"];
        var password = _configuration["AdminAccount:Password"];
        if (string.IsNullOrWhiteSpace(username) || string.IsNullOrEmpty(password)
            || await _adminUsers.GetByUsernameAsync(username) != null)
            return;

        var user = new AdminUser { Username = username };
        user.PasswordHash = _passwordHasher.HashPassword(user, password);
        await _adminUsers.CreateAsync(user);
    }

    /// <summary>
    /// Returns null for an unknown username or a wrong password alike, so callers cannot tell
    /// which one failed.
    /// </summary>
    public async Task<AdminTokenResponse?> LoginAsync(string username, string password, CancellationToken ct = default)
    {
        var user = await _adminUsers.GetByUsernameAsync(username);
        if (user == null || string.IsNullOrEmpty(user.PasswordHash))
            return null;

        var verification = _passwordHasher.VerifyHashedPassword(user, user.PasswordHash, password);
        if (verification == PasswordVerificationResult.Failed)
            return null;
        // A hash made with older hasher settings is replaced while the plain password is at hand.
        if (verification == PasswordVerificationResult.SuccessRehashNeeded)
            await _adminUsers.UpdatePasswordHashAsync(user.Id, _passwordHasher.HashPassword(user, password));

        await _adminUsers.UpdateLastLoginAtAsync(user.Id);
        return IssueTokens(user);
    }

    /// <summary>
    /// Trades a refresh token for a new pair; null when it is unknown or expired, or its account is
    /// gone. The old token stays valid until it expires, because the admin client's API calls run
    /// side by side and each one that meets a 401 refreshes with the token it read.
    /// </summary>
    public async Task<AdminTokenResponse?> RefreshAsync(string refreshToken, CancellationToken ct = default)
    {
        if (!_cache.TryGetValue(RefreshKey(refreshToken), out int userId))
            return null;

        var user = await _adminUsers.GetByIdAsync(userId);
        return user == null ? null : IssueTokens(user);
    }

    private AdminTokenResponse IssueTokens(AdminUser user)
    {
        var refreshToken = Base64UrlEncoder.Encode(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32));
        _cache.Set(RefreshKey(refreshToken), user.Id, RefreshTokenLifetime);
        return new AdminTokenResponse(CreateAccessToken(user), refreshToken, (int)AccessTokenLifetime.TotalSeconds);
    }

    private static string RefreshKey(string refreshToken) => $"admin-refresh:{refreshToken}";

    private string CreateAccessToken(AdminUser user)
    {
        var secret = _configuration["Jwt:SecretKey"]
            ?? throw new InvalidOperationException("Missing JWT SecretKey");
        var signingKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(secret));

        return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Issuer = Issuer,
            Audience = Audience,
            Subject = new ClaimsIdentity(
            [
                new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()),
                new Claim(ClaimTypes.Name, user.Username),
            ]),
            Expires = DateTime.UtcNow.Add(AccessTokenLifetime),
            SigningCredentials = new SigningCredentials(signingKey, SecurityAlgorithms.HmacSha256),
        });
    }
}

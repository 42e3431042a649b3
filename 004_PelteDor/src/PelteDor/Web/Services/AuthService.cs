using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Identity;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Web.Services;

/// <summary>
/// Tokens handed to the admin client after a successful login; ExpiresIn is in seconds. No refresh
/// token is issued yet, so RefreshToken is empty and the client signs in again on expiry.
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

    private readonly IAdminUserRepository _adminUsers;
    private readonly IConfiguration _configuration;
    private readonly PasswordHasher<AdminUser> _passwordHasher = new();

    public AuthService(IAdminUserRepository adminUsers, IConfiguration configuration)
    {
        _adminUsers = adminUsers;
        _configuration = configuration;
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
        return new AdminTokenResponse(CreateAccessToken(user), "", (int)AccessTokenLifetime.TotalSeconds);
    }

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

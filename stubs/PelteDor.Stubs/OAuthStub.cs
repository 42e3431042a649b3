// Local stand-in for the Google, Naver and Kakao sign-in providers (OAuth 2.0 authorization-code flow), for development and tests.
using System.Buffers.Binary;
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.WebUtilities;

namespace PelteDor.Stubs;

/// <summary>The one user every provider signs in, read from the <c>TestUser</c> configuration section.</summary>
public sealed record TestUser(string Id, string Name, string Email, string GivenName, string? FamilyName, string? Picture, long KakaoId)
{
    public static TestUser From(IConfiguration config)
    {
        var section = config.GetSection("TestUser");
        string? Value(string key) => string.IsNullOrWhiteSpace(section[key]) ? null : section[key]!.Trim();

        var id = Value("Id") ?? "test-user-1";
        var name = Value("Name") ?? "테스트 사용자";
        var kakaoId = long.TryParse(Value("KakaoId"), out var k) && k > 0 ? k
            : long.TryParse(id, out var n) && n > 0 ? n
            : StableNumber(id);
        return new TestUser(id, name, Value("Email") ?? "portal-test@example.com",
            Value("GivenName") ?? name, Value("FamilyName"), Value("Picture"), kakaoId);
    }

    // Kakao ids are JSON numbers: derive a stable 10-digit one from a non-numeric id.
    private static long StableNumber(string id)
    {
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(id));
        return (long)(BinaryPrimitives.ReadUInt64BigEndian(hash) % 9_000_000_000UL) + 1_000_000_000L;
    }
}

/// <summary>One-time authorization codes and access tokens, per app instance.</summary>
public sealed class OAuthStore
{
    internal sealed record Grant(string Provider, string RedirectUri, string ClientId, string? Scope,
        string? Challenge, string? ChallengeMethod, DateTimeOffset Expires);

    private sealed record Token(string Provider, DateTimeOffset Expires);

    private readonly ConcurrentDictionary<string, Grant> _codes = new();
    private readonly ConcurrentDictionary<string, Token> _tokens = new();

    internal string IssueCode(Grant grant)
    {
        var code = NewSecret();
        _codes[code] = grant;
        return code;
    }

    /// <summary>Removes the code whatever happens next, so a code is good for one attempt only.</summary>
    internal Grant? RedeemCode(string code) => _codes.TryRemove(code, out var grant) ? grant : null;

    internal string IssueToken(string provider, TimeSpan lifetime)
    {
        var token = NewSecret();
        _tokens[token] = new Token(provider, DateTimeOffset.UtcNow + lifetime);
        return token;
    }

    internal bool IsValidToken(string token, string provider) =>
        _tokens.TryGetValue(token, out var t) && t.Provider == provider && t.Expires > DateTimeOffset.UtcNow;

    private static string NewSecret() => Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));
}

public static class OAuthStub
{
    private static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(10);
    private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);

    // Route prefix, configuration section under OAuth:, user-info path.
    private static readonly (string Prefix, string Section, string UserInfo)[] Providers =
    [
        ("google", "Google", "userinfo"),
        ("naver", "Naver", "me"),
        ("kakao", "Kakao", "me"),
    ];

    public static void Map(WebApplication app)
    {
        foreach (var (prefix, section, userInfo) in Providers)
        {
            app.MapGet($"/{prefix}/authorize", (HttpRequest req, OAuthStore store, IConfiguration config, ILoggerFactory logs) =>
                Authorize(prefix, section, req, store, config, logs.CreateLogger("OAuthStub")));
            app.MapPost($"/{prefix}/token", (HttpRequest req, OAuthStore store, IConfiguration config) =>
                Token(prefix, section, req, store, config));
            app.MapMethods($"/{prefix}/{userInfo}", ["GET", "POST"], (HttpRequest req, OAuthStore store, IConfiguration config) =>
                UserInfo(prefix, req, store, config));
        }
    }

    /// <summary>
    /// Unlike the real Google, Naver and Kakao pages, this shows no login or consent screen: every
    /// valid request signs in the configured test user at once and redirects straight back with a
    /// code.
    /// </summary>
    private static IResult Authorize(string provider, string section, HttpRequest req, OAuthStore store, IConfiguration config, ILogger log)
    {
        string? Q(string key) => string.IsNullOrEmpty(req.Query[key]) ? null : req.Query[key].ToString();

        var redirectUri = Q("redirect_uri");
        var clientId = Q("client_id");
        var challenge = Q("code_challenge");
        var method = Q("code_challenge_method") ?? (challenge is null ? null : "plain");

        if (redirectUri is null || !Uri.TryCreate(redirectUri, UriKind.Absolute, out var uri) || uri.Scheme is not ("http" or "https"))
            return OAuthError(400, "invalid_request", "redirect_uri is missing or not an absolute http(s) URL");
        if (Q("response_type") != "code")
            return OAuthError(400, "unsupported_response_type", "response_type must be 'code'");
        if (clientId is null)
            return OAuthError(400, "invalid_request", "client_id is missing");
        // When the section's ClientId is not configured, any client_id is accepted, and likewise
        // any secret at the token endpoint; the real providers refuse clients they have not
        // registered.
        var expectedId = config[$"OAuth:{section}:ClientId"];
        if (!string.IsNullOrEmpty(expectedId) && clientId != expectedId)
            return OAuthError(401, "invalid_client", "unknown client_id");
        if (provider == "google" && Q("scope") is null)
            return OAuthError(400, "invalid_request", "Missing required parameter: scope");
        if (method is not (null or "S256" or "plain"))
            return OAuthError(400, "invalid_request", "code_challenge_method must be S256 or plain");

        var code = store.IssueCode(new OAuthStore.Grant(provider, redirectUri, clientId, Q("scope"),
            challenge, method, DateTimeOffset.UtcNow + CodeLifetime));
        log.LogInformation("{Provider}: signed in the test user for client {ClientId}, redirecting to {RedirectUri}",
            provider, clientId, redirectUri);

        var query = new Dictionary<string, string?> { ["code"] = code };
        if (Q("state") is { } state)
            query["state"] = state;
        return Results.Redirect(QueryHelpers.AddQueryString(redirectUri, query));
    }

    private static async Task<IResult> Token(string provider, string section, HttpRequest req, OAuthStore store, IConfiguration config)
    {
        if (!req.HasFormContentType)
            return OAuthError(400, "invalid_request", "expected an application/x-www-form-urlencoded body");
        var form = await req.ReadFormAsync();
        string? F(string key) => string.IsNullOrEmpty(form[key]) ? null : form[key].ToString();

        // Client credentials may come in the body or as HTTP Basic auth (RFC 6749 section 2.3.1).
        string? basicId = null, basicSecret = null;
        if (AuthenticationHeaderValue.TryParse(req.Headers.Authorization, out var auth)
            && auth.Scheme.Equals("Basic", StringComparison.OrdinalIgnoreCase) && auth.Parameter is { } encoded)
        {
            try
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(encoded)).Split(':', 2);
                basicId = Uri.UnescapeDataString(pair[0].Replace('+', ' '));
                basicSecret = pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : null;
            }
            catch (FormatException)
            {
                return OAuthError(401, "invalid_client", "malformed Basic credentials");
            }
        }
        var clientId = F("client_id") ?? basicId;
        var clientSecret = F("client_secret") ?? basicSecret;

        if (F("grant_type") != "authorization_code")
            return OAuthError(400, "unsupported_grant_type", "only grant_type=authorization_code is supported");
        var expectedSecret = config[$"OAuth:{section}:ClientSecret"];
        if (!string.IsNullOrEmpty(expectedSecret) && clientSecret != expectedSecret)
            return OAuthError(401, "invalid_client", "wrong client_secret");
        if (F("code") is not { } code)
            return OAuthError(400, "invalid_request", "code is missing");

        var grant = store.RedeemCode(code);
        var problem =
            grant is null || grant.Provider != provider ? "unknown or already used code"
            : grant.Expires < DateTimeOffset.UtcNow ? "code expired"
            : grant.RedirectUri != F("redirect_uri") ? "redirect_uri does not match the authorization request"
            : grant.ClientId != clientId ? "client_id does not match the authorization request"
            : !PkceMatches(grant, F("code_verifier")) ? "code_verifier does not match code_challenge"
            : null;
        if (problem is not null)
            return OAuthError(400, "invalid_grant", problem);

        // Only an access token is returned; Naver and Kakao also return a refresh token with each
        // code exchange, so refreshing cannot be tried against this stub.
        var token = store.IssueToken(provider, TokenLifetime);
        req.HttpContext.Response.Headers.CacheControl = "no-store";
        return StubApp.Json(new
        {
            access_token = token,
            token_type = "Bearer",
            expires_in = (int)TokenLifetime.TotalSeconds,
            scope = grant!.Scope,
        });
    }

    private static bool PkceMatches(OAuthStore.Grant grant, string? verifier)
    {
        if (grant.Challenge is null)
            return true;
        if (verifier is null)
            return false;
        var expected = grant.ChallengeMethod == "S256"
            ? Base64Url.EncodeToString(SHA256.HashData(Encoding.ASCII.GetBytes(verifier)))
            : verifier;
        return CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(grant.Challenge));
    }

    private static IResult UserInfo(string provider, HttpRequest req, OAuthStore store, IConfiguration config)
    {
        var header = req.Headers.Authorization.ToString();
        var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null;
        if (token is null || !store.IsValidToken(token, provider))
        {
            req.HttpContext.Response.Headers.WWWAuthenticate = "Bearer error=\"invalid_token\"";
            // Each provider's own shape of "bad token" answer.
            return StubApp.Json(provider switch
            {
                "naver" => new { resultcode = "024", message = "Authentication failed (인증 실패하였습니다.)" },
                "kakao" => (object)new { msg = "this access token does not exist", code = -401 },
                _ => new { error = "invalid_request", error_description = "Invalid Credentials" },
            }, StatusCodes.Status401Unauthorized);
        }

        // Every valid token maps to the same test user, read again from configuration on each
        // call, whatever account the real provider would have returned.
        var user = TestUser.From(config);
        return StubApp.Json(provider switch
        {
            "google" => new
            {
                sub = user.Id,
                name = user.Name,
                given_name = user.GivenName,
                family_name = user.FamilyName,
                picture = user.Picture,
                email = user.Email,
                email_verified = true,
            },
            "naver" => new
            {
                resultcode = "00",
                message = "success",
                response = new { id = user.Id, nickname = user.Name, name = user.Name, email = user.Email },
            },
            _ => (object)new
            {
                id = user.KakaoId,
                connected_at = DateTimeOffset.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                properties = new { nickname = user.Name },
                kakao_account = new
                {
                    profile_nickname_needs_agreement = false,
                    profile = new { nickname = user.Name, is_default_image = true },
                    has_email = true,
                    email_needs_agreement = false,
                    is_email_valid = true,
                    is_email_verified = true,
                    email = user.Email,
                },
            },
        });
    }

    private static IResult OAuthError(int status, string error, string description) =>
        StubApp.Json(new { error, error_description = description }, status);
}

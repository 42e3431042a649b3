/*
 * Sits in an HttpClient pipeline, adds the stored access token as a bearer header to each outgoing
 * request, and recovers once from a 401. On a 401, if a refresh token is stored, it posts that
 * token to the auth refresh endpoint on the same scheme and host. It then saves the returned
 * tokens and expiry in the token store and resends the request; if the refresh fails, the store is
 * cleared. A second 401 after the retry is returned as it is, with no further refresh.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace PelteDor.Web.Components.Admin.Services;

/// <summary>
/// WASM HttpClient용 Token 자동 갱신 DelegatingHandler
/// 401 응답 시 refreshToken으로 새 accessToken 획득 후 재시도
/// </summary>
public class TokenRefreshHandler : DelegatingHandler
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<TokenRefreshHandler> _logger;

    public TokenRefreshHandler(IServiceProvider serviceProvider, ILogger<TokenRefreshHandler> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // The token store is resolved from the provider on every send instead of being held in a
        // field.
        var tokenStore = _serviceProvider.GetRequiredService<ITokenStore>();

        // Authorization 헤더 자동 주입
        if (!string.IsNullOrEmpty(tokenStore.AccessToken))
        {
            // Without a stored token, the request goes out with whatever Authorization header it
            // already had.
            request.Headers.Authorization =
                new AuthenticationHeaderValue("Bearer", tokenStore.AccessToken);
        }

        var response = await base.SendAsync(request, cancellationToken);

        // 401이면 refreshToken으로 갱신 시도
        if (response.StatusCode == HttpStatusCode.Unauthorized &&
            !string.IsNullOrEmpty(tokenStore.RefreshToken))
        {
            var newTokens = await RefreshTokenAsync(tokenStore.RefreshToken, request, cancellationToken);
            if (newTokens != null)
            {
                tokenStore.AccessToken = newTokens.AccessToken;
                tokenStore.RefreshToken = newTokens.RefreshToken;
                // ExpiresIn is in seconds; for example, 3600 stores the ticks of the current UTC
                // time plus one hour.
                tokenStore.TokenExpiryTicks = DateTime.UtcNow.AddSeconds(newTokens.ExpiresIn).Ticks;

                // 새 토큰으로 재시도
                request.Headers.Authorization =
                    new AuthenticationHeaderValue("Bearer", newTokens.AccessToken);
                // The same HttpRequestMessage is sent a second time; a request with body content
                // may not be resendable. The refused response is released first.
                response.Dispose();
                response = await base.SendAsync(request, cancellationToken);
            }
            else
            {
                _logger.LogWarning("토큰 갱신 실패 - 로그아웃");
                // Clearing the store drops both tokens, so later requests get no bearer header
                // from this handler and no refresh is tried until new tokens are stored.
                tokenStore.Clear();
            }
        }

        return response;
    }

    private async Task<WasmAuthTokenPair?> RefreshTokenAsync(
        string refreshToken, HttpRequestMessage originalRequest, CancellationToken ct)
    {
        try
        {
            // The refresh URL reuses the original request's scheme and authority, with a fixed
            // fallback only when the request has no URI; the path is appended to the host, not to
            // any base path the request had.
            var baseAddress = originalRequest.RequestUri?.Authority ?? "localhost:5001";
            var scheme = originalRequest.RequestUri?.Scheme ?? "http";
            var url = $"{scheme}://{baseAddress}/peltedor/api/auth/refresh";

            // A separate HttpClient sends the refresh call, so it does not pass back through this
            // handler, and a 401 from the refresh endpoint cannot start another refresh.
            using var httpClient = new HttpClient();
            var body = JsonSerializer.Serialize(new { refreshToken });
            var content = new StringContent(body, Encoding.UTF8, "application/json");

            var response = await httpClient.PostAsync(url, content, ct);
            if (!response.IsSuccessStatusCode)
            {
                _logger.LogWarning("Token refresh failed with status {StatusCode}", response.StatusCode);
                return null;
            }

            var json = await response.Content.ReadAsStringAsync(ct);
            var result = JsonSerializer.Deserialize<AuthTokenResponse>(json,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            // Fields missing from the reply keep AuthTokenResponse's empty-string and zero
            // defaults; only a JSON null body counts as a failure here.
            return result != null
                ? new WasmAuthTokenPair(result.AccessToken, result.RefreshToken, result.ExpiresIn)
                : null;
        }
        catch (Exception ex)
        {
            // Any exception, including cancellation, is logged and turned into null, which makes
            // SendAsync clear the token store.
            _logger.LogError(ex, "Exception during token refresh");
            return null;
        }
    }
}

/// <summary>
/// Shape of the refresh endpoint's reply, read case-insensitively so that camelCase fields bind;
/// ExpiresIn is the token lifetime in seconds, as SendAsync uses it.
/// </summary>
internal class AuthTokenResponse
{
    public string AccessToken { get; set; } = string.Empty;
    public string RefreshToken { get; set; } = string.Empty;
    public int ExpiresIn { get; set; }
}

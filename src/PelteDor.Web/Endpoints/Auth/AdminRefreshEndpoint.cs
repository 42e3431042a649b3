using FastEndpoints;
using PelteDor.Web.Services;

namespace PelteDor.Web.Endpoints.Auth;

public class AdminRefreshRequest
{
    public string RefreshToken { get; set; } = "";
}

/// <summary>
/// POST api/auth/refresh: answers 200 with a new token pair for a valid refresh token, 401
/// otherwise. TokenRefreshHandler calls it when an API call is refused.
/// </summary>
public class AdminRefreshEndpoint : Endpoint<AdminRefreshRequest, AdminTokenResponse>
{
    private readonly AuthService _authService;

    public AdminRefreshEndpoint(AuthService authService)
    {
        _authService = authService;
    }

    public override void Configure()
    {
        Post("api/auth/refresh");
        AllowAnonymous();
    }

    public override async Task HandleAsync(AdminRefreshRequest req, CancellationToken ct)
    {
        var tokens = string.IsNullOrEmpty(req.RefreshToken) ? null : await _authService.RefreshAsync(req.RefreshToken, ct);
        if (tokens == null)
        {
            await Send.UnauthorizedAsync(ct);
            return;
        }

        await Send.OkAsync(tokens, ct);
    }
}

/*
 * Handles admin sign-in through FastEndpoints and is open to callers without a token. Blank input
 * is refused before AuthService is asked, and a null result from AuthService becomes the 401.
 */
using FastEndpoints;
using PelteDor.Web.Services;

namespace PelteDor.Web.Endpoints.Auth;

public class AdminLoginRequest
{
    /// <summary>
    /// Defaults to empty strings so a missing JSON field reaches the blank check rather than null.
    /// </summary>
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
}

/// <summary>
/// POST api/auth/login: answers 200 with the admin tokens, 400 when a field is blank and 401 when
/// the username or password is wrong.
/// </summary>
public class AdminLoginEndpoint : Endpoint<AdminLoginRequest, AdminTokenResponse>
{
    private readonly AuthService _authService;

    public AdminLoginEndpoint(AuthService authService)
    {
        _authService = authService;
    }

    public override void Configure()
    {
        Post("api/auth/login");
        AllowAnonymous();
    }

    public override async Task HandleAsync(AdminLoginRequest req, CancellationToken ct)
    {
        // Only the username is checked for whitespace, so a password of spaces passes on to
        // AuthService; the username is then trimmed while the password is sent as typed.
        if (string.IsNullOrWhiteSpace(req.Username) || string.IsNullOrEmpty(req.Password))
        {
            AddError("사용자명과 비밀번호를 입력하세요.");
            await Send.ErrorsAsync(cancellation: ct);
            return;
        }

        var tokens = await _authService.LoginAsync(req.Username.Trim(), req.Password, ct);
        if (tokens == null)
        {
            await Send.UnauthorizedAsync(ct);
            return;
        }

        await Send.OkAsync(tokens, ct);
    }
}

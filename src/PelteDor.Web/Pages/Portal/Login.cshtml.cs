/*
 * Handles portal sign-in. A local email and password is checked and signed in on this page; a
 * social provider button starts a challenge that ends in ExternalCallback, and its error message
 * comes back here through TempData.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using PelteDor.Web.Services;

namespace PelteDor.Web.Pages.Portal;

public class LoginModel(PortalAuthService auth) : PageModel
{
    [BindProperty] public string? Email { get; set; }
    [BindProperty] public string? Password { get; set; }
    public string? ErrorMessage { get; set; }

    public void OnGet()
    {
        // A failed social sign-in comes back here with its message.
        ErrorMessage = TempData["PortalError"] as string;
    }

    public async Task<IActionResult> OnPostAsync(CancellationToken ct)
    {
        // Null fields are sent as empty strings, and an unknown email and a wrong password both
        // give null, so one message covers both.
        var user = await auth.ValidateLocalAsync(Email ?? "", Password ?? "", ct);
        if (user == null)
        {
            ErrorMessage = "이메일 또는 비밀번호가 올바르지 않습니다.";
            return Page();
        }
        await auth.SignInAsync(HttpContext, user);
        return RedirectToPage("/Portal/Index");
    }

    public IActionResult OnPostGoogle() => External("google", "PortalGoogle");
    public IActionResult OnPostNaver() => External("naver", "PortalNaver");
    public IActionResult OnPostKakao() => External("kakao", "PortalKakao");

    /// <summary>
    /// Sends the browser to the provider, which returns through PortalExternal to ExternalCallback.
    /// </summary>
    private IActionResult External(string provider, string scheme)
    {
        // A provider without both its id and secret configured has no scheme to challenge, so the
        // page is shown again with an error.
        if (!auth.IsProviderEnabled(provider))
        {
            ErrorMessage = "이 로그인 방식은 현재 사용할 수 없습니다.";
            return Page();
        }
        // RedirectUri is where PortalExternal lands after the provider answers, and the provider
        // item travels with the properties for ExternalCallback to read.
        var properties = new AuthenticationProperties { RedirectUri = Url.Page("/Portal/ExternalCallback") };
        properties.Items["provider"] = provider;
        return Challenge(properties, scheme);
    }
}

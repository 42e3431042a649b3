/*
 * Completes a social sign-in. It reads the temporary PortalExternal identity, finds or creates the
 * matching PortalUser, and links that user to a client record when one matches. It then swaps the
 * external cookie for the PortalCookie session, and any failure goes back to the login page with a
 * message.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using PelteDor.Application.Services;
using PelteDor.Web.Services;

namespace PelteDor.Web.Pages.Portal;

public class ExternalCallbackModel(PortalAuthService auth, PortalUserService portalUsers) : PageModel
{
    /// <summary>
    /// Turns the provider's PortalExternal identity into a PortalUser (by provider id, else by
    /// email, else a new one), links its client and signs it in with PortalCookie.
    /// </summary>
    public async Task<IActionResult> OnGetAsync(CancellationToken ct)
    {
        var result = await HttpContext.AuthenticateAsync("PortalExternal");
        // The provider item was set by LoginModel.External and returns with the authentication
        // properties; without it the callback cannot tell which provider answered.
        var provider = result.Properties?.Items.TryGetValue("provider", out var p) == true ? p : null;
        var providerId = result.Principal?.FindFirstValue(ClaimTypes.NameIdentifier);
        if (!result.Succeeded || provider == null || string.IsNullOrEmpty(providerId))
            return Failed("소셜 로그인 정보를 확인할 수 없습니다.");
        var name = result.Principal!.FindFirstValue(ClaimTypes.Name);
        var email = result.Principal.FindFirstValue(ClaimTypes.Email);

        var user = await portalUsers.GetByProviderAsync(provider, providerId, ct);
        // If an account already has this email, this provider is linked to it rather than a second
        // account being created; a blank email skips this step.
        if (user == null && !string.IsNullOrWhiteSpace(email))
        {
            user = await portalUsers.GetByEmailAsync(email, ct);
            if (user != null)
                await portalUsers.LinkOAuthAsync(user, provider, providerId, name, email, ct);
        }
        try
        {
            if (user == null)
            {
                // A missing name or email becomes an empty string, and a ValidationException from
                // registration is caught below. The new account is then read back by provider id
                // to get its entity.
                await portalUsers.RegisterOAuthAsync(name ?? "", email ?? "", null, provider, providerId, null, ct);
                user = (await portalUsers.GetByProviderAsync(provider, providerId, ct))!;
            }
        }
        catch (ValidationException ex)
        {
            return Failed(ex.Message);
        }
        // Only an account with no client yet is matched, by its stored email first and then its
        // phone.
        if (user.ClientId == null && await auth.FindClientIdAsync(user.Email, user.Phone, ct) is int clientId)
            await portalUsers.AttachClientAsync(user, clientId, ct);

        // The temporary external cookie is dropped before the portal session is issued.
        await HttpContext.SignOutAsync("PortalExternal");
        await auth.SignInAsync(HttpContext, user);
        return RedirectToPage("/Portal/Index");
    }

    private IActionResult Failed(string message)
    {
        TempData["PortalError"] = message;
        return RedirectToPage("/Portal/Login");
    }
}

/*
 * Creates a local portal account. The email is first checked against existing portal users, then
 * the account is registered through PortalAuthService and signed in with PortalCookie.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using PelteDor.Application.Services;
using PelteDor.Web.Services;

namespace PelteDor.Web.Pages.Portal;

public class RegisterModel(PortalAuthService auth, PortalUserService portalUsers) : PageModel
{
    [BindProperty] public string? Name { get; set; }
    [BindProperty] public string? Phone { get; set; }
    [BindProperty] public string? Email { get; set; }
    [BindProperty] public string? Password { get; set; }
    public string? ErrorMessage { get; set; }

    public void OnGet()
    {
    }

    /// <summary>
    /// Creates the local account and signs it in; an email already registered is refused.
    /// </summary>
    public async Task<IActionResult> OnPostAsync(CancellationToken ct)
    {
        try
        {
            // A blank email skips this check and goes straight to registration, whose
            // ValidationException message is shown instead.
            if (!string.IsNullOrWhiteSpace(Email) && await portalUsers.GetByEmailAsync(Email, ct) != null)
            {
                ErrorMessage = "이미 가입된 이메일입니다.";
                return Page();
            }
            await auth.RegisterLocalAsync(Name!, Email!, Phone, Password ?? "", ct);
        }
        catch (ValidationException ex)
        {
            ErrorMessage = ex.Message;
            return Page();
        }
        // RegisterLocalAsync gives back only the id, so the new user is looked up again by email
        // to build the sign-in cookie.
        await auth.SignInAsync(HttpContext, (await portalUsers.GetByEmailAsync(Email!, ct))!);
        return RedirectToPage("/Portal/Index");
    }
}

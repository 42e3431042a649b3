/*
 * Handles the contact form by passing the bound fields and the client IP to InquiryService; a
 * service ValidationException redisplays the page with the error, and success redirects back with
 * a TempData notice.
 */
using FastEndpoints;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.ComponentModel.DataAnnotations;
using PelteDor.Application.Services;

namespace PelteDor.Web.Pages;

public class ContactModel(InquiryService inquiries) : PageModel
{
    [BindProperty] public string? Name { get; set; }
    [BindProperty] public string? Phone { get; set; }
    [BindProperty] public string? Email { get; set; }
    [BindProperty] public string? ServiceType { get; set; }
    [BindProperty] public string? Message { get; set; }

    public void OnGet()
    {
    }

    public async Task<IActionResult> OnPostAsync(CancellationToken ct)
    {
        try
        {
            // Nulls in Name, ServiceType and Message reach the service for it to check; a missing
            // phone becomes an empty string.
            await inquiries.SubmitAsync(Name!, Phone ?? "", ServiceType!, Message!, Email,
                HttpContext.Connection.RemoteIpAddress?.ToString(), ct: ct);
        }
        catch (PelteDor.Application.Services.ValidationException ex)
        {
            // An empty key makes this a form-wide error rather than one tied to a field.
            ModelState.AddModelError(string.Empty, ex.Message);
            return Page();
        }
        TempData["Success"] = "문의가 접수되었습니다. 곧 연락드리겠습니다.";
        // Redirecting after success means a browser refresh does not resend the form.
        return RedirectToPage();
    }
}

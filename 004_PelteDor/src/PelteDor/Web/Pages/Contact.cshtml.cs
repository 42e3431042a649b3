using FastEndpoints;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.ComponentModel.DataAnnotations;

namespace PelteDor.Web.Pages;

public class ContactModel : PageModel
{
    public void OnGet()
    {
    }

    public IActionResult OnPost(ContactModel model)
    {
        TempData["Success"] = "문의가 접수되었습니다. 곧 연락드리겠습니다.";
        // Redirect after the post so a refresh does not resubmit the form.
        return RedirectToPage();
    }
}

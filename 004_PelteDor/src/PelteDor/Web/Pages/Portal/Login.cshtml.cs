using Microsoft.AspNetCore.Mvc.RazorPages;

namespace PelteDor.Web.Pages.Portal;

public class LoginModel : PageModel
{
    public string? ErrorMessage { get; set; }

    public void OnGet()
    {
    }
}

using Microsoft.AspNetCore.Mvc.RazorPages;

namespace PelteDor.Web.Pages.Portal;

public class RegisterModel : PageModel
{
    public void OnGet()
    {
    }
}

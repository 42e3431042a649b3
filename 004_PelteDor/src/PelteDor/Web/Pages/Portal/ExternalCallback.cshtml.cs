using Microsoft.AspNetCore.Mvc.RazorPages;

namespace PelteDor.Web.Pages.Portal;

public class ExternalCallbackModel : PageModel
{
    public void OnGet()
    {
    }
}

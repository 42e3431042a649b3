/*
 * Shows the privacy page; OnGet loads no data.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace PelteDor.Web.Pages;

public class PrivacyModel : PageModel
{
    public void OnGet()
    {
    }
}

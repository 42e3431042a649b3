/*
 * Shows the terms page; OnGet loads no data.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace PelteDor.Web.Pages;

public class TermsModel : PageModel
{
    public void OnGet()
    {
    }
}

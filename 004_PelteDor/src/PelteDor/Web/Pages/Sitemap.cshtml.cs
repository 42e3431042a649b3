using Microsoft.AspNetCore.Mvc.RazorPages;

namespace PelteDor.Web.Pages;

public class SitemapModel : PageModel
{
    /// <summary>Absolute page addresses listed in the sitemap.</summary>
    public List<string> Urls { get; set; } = [];

    public void OnGet()
    {
    }
}

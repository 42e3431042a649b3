using Microsoft.AspNetCore.Mvc.RazorPages;
using PelteDor.Application.Services;

namespace PelteDor.Web.Pages;

public class SitemapModel(BlogService blog) : PageModel
{
    /// <summary>Absolute page addresses listed in the sitemap.</summary>
    public List<string> Urls { get; set; } = [];

    public async Task OnGetAsync(CancellationToken ct)
    {
        var site = $"{Request.Scheme}://{Request.Host}{Request.PathBase}";
        Urls = ["/", "/services", "/contact", "/privacy", "/terms"];
        // Published posts, 100 per page (the most BlogService gives at once).
        for (var page = 1; ; page++)
        {
            var (posts, total) = await blog.GetPublishedPagedAsync(page, 100, null, ct);
            Urls.AddRange(posts.Select(p => "/blog/" + Uri.EscapeDataString(p.Slug)));
            if (page * 100 >= total)
                break;
        }
        Urls = Urls.Select(u => site + u).ToList();
    }
}

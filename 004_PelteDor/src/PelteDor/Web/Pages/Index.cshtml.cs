using Microsoft.AspNetCore.Mvc.RazorPages;
using PelteDor.Application.Seasonal;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Pages;

/// <summary>
/// Home page. Every list starts empty and the season is null, so the page renders its no-content
/// branches until they are loaded.
/// </summary>
public class IndexModel : PageModel
{
    public CurrentSeasonDto? CurrentSeason { get; set; }
    public List<Announcement> ActiveAnnouncements { get; set; } = [];
    public List<BlogPost> SeasonalPosts { get; set; } = [];
    public List<BlogPost> RecentPosts { get; set; } = [];
    public List<Faq> ActiveFaqs { get; set; } = [];

    public void OnGet()
    {
    }
}

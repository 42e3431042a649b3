using Microsoft.AspNetCore.Mvc.RazorPages;
using PelteDor.Application.Seasonal;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Pages;

/// <summary>
/// Home page. Every list starts empty and the season is null, so the page renders its no-content
/// branches until they are loaded.
/// </summary>
public class IndexModel(
    SeasonalMarketingService seasonal, AnnouncementService announcements, BlogService blog, FaqService faqs) : PageModel
{
    public CurrentSeasonDto? CurrentSeason { get; set; }
    public List<Announcement> ActiveAnnouncements { get; set; } = [];
    public List<BlogPost> SeasonalPosts { get; set; } = [];
    public List<BlogPost> RecentPosts { get; set; } = [];
    public List<Faq> ActiveFaqs { get; set; } = [];

    public async Task OnGetAsync(CancellationToken ct)
    {
        CurrentSeason = seasonal.GetCurrentSeason();
        ActiveAnnouncements = (await announcements.GetActiveAsync(ct)).ToList();
        // In a tax season its category's posts come first; otherwise the latest published posts.
        if (CurrentSeason != null)
        {
            var (seasonalPosts, fallback) = await blog.GetSeasonalPostsAsync(CurrentSeason.RelatedCategorySlug, 3, 6, ct);
            SeasonalPosts = seasonalPosts.ToList();
            RecentPosts = fallback.ToList();
        }
        else
            RecentPosts = (await blog.GetPublishedPagedAsync(1, 6, null, ct)).Items.ToList();
        ActiveFaqs = (await faqs.GetActiveAsync(ct)).ToList();
    }
}

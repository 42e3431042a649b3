/*
 * Admin blog list page that shows one page of posts at a time, taken from either the active list
 * or the archive as chosen by showArchived. LoadPosts is the single point that fetches a page and
 * recomputes the page count, and every navigation, view switch, delete, restore and reload goes
 * through it. The search box only filters the posts already loaded for the current page. Posts
 * load on start only when the user is authenticated.
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using PelteDor.Application.DTOs;
using PelteDor.Web.Components.Admin.Services;

namespace PelteDor.Web.Components.Admin.Pages.Blog;

public partial class BlogList
{
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private IBlogBrowserClient BlogClient { get; set; } = null!;
    [CascadingParameter] private Task<AuthenticationState>? AuthStateTask { get; set; }

    /// <summary>
    /// Holds only the current page, never the whole list.
    /// </summary>
    private List<BlogPostResponseDto> posts = new();
    private string searchQuery = "";
    private bool isLoading = true;

    private int currentPage = 1;
    private int totalPages = 1;
    private int totalPosts;
    private bool showArchived;
    private const int PageSize = 20;

    /// <summary>
    /// An empty query matches every post; otherwise Title or a non-null Content must contain the
    /// text, ignoring case. Matches on other pages are not found.
    /// </summary>
    private IEnumerable<BlogPostResponseDto> FilteredPosts =>
        posts.Where(p => string.IsNullOrEmpty(searchQuery) ||
                         p.Title.Contains(searchQuery, StringComparison.OrdinalIgnoreCase) ||
                         (p.Content != null && p.Content.Contains(searchQuery, StringComparison.OrdinalIgnoreCase)));

    /// <summary>
    /// Without a cascading auth state or an authenticated user, nothing is fetched, so isLoading is
    /// cleared here or the page would stay in its loading state.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (AuthStateTask != null)
        {
            var authState = await AuthStateTask;
            if (authState.User.Identity?.IsAuthenticated == true)
            {
                await LoadPosts();
            }
            else
            {
                isLoading = false;
            }
        }
        else
        {
            isLoading = false;
        }
    }

    private async Task LoadPosts()
    {
        isLoading = true;
        try
        {
            var (items, total) = showArchived
                ? await BlogClient.GetArchivedPagedAsync(currentPage, PageSize)
                : await BlogClient.GetAdminPagedAsync(currentPage, PageSize);
            posts = items.ToList();
            totalPosts = total;
            // For example, 41 posts give ceil(41 / 20) = 3 pages; 0 posts give 1 page, so
            // currentPage 1 stays in range.
            totalPages = Math.Max(1, (int)Math.Ceiling(totalPosts / (double)PageSize));
        }
        catch (Exception ex)
        {
            // A failed load falls back to one empty page; isLoading is cleared on both paths after
            // the try block.
            posts = new List<BlogPostResponseDto>();
            totalPosts = 0;
            totalPages = 1;
            Snackbar.Add($"포스트 로드 실패: {ex.Message}", Severity.Error);
        }
        isLoading = false;
    }

    private async Task PreviousPage()
    {
        if (currentPage <= 1) return;
        currentPage--;
        await LoadPosts();
    }

    private async Task NextPage()
    {
        // The upper bound comes from the page count of the last load.
        if (currentPage >= totalPages) return;
        currentPage++;
        await LoadPosts();
    }

    private async Task TogglePublish(BlogPostResponseDto post, bool isPublished)
    {
        // The flag changes locally before the request so the toggle reacts at once, and it is
        // reverted if the update returns null. The request resends every field of the post, with
        // only IsPublished changed.
        var previous = post.IsPublished;
        post.IsPublished = isPublished;
        var updated = await BlogClient.UpdateAsync(post.Id, new CreateBlogPostDto
        {
            Title = post.Title,
            Content = post.Content,
            CategoryId = post.CategoryId,
            Tags = post.Tags,
            SeoTitle = post.SeoTitle,
            SeoDescription = post.SeoDescription,
            ThumbnailUrl = post.ThumbnailUrl,
            IsPublished = isPublished,
            AuthorId = post.AuthorId
        });
        if (updated is null)
        {
            post.IsPublished = previous;
            Snackbar.Add("발행 상태 변경에 실패했습니다.", Severity.Error);
        }
        else
        {
            Snackbar.Add("발행 상태가 변경되었습니다.", Severity.Success);
        }
    }

    private async Task DeletePost(int postId)
    {
        // For example, with 21 posts on page 2, one delete leaves 20, so totalPages becomes 1 and
        // page 1 is loaded.
        var success = await BlogClient.DeleteAsync(postId);
        if (!success)
        {
            Snackbar.Add("포스트 삭제에 실패했습니다.", Severity.Error);
        }
        else
        {
            Snackbar.Add("포스트가 삭제되었습니다.", Severity.Success);
            await LoadPosts();
            // A post that leaves the last page alone steps back to the page before it.
            if (currentPage > totalPages) { currentPage = totalPages; await LoadPosts(); }
        }
    }

    private async Task RestorePost(int postId)
    {
        // Works like DeletePost; in the archive view, a restored post leaves the list, and the
        // page count can shrink.
        var success = await BlogClient.RestoreAsync(postId);
        if (!success)
        {
            Snackbar.Add("포스트 복원에 실패했습니다.", Severity.Error);
        }
        else
        {
            Snackbar.Add("포스트가 복원되었습니다.", Severity.Success);
            await LoadPosts();
            // A post that leaves the last page alone steps back to the page before it.
            if (currentPage > totalPages) { currentPage = totalPages; await LoadPosts(); }
        }
    }

    private async Task ToggleArchiveView()
    {
        showArchived = !showArchived;
        // The other list can have fewer pages, so the view starts again from page 1.
        currentPage = 1;
        await LoadPosts();
    }

    private async Task Reload()
    {
        // Refetches the same page and view without changing currentPage or showArchived.
        await LoadPosts();
    }
}

/*
 * Wraps a blog post repository with validation, slug generation, paging limits and cache
 * invalidation. Reads pass straight through to the repository, except that paged reads raise the
 * page to at least 1 and clamp the page size to 1–100. Each write made through CreateAsync,
 * UpdateAsync, DeleteAsync, ArchiveAsync or RestoreAsync removes the admin dashboard's cache entry
 * after the repository call. The dashboard therefore rebuilds from fresh data on its next read.
 * The DTO overloads map fields onto a BlogPost and then call the entity overloads, so cache
 * removal happens in one place.
 */
using System.Text.RegularExpressions;
using Microsoft.Extensions.Caching.Memory;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class BlogService
{
    private readonly IBlogPostRepository repository;
    private readonly IMemoryCache memoryCache;

    public BlogService(IBlogPostRepository repository, IMemoryCache memoryCache)
    {
        this.repository = repository;
        this.memoryCache = memoryCache;
    }

    public async Task<BlogPost?> GetByIdAsync(int id, CancellationToken ct = default)
        => await repository.GetByIdAsync(id, ct);

    public async Task<BlogPost?> GetBySlugAsync(string slug, CancellationToken ct = default)
        => await repository.GetBySlugAsync(slug, ct);

    /// <summary>
    /// Fetches up to seasonalCount posts from the category. It then fills the rest from the first
    /// page of published posts, skipping any post already in the seasonal list. That page is
    /// requested with totalCount + seasonalCount items so enough remain after the overlap is
    /// removed. Example: seasonalCount 3 and totalCount 10, with 2 seasonal posts found, asks for
    /// 13 posts and takes up to 8 of the non-seasonal ones. If more seasonal posts come back than
    /// totalCount, Take gets a negative count and the fallback list is empty.
    /// </summary>
    public async Task<(IEnumerable<BlogPost> Seasonal, IEnumerable<BlogPost> Fallback)> GetSeasonalPostsAsync(
        string categorySlug, int seasonalCount, int totalCount, CancellationToken ct = default)
    {
        var seasonal = (await repository.GetByCategorySlugAsync(categorySlug, seasonalCount, ct)).ToList();
        var seasonalIds = seasonal.Select(p => p.Id).ToHashSet();

        var remaining = (await repository.GetPublishedPagedAsync(1, totalCount + seasonalCount, null, ct))
            .Items.Where(p => !seasonalIds.Contains(p.Id)).Take(totalCount - seasonal.Count).ToList();

        return (seasonal, remaining);
    }

    public async Task<(IEnumerable<BlogPost> Items, int TotalCount)> GetPublishedPagedAsync(
        int page, int pageSize, int? categoryId = null, CancellationToken ct = default)
        => await repository.GetPublishedPagedAsync(NormalizePage(page), NormalizePageSize(pageSize), categoryId, ct);

    /// <summary>
    /// Returns the same listing as GetAllForAdminAsync, since both call the repository's admin
    /// query.
    /// </summary>
    public async Task<IEnumerable<BlogPost>> GetAllAsync(CancellationToken ct = default)
        => await repository.GetAllForAdminAsync(ct);

    public async Task<IEnumerable<BlogPost>> GetAllForAdminAsync(CancellationToken ct = default)
        => await repository.GetAllForAdminAsync(ct);

    public async Task<(IEnumerable<BlogPost> Items, int TotalCount)> GetAdminPagedAsync(
        int page, int pageSize, CancellationToken ct = default)
        => await repository.GetAdminPagedAsync(NormalizePage(page), NormalizePageSize(pageSize), ct);

    public async Task<(IEnumerable<BlogPost> Items, int TotalCount)> GetArchivedPagedAsync(
        int page, int pageSize, CancellationToken ct = default)
        => await repository.GetArchivedPagedAsync(NormalizePage(page), NormalizePageSize(pageSize), ct);

    /// <summary>
    /// Validation runs before trimming, but IsNullOrWhiteSpace already rejects a title of only
    /// spaces. The slug comes from the trimmed title and is made unique against every existing
    /// post. PublishedAt is stamped only when the post is created already published.
    /// </summary>
    public async Task<int> CreateAsync(BlogPost post, CancellationToken ct = default)
    {
        ValidatePost(post);
        post.Title = post.Title.Trim();
        post.Content = post.Content.Trim();
        post.Slug = await GenerateUniqueSlugAsync(post.Title, ct: ct);
        post.PublishedAt = post.IsPublished ? DateTime.UtcNow : null;

        var result = await repository.CreateAsync(post, ct);
        // The cache entry is removed only after the insert returns; if the repository throws, the
        // cache is left as it was.
        memoryCache.Remove(AdminDashboardService.CacheKey);
        return result;
    }

    public async Task<BlogPost> CreateAsync(DTOs.CreateBlogPostDto dto, CancellationToken ct = default)
    {
        var post = new BlogPost
        {
            Title = dto.Title,
            Content = dto.Content,
            CategoryId = dto.CategoryId,
            Tags = dto.Tags,
            SeoTitle = dto.SeoTitle,
            SeoDescription = dto.SeoDescription,
            ThumbnailUrl = dto.ThumbnailUrl,
            IsPublished = dto.IsPublished,
            AuthorId = dto.AuthorId,
            CreatedAt = DateTime.UtcNow
        };

        var id = await CreateAsync(post, ct);
        // The repository returns the new key, which is copied onto the entity so the caller gets
        // the saved post with its Id.
        post.Id = id;
        return post;
    }

    public async Task UpdateAsync(BlogPost post, CancellationToken ct = default)
    {
        await repository.UpdateAsync(post, ct);
        memoryCache.Remove(AdminDashboardService.CacheKey);
    }

    /// <summary>
    /// Returns null when no post has that id. The stored slug is left unchanged even when the title
    /// changes.
    /// </summary>
    public async Task<BlogPost?> UpdateAsync(int id, DTOs.CreateBlogPostDto dto, CancellationToken ct = default)
    {
        var post = await repository.GetByIdAsync(id, ct);
        if (post is null) return null;

        post.Title = dto.Title;
        post.Content = dto.Content;
        post.CategoryId = dto.CategoryId;
        post.Tags = dto.Tags;
        post.SeoTitle = dto.SeoTitle;
        post.SeoDescription = dto.SeoDescription;
        post.ThumbnailUrl = dto.ThumbnailUrl;
        post.IsPublished = dto.IsPublished;
        // Keeps the original publish time when an already published post is saved again. It stamps
        // the current UTC time when the post is first published and clears it when the post is
        // unpublished.
        post.PublishedAt = dto.IsPublished ? (post.PublishedAt ?? DateTime.UtcNow) : null;

        // Validation runs after the DTO fields are copied onto the loaded entity, so a failure
        // leaves that entity changed in memory but unsaved.
        ValidatePost(post);

        await UpdateAsync(post, ct);
        return post;
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        await repository.DeleteAsync(id, ct);
        memoryCache.Remove(AdminDashboardService.CacheKey);
    }

    public async Task ArchiveAsync(int id, CancellationToken ct = default)
    {
        await repository.ArchiveAsync(id, ct);
        memoryCache.Remove(AdminDashboardService.CacheKey);
    }

    public async Task RestoreAsync(int id, CancellationToken ct = default)
    {
        await repository.RestoreAsync(id, ct);
        memoryCache.Remove(AdminDashboardService.CacheKey);
    }

    public async Task IncrementViewCountAsync(int id, CancellationToken ct = default)
        => await repository.IncrementViewCountAsync(id, ct);

    /// <summary>
    /// Lowercases the title and drops anything that is not a word character, whitespace or a
    /// hyphen. It turns whitespace runs into single hyphens, collapses repeated hyphens, trims them
    /// from both ends and caps the result at 100 characters. Example: "Tax  Tips!" becomes
    /// "tax-tips".
    /// </summary>
    private static string GenerateSlug(string title)
    {
        var slug = Regex.Replace(title.ToLowerInvariant(), @"[^\w\s-]", "");
        slug = Regex.Replace(slug, @"\s+", "-");
        slug = Regex.Replace(slug, @"-+", "-").Trim('-');

        // A title with nothing left after stripping falls back to a slug built from the current
        // UTC timestamp.
        if (string.IsNullOrWhiteSpace(slug))
            slug = $"post-{DateTime.UtcNow:yyyyMMddHHmmss}";

        return slug.Length > 100 ? slug[..100] : slug;
    }

    /// <summary>
    /// Loads all posts once and tries the base slug, then appends -2, -3 and so on until no other
    /// post uses it, comparing case-insensitively. existingPostId excludes one post from the check,
    /// and CreateAsync passes none. The base is shortened so that base plus suffix stays within 100
    /// characters. For a 100-character base, suffix -2 keeps the first 98 characters.
    /// </summary>
    private async Task<string> GenerateUniqueSlugAsync(string title, int? existingPostId = null, CancellationToken ct = default)
    {
        var baseSlug = GenerateSlug(title);
        var slug = baseSlug;
        var suffix = 2;

        var existingPosts = (await repository.GetAllForAdminAsync(ct)).ToList();
        while (existingPosts.Any(x => x.Id != existingPostId && string.Equals(x.Slug, slug, StringComparison.OrdinalIgnoreCase)))
        {
            var suffixText = $"-{suffix++}";
            var maxBaseLength = Math.Max(1, 100 - suffixText.Length);
            slug = baseSlug[..Math.Min(baseSlug.Length, maxBaseLength)] + suffixText;
        }

        return slug;
    }

    /// <summary>
    /// Title and content are required for every post. SEO title and description are required only
    /// when the post is published, so drafts can be saved without them.
    /// </summary>
    private static void ValidatePost(BlogPost post)
    {
        if (string.IsNullOrWhiteSpace(post.Title))
            throw new ValidationException("제목을 입력하세요.");

        if (string.IsNullOrWhiteSpace(post.Content))
            throw new ValidationException("본문을 입력하세요.");

        if (post.IsPublished && string.IsNullOrWhiteSpace(post.SeoTitle))
            throw new ValidationException("발행하려면 SEO 제목을 입력하세요.");

        if (post.IsPublished && string.IsNullOrWhiteSpace(post.SeoDescription))
            throw new ValidationException("발행하려면 SEO 설명을 입력하세요.");
    }

    private static int NormalizePage(int page) => Math.Max(1, page);

    /// <summary>
    /// Clamps page size to the range 1–100; for example, 0 becomes 1 and 500 becomes 100.
    /// </summary>
    private static int NormalizePageSize(int pageSize) => Math.Clamp(pageSize, 1, 100);

    /// <summary>
    /// Counts in memory over the full admin listing, loading every post to produce the two numbers.
    /// </summary>
    public async Task<(int TotalCount, int PublishedCount)> GetStatsAsync(CancellationToken ct = default)
    {
        var all = (await repository.GetAllForAdminAsync(ct)).ToList();
        return (all.Count, all.Count(x => x.IsPublished));
    }
}

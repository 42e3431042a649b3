/*
 * Blog post storage with reads by id, by slug and by category slug, separate paged lists for
 * published, admin and archived views, and writes that create, update, delete, archive, restore
 * and count views. Archiving is a separate operation from deletion.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface IBlogPostRepository
{
    Task<BlogPost?> GetByIdAsync(int id, CancellationToken cancellationToken = default);
    Task<BlogPost?> GetBySlugAsync(string slug, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns one page plus the full match count, so callers can size pagers: a TotalCount of 45
    /// at page size 10 gives 5 pages.
    /// </summary>
    Task<(IEnumerable<BlogPost> Items, int TotalCount)> GetPublishedPagedAsync(
        int page, int pageSize, int? categoryId = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// The limit caps how many posts come back for that category.
    /// </summary>
    Task<IEnumerable<BlogPost>> GetByCategorySlugAsync(string categorySlug, int limit, CancellationToken cancellationToken = default);
    Task<IEnumerable<BlogPost>> GetAllForAdminAsync(CancellationToken cancellationToken = default);
    Task<(IEnumerable<BlogPost> Items, int TotalCount)> GetAdminPagedAsync(
        int page, int pageSize, CancellationToken cancellationToken = default);
    Task<(IEnumerable<BlogPost> Items, int TotalCount)> GetArchivedPagedAsync(
        int page, int pageSize, CancellationToken cancellationToken = default);
    Task<int> CreateAsync(BlogPost post, CancellationToken cancellationToken = default);
    Task UpdateAsync(BlogPost post, CancellationToken cancellationToken = default);
    Task DeleteAsync(int id, CancellationToken cancellationToken = default);
    /// <summary>
    /// ArchiveAsync and RestoreAsync form a pair, and GetArchivedPagedAsync lists the archived
    /// posts.
    /// </summary>
    Task ArchiveAsync(int id, CancellationToken cancellationToken = default);
    Task RestoreAsync(int id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes only the id and returns no updated count.
    /// </summary>
    Task IncrementViewCountAsync(int id, CancellationToken cancellationToken = default);
}

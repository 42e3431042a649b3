/*
 * Stores blog posts in PostgreSQL through Dapper, joining categories to fill each post's
 * category_name. Posts are soft-deleted: a non-null deleted_at marks a post archived. DeleteAsync
 * delegates to ArchiveAsync, and RestoreAsync clears the mark. Every lookup, listing, update and
 * view-count change skips archived rows, except the archive listing, which shows only them. Paged
 * queries fetch a page of rows and the matching total in one round trip, then read both result
 * sets in order. Each method opens and disposes its own connection.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class BlogPostRepository : BaseRepository, IBlogPostRepository
{
    public BlogPostRepository(IDbConnectionFactory connectionFactory) : base(connectionFactory) { }

    /// <summary>
    /// Returns the post whether or not it is published, but an archived post returns null. The LEFT
    /// JOIN keeps posts without a category, leaving category_name null.
    /// </summary>
    public async Task<BlogPost?> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.QueryFirstOrDefaultAsync<BlogPost>(
            """
              SELECT bp.id, bp.title, bp.content, bp.slug, bp.category_id, bp.tags, bp.author_id,
                     bp.published_at, bp.view_count, bp.seo_title, bp.seo_description, bp.thumbnail_url,
                     bp.is_published, bp.created_at, bp.updated_at, bp.deleted_at, c.name AS category_name
              FROM blog_posts bp
              LEFT JOIN categories c ON bp.category_id = c.id
              WHERE bp.id = @Id AND bp.deleted_at IS NULL
              """,
            new { Id = id });
    }

    /// <summary>
    /// Public lookup: a draft or archived post with this slug returns null, just like an unknown
    /// slug.
    /// </summary>
    public async Task<BlogPost?> GetBySlugAsync(string slug, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.QueryFirstOrDefaultAsync<BlogPost>(
            """
              SELECT bp.id, bp.title, bp.content, bp.slug, bp.category_id, bp.tags, bp.author_id,
                     bp.published_at, bp.view_count, bp.seo_title, bp.seo_description, bp.thumbnail_url,
                     bp.is_published, bp.created_at, bp.updated_at, bp.deleted_at, c.name AS category_name
              FROM blog_posts bp
              LEFT JOIN categories c ON bp.category_id = c.id
              WHERE bp.slug = @Slug AND bp.is_published = TRUE AND bp.deleted_at IS NULL
              """,
            new { Slug = slug });
    }

    public async Task<(IEnumerable<BlogPost> Items, int TotalCount)> GetPublishedPagedAsync(
        int page, int pageSize, int? categoryId = null, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // page is 1-based. For example, page 3 with pageSize 10 gives offset 20 and returns rows
        // 21–30.
        var offset = (page - 1) * pageSize;

        // Two statements run in one command: the page of rows, then the total under the same
        // filters. The ::int cast gives the parameter a type so PostgreSQL can evaluate IS NULL
        // when categoryId is null, and a null categoryId lists every category. The count needs no
        // join because it filters on category_id directly.
        using var multi = await conn.QueryMultipleAsync(
            """
              SELECT bp.id, bp.title, bp.content, bp.slug, bp.category_id, bp.tags, bp.author_id,
                     bp.published_at, bp.view_count, bp.seo_title, bp.seo_description, bp.thumbnail_url,
                     bp.is_published, bp.created_at, bp.updated_at, bp.deleted_at, c.name AS category_name
              FROM blog_posts bp
              LEFT JOIN categories c ON bp.category_id = c.id
              WHERE bp.is_published = TRUE AND bp.deleted_at IS NULL AND (@CategoryId::int IS NULL OR bp.category_id = @CategoryId)
              ORDER BY bp.published_at DESC
              LIMIT @PageSize OFFSET @Offset;

              SELECT COUNT(*) FROM blog_posts
              WHERE is_published = TRUE AND deleted_at IS NULL AND (@CategoryId::int IS NULL OR category_id = @CategoryId);
              """,
            new { CategoryId = categoryId, PageSize = pageSize, Offset = offset });

        // The result sets must be read in statement order. The items are materialized into a list
        // before the count set is read.
        var items = (await multi.ReadAsync<BlogPost>()).ToList();
        var total = await multi.ReadFirstAsync<int>();
        return (items, total);
    }

    /// <summary>
    /// Combining the LEFT JOIN with the c.slug filter drops posts that have no category. The column
    /// list leaves out content, author_id and seo_title, so those properties keep their default
    /// values in these results.
    /// </summary>
    public async Task<IEnumerable<BlogPost>> GetByCategorySlugAsync(
        string categorySlug, int limit, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.QueryAsync<BlogPost>(
            """
              SELECT bp.id, bp.title, bp.slug, bp.category_id, bp.tags,
                     bp.published_at, bp.view_count, bp.seo_description, bp.thumbnail_url,
                     bp.is_published, bp.created_at, bp.updated_at, bp.deleted_at, c.name AS category_name
              FROM blog_posts bp
              LEFT JOIN categories c ON bp.category_id = c.id
              WHERE bp.is_published = TRUE AND bp.deleted_at IS NULL AND c.slug = @CategorySlug
              ORDER BY bp.published_at DESC
              LIMIT @Limit
              """,
            new { CategorySlug = categorySlug, Limit = limit });
    }

    /// <summary>
    /// Unpaged list of every non-archived post, drafts included, newest created first. deleted_at
    /// is not selected because it is always null for these rows.
    /// </summary>
    public async Task<IEnumerable<BlogPost>> GetAllForAdminAsync(CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.QueryAsync<BlogPost>(
            """
              SELECT bp.id, bp.title, bp.content, bp.slug, bp.category_id, bp.tags, bp.author_id,
                     bp.published_at, bp.view_count, bp.seo_title, bp.seo_description, bp.thumbnail_url,
                     bp.is_published, bp.created_at, bp.updated_at, c.name AS category_name
              FROM blog_posts bp
              LEFT JOIN categories c ON bp.category_id = c.id
              WHERE bp.deleted_at IS NULL
              ORDER BY bp.created_at DESC
              """);
    }

    public async Task<(IEnumerable<BlogPost> Items, int TotalCount)> GetAdminPagedAsync(
        int page, int pageSize, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Uses the same 1-based offset arithmetic as the published listing, but this page includes
        // drafts and has no category filter.
        var offset = (page - 1) * pageSize;
        using var multi = await conn.QueryMultipleAsync(
            """
              SELECT bp.id, bp.title, bp.content, bp.slug, bp.category_id, bp.tags, bp.author_id,
                     bp.published_at, bp.view_count, bp.seo_title, bp.seo_description, bp.thumbnail_url,
                     bp.is_published, bp.created_at, bp.updated_at, bp.deleted_at, c.name AS category_name
              FROM blog_posts bp
              LEFT JOIN categories c ON bp.category_id = c.id
              WHERE bp.deleted_at IS NULL
              ORDER BY bp.created_at DESC
              LIMIT @PageSize OFFSET @Offset;

              SELECT COUNT(*) FROM blog_posts WHERE deleted_at IS NULL;
              """,
            new { PageSize = pageSize, Offset = offset });
        var items = (await multi.ReadAsync<BlogPost>()).ToList();
        var total = await multi.ReadFirstAsync<int>();
        return (items, total);
    }

    /// <summary>
    /// Lists only archived posts, most recently archived first, and pages the same way as the other
    /// paged methods.
    /// </summary>
    public async Task<(IEnumerable<BlogPost> Items, int TotalCount)> GetArchivedPagedAsync(
        int page, int pageSize, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        var offset = (page - 1) * pageSize;
        using var multi = await conn.QueryMultipleAsync(
            """
              SELECT bp.id, bp.title, bp.content, bp.slug, bp.category_id, bp.tags, bp.author_id,
                     bp.published_at, bp.view_count, bp.seo_title, bp.seo_description, bp.thumbnail_url,
                     bp.is_published, bp.created_at, bp.updated_at, bp.deleted_at, c.name AS category_name
              FROM blog_posts bp
              LEFT JOIN categories c ON bp.category_id = c.id
              WHERE bp.deleted_at IS NOT NULL
              ORDER BY bp.deleted_at DESC
              LIMIT @PageSize OFFSET @Offset;

              SELECT COUNT(*) FROM blog_posts WHERE deleted_at IS NOT NULL;
              """,
            new { PageSize = pageSize, Offset = offset });
        var items = (await multi.ReadAsync<BlogPost>()).ToList();
        var total = await multi.ReadFirstAsync<int>();
        return (items, total);
    }

    /// <summary>
    /// Returns the new id through RETURNING. published_at is stored exactly as supplied and is not
    /// derived from IsPublished.
    /// </summary>
    public async Task<int> CreateAsync(BlogPost post, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.QueryFirstAsync<int>(
            """
              INSERT INTO blog_posts (title, content, slug, category_id, tags, author_id, published_at,
                                      seo_title, seo_description, thumbnail_url, is_published, created_at, updated_at)
              VALUES (@Title, @Content, @Slug, @CategoryId, @Tags, @AuthorId, @PublishedAt,
                      @SeoTitle, @SeoDescription, @ThumbnailUrl, @IsPublished, NOW(), NOW())
              RETURNING id
              """,
            post);
    }

    /// <summary>
    /// The deleted_at guard makes an update to an archived post affect no rows, with no error
    /// raised, so the post must be restored before it can be edited. created_at and view_count are
    /// left untouched.
    /// </summary>
    public async Task UpdateAsync(BlogPost post, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync(
            """
              UPDATE blog_posts
              SET title = @Title, content = @Content, slug = @Slug, category_id = @CategoryId,
                  tags = @Tags, author_id = @AuthorId, published_at = @PublishedAt,
                  seo_title = @SeoTitle, seo_description = @SeoDescription,
                  thumbnail_url = @ThumbnailUrl, is_published = @IsPublished, updated_at = NOW()
              WHERE id = @Id AND deleted_at IS NULL
              """,
            post);
    }

    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        // The row is kept and can be brought back with RestoreAsync.
        await ArchiveAsync(id, cancellationToken);
    }

    /// <summary>
    /// The guard keeps the first archive time, so archiving a post that is already archived changes
    /// nothing.
    /// </summary>
    public async Task ArchiveAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync(
            "UPDATE blog_posts SET deleted_at = NOW(), updated_at = NOW() WHERE id = @Id AND deleted_at IS NULL",
            new { Id = id });
    }

    /// <summary>
    /// Only archived rows match, so restoring an active post leaves its updated_at unchanged.
    /// </summary>
    public async Task RestoreAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync(
            "UPDATE blog_posts SET deleted_at = NULL, updated_at = NOW() WHERE id = @Id AND deleted_at IS NOT NULL",
            new { Id = id });
    }

    /// <summary>
    /// The increment happens inside the UPDATE statement, so concurrent views each add one without
    /// a read-modify-write race. Drafts are counted, but archived posts are not.
    /// </summary>
    public async Task IncrementViewCountAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync(
            "UPDATE blog_posts SET view_count = view_count + 1 WHERE id = @Id AND deleted_at IS NULL",
            new { Id = id });
    }
}

namespace PelteDor.Domain.Entities;

/// <summary>
/// A blog post; DeletedAt is set while it is archived.
/// </summary>
public class BlogPost
{
    public int Id { get; set; }
    public string Title { get; set; } = null!;
    public string Content { get; set; } = null!;
    public string Slug { get; set; } = null!;
    public int? CategoryId { get; set; }
    public string? Tags { get; set; }
    public int? AuthorId { get; set; }
    public DateTime? PublishedAt { get; set; }
    public int ViewCount { get; set; }
    public string? SeoTitle { get; set; }
    public string? SeoDescription { get; set; }
    public string? ThumbnailUrl { get; set; }
    public bool IsPublished { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public DateTime? DeletedAt { get; set; }

    /// <summary>
    /// Read from the categories join; it is not one of the post's own columns.
    /// </summary>
    public string? CategoryName { get; set; }
}

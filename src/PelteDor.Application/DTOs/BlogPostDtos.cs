/*
 * Request and response shapes for blog posts: CreateBlogPostDto carries what the create form
 * sends, and BlogPostResponseDto adds Id, Slug, ViewCount and CreatedAt, which the request does
 * not carry.
 */
namespace PelteDor.Application.DTOs;

public class CreateBlogPostDto
{
    public string Title { get; set; } = string.Empty;
    public string Content { get; set; } = string.Empty;
    public int? CategoryId { get; set; }
    /// <summary>
    /// Tags is one string rather than a list, in both the request and the response.
    /// </summary>
    public string? Tags { get; set; }
    public string? SeoTitle { get; set; }
    public string? SeoDescription { get; set; }
    public string? ThumbnailUrl { get; set; }
    public bool IsPublished { get; set; }
    public int? AuthorId { get; set; }
}

/// <summary>
/// A blog post as the admin API returns it.
/// </summary>
public class BlogPostResponseDto
{
    public int Id { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Content { get; set; } = string.Empty;
    /// <summary>
    /// Nullable here, although the BlogPost entity declares Slug as non-null.
    /// </summary>
    public string? Slug { get; set; }
    public int? CategoryId { get; set; }
    public string? Tags { get; set; }
    public int? AuthorId { get; set; }
    public bool IsPublished { get; set; }
    public int ViewCount { get; set; }
    public string? SeoTitle { get; set; }
    public string? SeoDescription { get; set; }
    public string? ThumbnailUrl { get; set; }
    public DateTime CreatedAt { get; set; }
}

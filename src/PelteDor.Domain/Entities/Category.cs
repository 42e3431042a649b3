namespace PelteDor.Domain.Entities;

/// <summary>
/// A blog category that posts refer to by CategoryId.
/// </summary>
public class Category
{
    public int Id { get; set; }
    public string Name { get; set; } = null!;
    /// <summary>
    /// GetByCategorySlugAsync matches on this value to list a category's posts.
    /// </summary>
    public string Slug { get; set; } = null!;
    public int SortOrder { get; set; }
}

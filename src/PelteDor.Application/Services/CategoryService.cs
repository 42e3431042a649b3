/*
 * Category reads pass straight through to the repository, while creates and updates trim the name
 * and derive a slug from it.
 */
using System.Text.RegularExpressions;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class CategoryService
{
    private readonly ICategoryRepository repository;

    public CategoryService(ICategoryRepository repository)
    {
        this.repository = repository;
    }

    public async Task<IEnumerable<Category>> GetAllAsync(CancellationToken ct = default)
        => await repository.GetAllAsync(ct);

    public async Task<Category?> GetBySlugAsync(string slug, CancellationToken ct = default)
        => await repository.GetBySlugAsync(slug, ct);

    public async Task<Category?> GetByIdAsync(int id, CancellationToken ct = default)
        => await repository.GetByIdAsync(id, ct);

    /// <summary>
    /// The returned Category is a fresh object carrying the new Id plus the saved name, slug and
    /// sort order. New categories start at sort order 0.
    /// </summary>
    public async Task<Category> CreateAsync(string name, string description, CancellationToken ct = default)
    {
        var slug = GenerateSlug(name);
        var category = new Category { Name = name.Trim(), Slug = slug, SortOrder = 0 };

        var id = await repository.CreateAsync(category, ct);

        return new Category { Id = id, Name = category.Name, Slug = category.Slug, SortOrder = category.SortOrder };
    }

    public async Task<Category?> UpdateAsync(int id, string name, string description, CancellationToken ct = default)
    {
        var category = await repository.GetByIdAsync(id, ct);
        if (category is null)
            return null;

        category.Name = name.Trim();
        // The slug is built from the untrimmed name, but surrounding whitespace turns into hyphens
        // that are then trimmed. " Tax " therefore gives "tax", the same as the trimmed name
        // would.
        category.Slug = GenerateSlug(name);

        await repository.UpdateAsync(category, ct);
        return category;
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
        => await repository.DeleteAsync(id, ct);

    /// <summary>
    /// Follows the same steps as the blog slug: strip, hyphenate, collapse and trim hyphens, then
    /// cap at 100 characters. There is no fallback, so a name made only of punctuation yields an
    /// empty slug.
    /// </summary>
    private static string GenerateSlug(string name)
    {
        var slug = Regex.Replace(name.ToLowerInvariant(), @"[^\w\s-]", "");
        slug = Regex.Replace(slug, @"\s+", "-");
        slug = Regex.Replace(slug, @"-+", "-").Trim('-');

        return slug.Length > 100 ? slug[..100] : slug;
    }
}

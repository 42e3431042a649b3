/*
 * Reads and writes rows of the categories table through Dapper. Each method opens its own
 * connection from the base class and disposes it when the method returns, so no connection or
 * transaction is shared between calls. Every read selects the same four columns, and writes bind
 * parameters by property name from the Category passed in.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class CategoryRepository : BaseRepository, ICategoryRepository
{
    public CategoryRepository(IDbConnectionFactory connectionFactory) : base(connectionFactory) { }

    public async Task<IEnumerable<Category>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Rows come back in ascending sort_order; rows with equal sort_order have no fixed order
        // among themselves.
        return await conn.QueryAsync<Category>("SELECT id, name, slug, sort_order FROM categories ORDER BY sort_order");
    }

    public async Task<Category?> GetBySlugAsync(string slug, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Returns null when no category has this slug; if several match, the first row the
        // database returns is taken.
        return await conn.QueryFirstOrDefaultAsync<Category>("SELECT id, name, slug, sort_order FROM categories WHERE slug = @Slug", new { Slug = slug });
    }

    public async Task<Category?> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        return await conn.QueryFirstOrDefaultAsync<Category>("SELECT id, name, slug, sort_order FROM categories WHERE id = @Id", new { Id = id });
    }

    public async Task<int> CreateAsync(Category category, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // RETURNING id hands back the generated key in the same round trip; QueryFirstAsync throws
        // if no row comes back.
        var sql = @"INSERT INTO categories (name, slug, sort_order)
              VALUES (@Name, @Slug, @SortOrder)
              RETURNING id";
        return await conn.QueryFirstAsync<int>(sql, category);
    }

    public async Task UpdateAsync(Category category, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Id only selects the row and is never changed; an id that matches no row updates nothing
        // and raises no error.
        var sql = @"UPDATE categories SET name = @Name, slug = @Slug, sort_order = @SortOrder WHERE id = @Id";
        await conn.ExecuteAsync(sql, category);
    }

    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync("DELETE FROM categories WHERE id = @Id", new { Id = id });
    }
}

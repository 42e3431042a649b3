/*
 * Reads and writes rows of the faqs table through Dapper. Each method opens its own connection
 * from the inherited Conn() and disposes it when the method returns. The listing methods order by
 * sort_order and then id, so entries that share a sort_order still come back in a fixed order. The
 * database sets created_at and updated_at with NOW(), so values the caller puts on those
 * properties are never written.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class FaqRepository : BaseRepository, IFaqRepository
{
    private const string SelectColumns = "id, question, answer, category, sort_order, is_active, created_at, updated_at";

    public FaqRepository(IDbConnectionFactory connectionFactory) : base(connectionFactory) { }

    public async Task<IEnumerable<Faq>> GetActiveAsync(CancellationToken ct = default)
    {
        using var conn = Conn();
        // Only rows with is_active true are returned. The id tie-break puts equal sort_order
        // values in ascending id order.
        const string sql = @"SELECT id, question, answer, category, sort_order, is_active, created_at, updated_at FROM faqs WHERE is_active = TRUE ORDER BY sort_order, id";
        return await conn.QueryAsync<Faq>(sql);
    }

    public async Task<IEnumerable<Faq>> GetAllAsync(CancellationToken ct = default)
    {
        using var conn = Conn();
        // This returns inactive rows as well, with the same ordering as GetActiveAsync.
        const string sql = @"SELECT id, question, answer, category, sort_order, is_active, created_at, updated_at FROM faqs ORDER BY sort_order, id";
        return await conn.QueryAsync<Faq>(sql);
    }

    public async Task<Faq?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        using var conn = Conn();
        const string sql = @"SELECT id, question, answer, category, sort_order, is_active, created_at, updated_at FROM faqs WHERE id = @Id";
        // This yields null when no row has this id, instead of throwing.
        return await conn.QueryFirstOrDefaultAsync<Faq>(sql, new { Id = id });
    }

    public async Task<int> CreateAsync(Faq faq, CancellationToken ct = default)
    {
        using var conn = Conn();
        const string sql = @"INSERT INTO faqs (question, answer, category, sort_order, is_active, created_at, updated_at)
              VALUES (@Question, @Answer, @Category, @SortOrder, @IsActive, NOW(), NOW())
              RETURNING id";
        // RETURNING id hands back the key the database generated. The Id on the passed object is
        // not referenced in the insert and is not updated by this call.
        return await conn.QueryFirstAsync<int>(sql, faq);
    }

    public async Task UpdateAsync(Faq faq, CancellationToken ct = default)
    {
        using var conn = Conn();
        const string sql = @"UPDATE faqs
              SET question = @Question, answer = @Answer, category = @Category,
                  sort_order = @SortOrder, is_active = @IsActive, updated_at = NOW()
              WHERE id = @Id";
        // The row is matched on the object's Id. If no row has that id, nothing changes and no
        // error is raised, because the affected-row count is discarded.
        await conn.ExecuteAsync(sql, faq);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        using var conn = Conn();
        const string sql = @"DELETE FROM faqs WHERE id = @Id";
        // Deleting an id that does not exist changes nothing and raises no error.
        await conn.ExecuteAsync(sql, new { Id = id });
    }
}

/*
 * Persists companies in the companies table with Dapper, each method opening and disposing its own
 * connection. Row reads select one fixed column list. Inserts and updates bind from the Company's
 * properties, while created_at and updated_at are set by the database with NOW(). The paged read
 * batches a page query with a count query and reads the two results in order.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class CompanyRepository : BaseRepository, ICompanyRepository
{
    public CompanyRepository(IDbConnectionFactory connectionFactory) : base(connectionFactory) { }

    public async Task<int> CreateAsync(Company company, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // is_active is taken from the Company, so a company can be created inactive; the generated
        // id is returned.
        var sql = @"INSERT INTO companies (company_code, company_name, contact_person, phone, email, memo, is_active, created_at, updated_at)
              VALUES (@CompanyCode, @CompanyName, @ContactPerson, @Phone, @Email, @Memo, @IsActive, NOW(), NOW())
              RETURNING id";
        return await conn.QueryFirstAsync<int>(sql, company);
    }

    public async Task<Company?> GetByIdAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        var sql = @"SELECT id, company_code, company_name, contact_person, phone, email, memo, is_active, created_at, updated_at
              FROM companies WHERE id = @Id";
        return await conn.QueryFirstOrDefaultAsync<Company>(sql, new { Id = id });
    }

    public async Task<Company?> GetByCodeAsync(string code, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Takes the first matching row; if several companies share a code, which one is returned
        // is not fixed by the query.
        var sql = @"SELECT id, company_code, company_name, contact_person, phone, email, memo, is_active, created_at, updated_at
              FROM companies WHERE company_code = @Code";
        return await conn.QueryFirstOrDefaultAsync<Company>(sql, new { Code = code });
    }

    public async Task<IEnumerable<Company>> GetAllActiveAsync(CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // Inactive companies are left out; the rest are ordered by name.
        var sql = @"SELECT id, company_code, company_name, contact_person, phone, email, memo, is_active, created_at, updated_at
              FROM companies WHERE is_active = TRUE ORDER BY company_name";
        return await conn.QueryAsync<Company>(sql);
    }

    public async Task<(IEnumerable<Company> Items, int TotalCount)> GetPagedAsync(int page, int pageSize, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // page is 1-based: page 2 with pageSize 10 gives offset 10.
        var offset = (page - 1) * pageSize;
        // Unlike GetAllActiveAsync, neither the page nor the count filters on is_active, so
        // inactive companies are listed and counted too.
        var sql = @"SELECT id, company_code, company_name, contact_person, phone, email, memo, is_active, created_at, updated_at
              FROM companies
              ORDER BY company_name
              LIMIT @PageSize OFFSET @Offset;

              SELECT COUNT(*) FROM companies;";
        using var reader = await conn.QueryMultipleAsync(sql, new { PageSize = pageSize, Offset = offset });
        var items = (await reader.ReadAsync<Company>()).ToList();
        // Read second because the count is the second result set in the batch.
        var totalCount = await reader.ReadFirstAsync<int>();
        return (items, totalCount);
    }

    public async Task UpdateAsync(Company company, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        // company_code can be changed here along with the other fields; created_at is kept and
        // updated_at is reset. An id that matches no row updates nothing and raises no error.
        var sql = @"UPDATE companies
              SET company_code = @CompanyCode, company_name = @CompanyName,
                  contact_person = @ContactPerson, phone = @Phone, email = @Email,
                  memo = @Memo, is_active = @IsActive, updated_at = NOW()
              WHERE id = @Id";
        await conn.ExecuteAsync(sql, company);
    }

    public async Task DeleteAsync(int id, CancellationToken cancellationToken = default)
    {
        using var conn = Conn();
        await conn.ExecuteAsync("DELETE FROM companies WHERE id = @Id", new { Id = id });
    }
}

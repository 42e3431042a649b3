/*
 * Manages code lookup entries in common_codes, each keyed by the pair of code group and code
 * value. Reads alias every snake_case column to its CommonCode property name so Dapper can map the
 * rows. The list reads return only active codes, while the single lookup, the upsert and the
 * delete act on a row whatever its active flag.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class CommonCodeRepository : BaseRepository, ICommonCodeRepository
{
    public CommonCodeRepository(IDbConnectionFactory connectionFactory) : base(connectionFactory) { }

    public async Task<IEnumerable<string>> GetAllGroupsAsync(CancellationToken ct = default)
    {
        using var conn = Conn();
        // Groups whose codes are all inactive are left out.
        return await conn.QueryAsync<string>("SELECT DISTINCT code_group FROM common_codes WHERE is_active = TRUE ORDER BY code_group");
    }

    public async Task<IEnumerable<CommonCode>> GetByGroupAsync(string codeGroup, CancellationToken ct = default)
    {
        using var conn = Conn();
        var sql = @"SELECT code_group as CodeGroup, code_value as CodeValue, code_name as CodeName, sort_order as SortOrder, is_active as IsActive
              FROM common_codes 
              WHERE code_group = @CodeGroup AND is_active = TRUE 
              ORDER BY sort_order";
        // Inactive codes are filtered out, so a group with none active yields an empty list.
        return await conn.QueryAsync<CommonCode>(sql, new { CodeGroup = codeGroup });
    }

    public async Task<IEnumerable<CommonCode>> GetAllActiveAsync(CancellationToken ct = default)
    {
        using var conn = Conn();
        var sql = @"SELECT code_group as CodeGroup, code_value as CodeValue, code_name as CodeName, sort_order as SortOrder, is_active as IsActive
              FROM common_codes 
              WHERE is_active = TRUE 
              ORDER BY code_group, sort_order";
        // Ordered by group and then sort_order, which keeps each group's codes together in display
        // order.
        return await conn.QueryAsync<CommonCode>(sql);
    }

    public async Task<CommonCode?> GetAsync(string codeGroup, string codeValue, CancellationToken ct = default)
    {
        using var conn = Conn();
        // Unlike the list reads, there is no is_active filter here, so an inactive code is still
        // found.
        var sql = @"SELECT code_group as CodeGroup, code_value as CodeValue, code_name as CodeName, sort_order as SortOrder, is_active as IsActive
              FROM common_codes
              WHERE code_group = @CodeGroup AND code_value = @CodeValue";
        // Returns null when the pair is absent; QuerySingleOrDefaultAsync throws if the pair
        // matches more than one row.
        return await conn.QuerySingleOrDefaultAsync<CommonCode>(sql, new { CodeGroup = codeGroup, CodeValue = codeValue });
    }

    public async Task UpsertAsync(CommonCode code, CancellationToken ct = default)
    {
        using var conn = Conn();
        // ON CONFLICT needs a unique constraint or index on (code_group, code_value); on a clash
        // the existing row keeps its key and takes the new name, order and active flag.
        var sql = @"INSERT INTO common_codes (code_group, code_value, code_name, sort_order, is_active)
              VALUES (@CodeGroup, @CodeValue, @CodeName, @SortOrder, @IsActive)
              ON CONFLICT (code_group, code_value) DO UPDATE
              SET code_name = EXCLUDED.code_name,
                  sort_order = EXCLUDED.sort_order,
                  is_active = EXCLUDED.is_active";
        await conn.ExecuteAsync(sql, code);
    }

    public async Task DeleteAsync(string codeGroup, string codeValue, CancellationToken ct = default)
    {
        using var conn = Conn();
        // Removes the row outright, whereas setting IsActive to false through UpsertAsync only
        // hides a code from the list reads.
        var sql = @"DELETE FROM common_codes
              WHERE code_group = @CodeGroup AND code_value = @CodeValue";
        await conn.ExecuteAsync(sql, new { CodeGroup = codeGroup, CodeValue = codeValue });
    }
}

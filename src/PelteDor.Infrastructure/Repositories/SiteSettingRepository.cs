/*
 * Reads and writes the site_settings key/value table, returning all settings as a dictionary and
 * upserting batches keyed on key.
 */
using Dapper;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public class SiteSettingRepository : BaseRepository, ISiteSettingRepository
{
    public SiteSettingRepository(IDbConnectionFactory connectionFactory)
        : base(connectionFactory) { }

    public async Task<IReadOnlyDictionary<string, string>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        const string sql = "SELECT key, value, updated_at AS UpdatedAt FROM site_settings ORDER BY key";

        using var conn = Conn();
        var rows = await conn.QueryAsync<SiteSetting>(sql);

        // ON CONFLICT (key) requires a unique index on key, so ToDictionary cannot meet a
        // duplicate; updated_at is read but dropped.
        return rows.ToDictionary(x => x.Key, x => x.Value);
    }

    public async Task UpsertAsync(IEnumerable<SiteSetting> settings, CancellationToken cancellationToken = default)
    {
        const string sql = @"INSERT INTO site_settings (key, value, updated_at)
                  VALUES (@Key, @Value, NOW())
                  ON CONFLICT (key)
                  DO UPDATE SET value = EXCLUDED.value, updated_at = NOW()";

        using var conn = Conn();

        // Runs one statement per setting on one connection with no transaction, so a failure
        // midway keeps earlier writes; an empty sequence writes nothing.
        foreach (var setting in settings)
        {
            await conn.ExecuteAsync(sql, setting);
        }
    }
}

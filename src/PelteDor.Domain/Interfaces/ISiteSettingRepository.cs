/*
 * Settings are read back as a read-only dictionary and written in batches through one upsert.
 */
using PelteDor.Domain.Entities;

namespace PelteDor.Domain.Interfaces;

public interface ISiteSettingRepository
{
    Task<IReadOnlyDictionary<string, string>> GetAllAsync(CancellationToken cancellationToken = default);
    Task UpsertAsync(IEnumerable<SiteSetting> settings, CancellationToken cancellationToken = default);
}

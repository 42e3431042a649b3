/*
 * Reads all site settings as a key-value dictionary and saves the four contact settings with one
 * upsert call through the repository.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class SiteSettingService
{
    private readonly ISiteSettingRepository _repository;

    public SiteSettingService(ISiteSettingRepository repository)
    {
        _repository = repository;
    }

    public Task<IReadOnlyDictionary<string, string>> GetAllAsync(CancellationToken ct = default)
        => _repository.GetAllAsync(ct);

    /// <summary>
    /// Each value is trimmed, so a null argument throws before anything is saved. The key strings
    /// are fixed here and must match the keys that readers of GetAllAsync look up. Each entry gets
    /// its own UtcNow timestamp.
    /// </summary>
    public Task SaveAsync(string phone, string email, string kakaoUrl, string instagramUrl, CancellationToken ct = default)
    {
        var settings = new[]
        {
            new SiteSetting { Key = "PhoneNumber",    Value = phone.Trim(),     UpdatedAt = DateTime.UtcNow },
            new SiteSetting { Key = "EmailAddress",   Value = email.Trim(),     UpdatedAt = DateTime.UtcNow },
            new SiteSetting { Key = "KakaoChannelUrl", Value = kakaoUrl.Trim(), UpdatedAt = DateTime.UtcNow },
            new SiteSetting { Key = "InstagramUrl",   Value = instagramUrl.Trim(), UpdatedAt = DateTime.UtcNow }
        };
        return _repository.UpsertAsync(settings, ct);
    }
}

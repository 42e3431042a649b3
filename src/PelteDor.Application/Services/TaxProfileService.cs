/*
 * Creates, reads, updates and deletes per-client tax profiles through the injected repository.
 * CreateAsync validates the client id and business type, trims text inputs, stores blank optional
 * text as null and starts every profile at the "normal" risk level. UpdateAsync loads the stored
 * profile, changes it field by field and writes the whole object back, so it needs an existing
 * profile id. GetHighRiskProfilesAsync and GetUpcomingFilingDuesAsync hand fixed filters to the
 * repository: the "high" risk string and a window of local dates.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class TaxProfileService
{
    private readonly ITaxProfileRepository _repository;

    public TaxProfileService(ITaxProfileRepository repository)
    {
        _repository = repository;
    }

    public async Task<int> CreateAsync(
        int clientId,
        string businessType,
        string? businessRegistration = null,
        string? accountingMethod = null,
        DateTime? establishmentDate = null,
        CancellationToken ct = default)
    {
        if (clientId <= 0)
            throw new ValidationException("유효한 고객을 선택하세요.");

        if (string.IsNullOrWhiteSpace(businessType))
            throw new ValidationException("사업 유형을 입력하세요.");

        // NextFilingDueDate and SpecialNotes are not set here; UpdateAsync is where they get
        // values.
        var profile = new TaxProfile
        {
            ClientId = clientId,
            BusinessType = businessType.Trim(),
            BusinessRegistration = string.IsNullOrWhiteSpace(businessRegistration) ? null : businessRegistration.Trim(),
            EstablishmentDate = establishmentDate,
            AccountingMethod = string.IsNullOrWhiteSpace(accountingMethod) ? null : accountingMethod.Trim(),
            TaxRiskLevel = "normal",
            CreatedAt = DateTime.UtcNow,
            UpdatedAt = DateTime.UtcNow,
        };

        return await _repository.CreateAsync(profile, ct);
    }

    public async Task<TaxProfile?> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        return await _repository.GetByClientIdAsync(clientId, ct);
    }

    public async Task<IEnumerable<TaxProfile>> GetAllAsync(CancellationToken ct = default)
    {
        return await _repository.GetAllAsync(ct);
    }

    /// <summary>
    /// A blank businessType or accountingMethod keeps the stored value, so neither can be cleared
    /// here. NextFilingDueDate, TaxRiskLevel and SpecialNotes are always overwritten: a null date or
    /// null notes clear them, and leaving out taxRiskLevel resets a "high" profile to "normal".
    /// </summary>
    public async Task UpdateAsync(
        int profileId,
        string? businessType,
        string? accountingMethod,
        DateTime? nextFilingDueDate,
        string? taxRiskLevel = null,
        string? specialNotes = null,
        CancellationToken ct = default)
    {
        // A missing id throws before anything is changed, so no partial update is written.
        var profile = await _repository.GetByIdAsync(profileId, ct);
        if (profile is null)
            throw new ValidationException("세무 프로필을 찾을 수 없습니다.");

        if (!string.IsNullOrWhiteSpace(businessType))
            profile.BusinessType = businessType.Trim();

        if (!string.IsNullOrWhiteSpace(accountingMethod))
            profile.AccountingMethod = accountingMethod.Trim();

        profile.NextFilingDueDate = nextFilingDueDate;
        // An omitted risk level keeps the stored one, as business type and accounting method do.
        if (!string.IsNullOrWhiteSpace(taxRiskLevel))
            profile.TaxRiskLevel = taxRiskLevel;
        profile.SpecialNotes = specialNotes;
        profile.UpdatedAt = DateTime.UtcNow;

        await _repository.UpdateAsync(profile, ct);
    }

    public async Task<IEnumerable<TaxProfile>> GetHighRiskProfilesAsync(CancellationToken ct = default)
    {
        // Matches the exact "high" string, while new profiles start as "normal".
        return await _repository.GetByRiskLevelAsync("high", ct);
    }

    public async Task<IEnumerable<TaxProfile>> GetUpcomingFilingDuesAsync(int daysAhead = 30, CancellationToken ct = default)
    {
        // Today is local midnight, and the cutoff adds whole days. On 2026-03-02 with daysAhead
        // 30, the repository gets 2026-03-02 00:00 to 2026-04-01 00:00. Whether the ends are
        // inclusive is up to the repository, and a negative daysAhead puts the cutoff before
        // today.
        var today = DateTime.Today;
        var cutoff = today.AddDays(daysAhead);
        return await _repository.GetUpcomingFilingDuesAsync(today, cutoff, ct);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        await _repository.DeleteAsync(id, ct);
    }
}

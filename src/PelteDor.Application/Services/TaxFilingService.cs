/*
 * Passes tax filing reads and deletion to the injected repository, and checks a filing's required
 * fields before it is created or updated. Callers pass in fully built filing objects, which are
 * stored as given. The status names and their display labels sit in two static members that share
 * the same three keys.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class TaxFilingService
{
    private readonly ITaxFilingRepository _repository;

    public TaxFilingService(ITaxFilingRepository repository)
    {
        _repository = repository;
    }

    public async Task<IEnumerable<TaxFiling>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        return await _repository.GetByClientIdAsync(clientId, ct);
    }

    public async Task<IEnumerable<TaxFiling>> GetAllAsync(CancellationToken ct = default)
        => await _repository.GetAllAsync(ct);

    public async Task<IEnumerable<TaxFiling>> GetUpcomingAsync(int daysAhead = 30, CancellationToken ct = default)
    {
        return await _repository.GetUpcomingAsync(daysAhead, ct);
    }

    public async Task<TaxFiling?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        return await _repository.GetByIdAsync(id, ct);
    }

    public async Task<int> CreateAsync(TaxFiling filing, CancellationToken ct = default)
    {
        if (string.IsNullOrWhiteSpace(filing.FilingType))
            throw new ValidationException("신고 유형을 선택하세요.");

        if (filing.ClientId <= 0)
            throw new ValidationException("고객을 선택하세요.");

        // An unset due date holds the default value of its type, so this catches a filing whose
        // date was never filled in.
        if (filing.DueDate == default)
            throw new ValidationException("신고 기한을 입력하세요.");

        return await _repository.CreateAsync(filing, ct);
    }

    public async Task UpdateAsync(TaxFiling filing, CancellationToken ct = default)
    {
        // Updates check only the filing type; the client and due date are not rechecked here.
        if (string.IsNullOrWhiteSpace(filing.FilingType))
            throw new ValidationException("신고 유형을 선택하세요.");

        await _repository.UpdateAsync(filing, ct);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        await _repository.DeleteAsync(id, ct);
    }

    public static readonly string[] Statuses = ["pending", "filed", "overdue"];

    /// <summary>
    /// Keyed by the same strings as Statuses; any other status string has no entry.
    /// </summary>
    public static readonly Dictionary<string, string> StatusLabels = new()
    {
        ["pending"] = "신고 예정",
        ["filed"] = "신고 완료",
        ["overdue"] = "기한 초과",
    };
}

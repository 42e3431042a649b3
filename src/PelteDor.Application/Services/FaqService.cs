/*
 * Holds the fixed list of FAQ categories and passes FAQ reads, writes and deletes to the
 * repository. Create and update both run the same validation before the repository is called.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class FaqService
{
    private readonly IFaqRepository _repository;

    /// <summary>
    /// Static and public so callers can read it without an instance. Validate does not check any
    /// category against this list.
    /// </summary>
    public static readonly string[] Categories =
        ["기장세금신고", "부동산", "증여상속", "기타"];

    public FaqService(IFaqRepository repository)
    {
        _repository = repository;
    }

    public async Task<IEnumerable<Faq>> GetActiveAsync(CancellationToken ct = default)
    {
        return await _repository.GetActiveAsync(ct);
    }

    public async Task<IEnumerable<Faq>> GetAllAsync(CancellationToken ct = default)
    {
        return await _repository.GetAllAsync(ct);
    }

    public async Task<Faq?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        return await _repository.GetByIdAsync(id, ct);
    }

    public async Task<int> CreateAsync(Faq faq, CancellationToken ct = default)
    {
        Validate(faq);
        return await _repository.CreateAsync(faq, ct);
    }

    public async Task UpdateAsync(Faq faq, CancellationToken ct = default)
    {
        Validate(faq);
        await _repository.UpdateAsync(faq, ct);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        await _repository.DeleteAsync(id, ct);
    }

    /// <summary>
    /// Checks only that the question and answer have non-whitespace content. Neither is trimmed,
    /// and a failure throws before anything reaches the repository.
    /// </summary>
    private static void Validate(Faq faq)
    {
        if (string.IsNullOrWhiteSpace(faq.Question))
            throw new ValidationException("질문을 입력하세요.");
        if (string.IsNullOrWhiteSpace(faq.Answer))
            throw new ValidationException("답변을 입력하세요.");
    }
}

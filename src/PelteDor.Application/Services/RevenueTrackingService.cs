/*
 * Records invoices for clients and forwards revenue queries, payment marking and deletes to the
 * repository. A new entry needs a positive client id, a positive amount and a non-blank invoice
 * number. It starts with payment status "pending", and a blank service type is stored as null. The
 * monthly query turns any date into the first and last day of its month before asking the
 * repository for that range.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class RevenueTrackingService
{
    private readonly IRevenueTrackingRepository _repository;

    public RevenueTrackingService(IRevenueTrackingRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// The checks run in the order client, invoice number, amount, and an amount of zero is
    /// rejected. dueDate is not compared with invoiceDate.
    /// </summary>
    public async Task<int> CreateAsync(int clientId, string invoiceNumber, DateTime invoiceDate, decimal amount, string? serviceType = null, DateTime? dueDate = null, CancellationToken ct = default)
    {
        if (clientId <= 0)
            throw new ValidationException("유효한 고객을 선택하세요.");
        if (string.IsNullOrWhiteSpace(invoiceNumber))
            throw new ValidationException("인보이스 번호를 입력하세요.");
        if (amount <= 0)
            throw new ValidationException("금액은 0보다 커야 합니다.");

        var revenue = new RevenueTracking
        {
            ClientId = clientId,
            InvoiceNumber = invoiceNumber.Trim(),
            InvoiceDate = invoiceDate,
            Amount = amount,
            ServiceType = string.IsNullOrWhiteSpace(serviceType) ? null : serviceType.Trim(),
            DueDate = dueDate,
            PaymentStatus = "pending",
            CreatedAt = DateTime.UtcNow,
            UpdatedAt = DateTime.UtcNow
        };

        return await _repository.CreateAsync(revenue, ct);
    }

    public async Task<RevenueTracking?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        return await _repository.GetByIdAsync(id, ct);
    }

    public async Task<IEnumerable<RevenueTracking>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        return await _repository.GetByClientIdAsync(clientId, ct);
    }

    public async Task<IEnumerable<RevenueTracking>> GetAllAsync(CancellationToken ct = default)
    {
        return await _repository.GetAllAsync(ct);
    }

    public async Task<IEnumerable<RevenueTracking>> GetPendingPaymentsAsync(CancellationToken ct = default)
    {
        return await _repository.GetPendingPaymentsAsync(ct);
    }

    public async Task<IEnumerable<RevenueTracking>> GetMonthlyRevenueAsync(DateTime month, CancellationToken ct = default)
    {
        // Keeps only the year and month of the input, so any day or time within the month gives
        // the same start.
        var startDate = new DateTime(month.Year, month.Month, 1);
        // Adding one month and stepping back one day always lands on the month's last day, whether
        // that is day 28, 29, 30 or 31. The end has a midnight time, so whether entries later on
        // that last day are included depends on how the repository compares dates.
        var endDate = startDate.AddMonths(1).AddDays(-1);
        return await _repository.GetByDateRangeAsync(startDate, endDate, ct);
    }

    /// <summary>
    /// paymentDate is passed as given, with no check that the entry exists or is still unpaid.
    /// </summary>
    public async Task MarkPaidAsync(int id, DateTime paymentDate, CancellationToken ct = default)
    {
        await _repository.MarkPaidAsync(id, paymentDate, ct);
    }

    /// <summary>
    /// The range is passed unchanged, unlike GetMonthlyRevenueAsync, which builds its own month
    /// bounds.
    /// </summary>
    public async Task<decimal> GetTotalRevenueAsync(DateTime startDate, DateTime endDate, CancellationToken ct = default)
    {
        return await _repository.GetTotalRevenueAsync(startDate, endDate, ct);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        await _repository.DeleteAsync(id, ct);
    }
}

/*
 * Validates and builds contracts, and forwards queries, revenue totals and deletes to the contract
 * repository. Every new contract starts with status "active" and payment status "pending". Its
 * contract date is the local date at creation, while its timestamps are UTC. This class has no
 * method that changes a contract after it is created.
 */
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Application.Services;

public class ContractService
{
    private readonly IContractRepository _repository;

    public ContractService(IContractRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// The checks run in the order client, number, service type. startDate is not compared with the
    /// contract date. Both fees are optional and are checked neither for sign nor against each
    /// other. The contract number is trimmed but not checked for uniqueness here.
    /// </summary>
    public async Task<int> CreateAsync(int clientId, string contractNumber, string serviceType, DateTime startDate, decimal? monthlyFee = null, decimal? totalAmount = null, CancellationToken ct = default)
    {
        if (clientId <= 0)
            throw new ValidationException("유효한 고객을 선택하세요.");
        if (string.IsNullOrWhiteSpace(contractNumber))
            throw new ValidationException("계약 번호를 입력하세요.");
        if (string.IsNullOrWhiteSpace(serviceType))
            throw new ValidationException("서비스 유형을 입력하세요.");

        var contract = new Contract
        {
            ClientId = clientId,
            ContractNumber = contractNumber.Trim(),
            ServiceType = serviceType.Trim(),
            ContractDate = DateTime.Today,
            StartDate = startDate,
            MonthlyFee = monthlyFee,
            TotalAmount = totalAmount,
            Status = "active",
            PaymentStatus = "pending",
            CreatedAt = DateTime.UtcNow,
            UpdatedAt = DateTime.UtcNow
        };

        return await _repository.CreateAsync(contract, ct);
    }

    public async Task<Contract?> GetByIdAsync(int id, CancellationToken ct = default)
    {
        return await _repository.GetByIdAsync(id, ct);
    }

    public async Task<IEnumerable<Contract>> GetAllAsync(CancellationToken ct = default)
    {
        return await _repository.GetAllAsync(ct);
    }

    public async Task<IEnumerable<Contract>> GetByClientIdAsync(int clientId, CancellationToken ct = default)
    {
        return await _repository.GetByClientIdAsync(clientId, ct);
    }

    public async Task<IEnumerable<Contract>> GetActiveContractsAsync(CancellationToken ct = default)
    {
        return await _repository.GetActiveContractsAsync(ct);
    }

    /// <summary>
    /// daysAhead defaults to 30 and is passed unchecked, so zero or negative values reach the
    /// repository as they are.
    /// </summary>
    public async Task<IEnumerable<Contract>> GetExpiringContractsAsync(int daysAhead = 30, CancellationToken ct = default)
    {
        return await _repository.GetExpiringContractsAsync(daysAhead, ct);
    }

    public async Task<decimal> GetMonthlyRecurringRevenueAsync(CancellationToken ct = default)
    {
        return await _repository.GetMonthlyRecurringRevenueAsync(ct);
    }

    public async Task DeleteAsync(int id, CancellationToken ct = default)
    {
        await _repository.DeleteAsync(id, ct);
    }
}

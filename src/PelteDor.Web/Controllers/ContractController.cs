/*
 * Exposes contracts over HTTP under api/Contract to callers who pass the default authorization
 * policy. Each request goes to the injected ContractService, and the result is mapped to a status
 * code. Creation returns 201 with a Location built from GetById, and lookups by id return 404 when
 * the service yields null. Read actions turn any exception into a 500 with its message, creation
 * maps only ValidationException to 400, and delete has no handler.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;

namespace PelteDor.Web.Controllers;

/// <summary>
/// 계약 관리를 위한 API 컨트롤러
/// </summary>
[ApiController]
[Route("api/[controller]")]
[Authorize]
public class ContractController : ControllerBase
{
    /// <summary>
    /// Assigned once from dependency injection and shared by every action; the controller keeps no
    /// other state.
    /// </summary>
    private readonly ContractService _service;

    public ContractController(ContractService service)
    {
        _service = service;
    }

    /// <summary>
    /// 계약 생성
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateContractRequest request)
    {
        try
        {
            // MonthlyFee and TotalAmount are forwarded even when null; this action does no checks
            // of its own, and only a ValidationException from the service becomes a 400.
            var id = await _service.CreateAsync(
                request.ClientId,
                request.ContractNumber,
                request.ServiceType,
                request.StartDate,
                request.MonthlyFee,
                request.TotalAmount);

            // The Location header points at GetById with the new id, so id 7 gives api/Contract/7;
            // renaming GetById or its id parameter breaks it.
            return CreatedAtAction(nameof(GetById), new { id }, new { id });
        }
        catch (ValidationException ex)
        {
            return BadRequest(new { error = ex.Message });
        }
    }

    /// <summary>
    /// 모든 계약 조회
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetAll()
    {
        try
        {
            var contracts = await _service.GetAllAsync();
            // The bare collection is returned here and for one client, while the other filtered lists
            // below wrap results in an items object.
            return Ok(contracts);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// ID로 계약 조회
    /// </summary>
    [HttpGet("{id:int}")]
    public async Task<IActionResult> GetById(int id)
    {
        try
        {
            var contract = await _service.GetByIdAsync(id);
            // A null from the service is the only not-found case and is reported as 404 with a
            // message.
            if (contract == null)
            {
                return NotFound(new { error = "계약을 찾을 수 없습니다." });
            }
            return Ok(contract);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// 거래처별 계약 조회
    /// </summary>
    [HttpGet("client/{clientId:int}")]
    public async Task<IActionResult> GetByClientId(int clientId)
    {
        try
        {
            var contracts = await _service.GetByClientIdAsync(clientId);
            return Ok(contracts);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// 활성 계약 조회
    /// </summary>
    [HttpGet("active")]
    public async Task<IActionResult> GetActiveContracts()
    {
        try
        {
            var contracts = await _service.GetActiveContractsAsync();
            // Active contracts are returned inside an items object, unlike the bare lists from
            // GetAll and GetByClientId.
            return Ok(new { items = contracts });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// 만료 임박 계약 조회
    /// </summary>
    [HttpGet("expiring")]
    public async Task<IActionResult> GetExpiringContracts([FromQuery] int daysAhead = 30)
    {
        try
        {
            // When the query omits daysAhead it defaults to 30; the value is passed to the service
            // unchanged, so the window is computed there. Echoing it back lets a client see which
            // window applied.
            var contracts = await _service.GetExpiringContractsAsync(daysAhead);
            return Ok(new { items = contracts, daysAhead });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// MRR (월간 반복 수익) 계산
    /// </summary>
    [HttpGet("mrr")]
    public async Task<IActionResult> GetMonthlyRecurringRevenue()
    {
        try
        {
            var mrr = await _service.GetMonthlyRecurringRevenueAsync();
            // The figure comes back under the monthlyRecurringRevenue key rather than as a bare
            // number.
            return Ok(new { monthlyRecurringRevenue = mrr });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// 계약 삭제
    /// </summary>
    [HttpDelete("{id:int}")]
    public async Task<IActionResult> Delete(int id)
    {
        // With no try block, a failure here is not mapped to a JSON error; on success the response
        // is 204 with no body.
        await _service.DeleteAsync(id);
        return NoContent();
    }

    // Request DTOs
    public record CreateContractRequest(
        int ClientId,
        string ContractNumber,
        string ServiceType,
        DateTime StartDate,
        decimal? MonthlyFee = null,
        decimal? TotalAmount = null);
}

/*
 * Serves revenue records under api/RevenueTracking to authenticated callers only and forwards each
 * request to RevenueTrackingService. Create unpacks a request record into positional arguments and
 * returns only the new id. It maps only validation failures to 400; any other exception
 * propagates. The read actions and MarkPaid turn any exception into a 500 with the exception
 * message in detail, while Delete handles none. The :int constraints keep the literal segments
 * pending, monthly and total from being taken as ids. Response shapes differ: GetAll and
 * GetByClientId return bare lists, while pending and monthly results are wrapped in content.
 */
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Controllers;

[ApiController]
[Route("api/[controller]")]
[Microsoft.AspNetCore.Authorization.Authorize]
public class RevenueTrackingController : ControllerBase
{
    private readonly RevenueTrackingService _revenueTrackingService;

    public RevenueTrackingController(RevenueTrackingService service)
    {
        _revenueTrackingService = service;
    }

    /// <summary>
    /// 수익을 생성합니다.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateRevenueTrackingRequest request)
    {
        try
        {
            // Arguments must stay in the order the service method declares. ServiceType and
            // DueDate are null when the body omits them, because of the record defaults.
            var id = await _revenueTrackingService.CreateAsync(
                request.ClientId,
                request.InvoiceNumber,
                request.InvoiceDate,
                request.Amount,
                request.ServiceType,
                request.DueDate);

            // The body holds only the new id. The Location header points at GetById, which a
            // client calls to get the full record.
            return CreatedAtAction(nameof(GetById), new { id }, new { id });
        }
        catch (ValidationException ex)
        {
            // Only ValidationException is turned into a 400 here; any other exception from the
            // service leaves this action unhandled.
            return BadRequest(new { message = ex.Message });
        }
    }

    /// <summary>
    /// 사용자의 모든 수익을 조회합니다.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetAll()
    {
        try
        {
            var revenues = await _revenueTrackingService.GetAllAsync();
            return Ok(revenues);
        }
        catch (Exception ex)
        {
            // The raw exception message is sent to the caller in detail alongside a fixed error
            // label.
            return StatusCode(500, new { error = "조회 실패", detail = ex.Message });
        }
    }

    /// <summary>
    /// ID로 수익 정보를 조회합니다.
    /// </summary>
    [HttpGet("{id:int}")]
    public async Task<IActionResult> GetById(int id)
    {
        try
        {
            var revenue = await _revenueTrackingService.GetByIdAsync(id);
            // A null result is handled inside the try, so only an exception produces a 500 and a
            // missing record gives a 404.
            if (revenue == null)
                return NotFound(new { error = "수익 정보를 찾을 수 없습니다." });
            return Ok(revenue);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", detail = ex.Message });
        }
    }

    /// <summary>
    /// 특정 클라이언트의 수익을 조회합니다.
    /// </summary>
    [HttpGet("client/{clientId:int}")]
    public async Task<IActionResult> GetByClientId(int clientId)
    {
        try
        {
            var revenues = await _revenueTrackingService.GetByClientIdAsync(clientId);
            return Ok(revenues);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", detail = ex.Message });
        }
    }

    /// <summary>
    /// 미결제 수익을 조회합니다.
    /// </summary>
    [HttpGet("pending")]
    public async Task<IActionResult> GetPendingPayments()
    {
        try
        {
            var pending = await _revenueTrackingService.GetPendingPaymentsAsync();
            return Ok(new { content = pending });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", detail = ex.Message });
        }
    }

    /// <summary>
    /// 월간 수익을 조회합니다.
    /// </summary>
    [HttpGet("monthly")]
    public async Task<IActionResult> GetMonthlyRevenue([FromQuery] int year, [FromQuery] int month)
    {
        try
        {
            // The first day of the month is built from the query values. An out-of-range value
            // throws ArgumentOutOfRangeException and is reported as a 500, for example month=13,
            // or year=0 and month=0 when the query parameters are omitted and bind to 0.
            var date = new DateTime(year, month, 1);
            var revenues = await _revenueTrackingService.GetMonthlyRevenueAsync(date);

            // The requested year and month are echoed back next to the results so the client can
            // label them.
            return Ok(new { content = revenues, year, month });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", detail = ex.Message });
        }
    }

    /// <summary>
    /// 총 수익을 조회합니다.
    /// </summary>
    [HttpGet("total")]
    public async Task<IActionResult> GetTotalRevenue(
        [FromQuery] DateTime startDate,
        [FromQuery] DateTime endDate)
    {
        try
        {
            // Both bounds are passed as bound. An omitted value binds to DateTime.MinValue, and
            // whether the range is inclusive is decided by the service.
            var total = await _revenueTrackingService.GetTotalRevenueAsync(startDate, endDate);
            return Ok(new { total, startDate, endDate });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", detail = ex.Message });
        }
    }

    /// <summary>
    /// 수익을 결제 완료로 표시합니다.
    /// </summary>
    [HttpPut("{id:int}/paid")]
    public async Task<IActionResult> MarkPaid(int id, [FromBody] MarkPaidRequest request)
    {
        try
        {
            // The payment date comes from the request body rather than from the server clock.
            await _revenueTrackingService.MarkPaidAsync(id, request.PaymentDate);
            return Ok(new { message = "결제가 완료됨으로 표시되었습니다." });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "수정 실패", detail = ex.Message });
        }
    }

    /// <summary>
    /// 수익을 삭제합니다.
    /// </summary>
    [HttpDelete("{id:int}")]
    public async Task<IActionResult> Delete(int id)
    {
        // Unlike the other actions, Delete has no try block, so service exceptions are not mapped
        // to a response here.
        await _revenueTrackingService.DeleteAsync(id);
        return NoContent();
    }

    // Request DTOs
    public record CreateRevenueTrackingRequest(
        int ClientId,
        string InvoiceNumber,
        DateTime InvoiceDate,
        decimal Amount,
        string? ServiceType = null,
        DateTime? DueDate = null);

    /// <summary>
    /// Body for MarkPaid. It carries only the payment date, because the record id comes from the
    /// route.
    /// </summary>
    public record MarkPaidRequest(DateTime PaymentDate);
}

/*
 * Exposes HTTP endpoints to create, list, query, complete and delete tax filing schedules, each
 * forwarding to TaxFilingScheduleService and turning its result into a status code and JSON body.
 * The class-level Authorize attribute makes every action require an authenticated caller. Read and
 * completion actions turn any exception into a 500 response that carries the exception message.
 * Create turns only ValidationException into a 400, and Delete has no handler, so its exceptions
 * leave the action uncaught.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Controllers;

// 세무 신고 일정 API
[ApiController]
[Route("api/[controller]")]
[Authorize]
public class TaxFilingScheduleController : ControllerBase
{
    private readonly TaxFilingScheduleService _service;

    public TaxFilingScheduleController(TaxFilingScheduleService service)
    {
        _service = service;
    }

    // 일정 생성
    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateTaxFilingScheduleRequest request)
    {
        try
        {
            // Only ValidationException is caught below, so any other exception from the service
            // propagates out of this action.
            int id = await _service.CreateAsync(request.ClientId, request.FilingType,
                request.DueDate, request.FilingYear, request.AssignedTo);
            // Responds 201 with a Location header built from the GetById route for the new id, and
            // a body holding only that id, e.g. { "id": 12 }.
            return CreatedAtAction(nameof(GetById), new { id }, new { id });
        }
        catch (ValidationException ex)
        {
            return BadRequest(new { message = ex.Message });
        }
    }

    // 전체 조회
    [HttpGet]
    public async Task<IActionResult> GetAll()
    {
        try
        {
            IEnumerable<TaxFilingSchedule> schedules = await _service.GetAllAsync();
            return Ok(schedules);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { message = "조회 실패", error = ex.Message });
        }
    }

    // ID로 조회
    [HttpGet("{id:int}")]
    public async Task<IActionResult> GetById(int id)
    {
        try
        {
            TaxFilingSchedule? schedule = await _service.GetByIdAsync(id);
            // A null result from the service is reported as 404 rather than as an empty 200.
            if (schedule == null)
                return NotFound(new { message = "신고 일정을 찾을 수 없습니다." });

            return Ok(schedule);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { message = "조회 실패", error = ex.Message });
        }
    }

    // 고객별 신고 일정 조회
    [HttpGet("client/{clientId:int}")]
    public async Task<IActionResult> GetByClientId(int clientId)
    {
        try
        {
            IEnumerable<TaxFilingSchedule> schedules = await _service.GetByClientIdAsync(clientId);
            return Ok(schedules);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { message = "조회 실패", error = ex.Message });
        }
    }

    // 임박한 신고일정 조회 (다음 N일 이내)
    [HttpGet("upcoming")]
    public async Task<IActionResult> GetUpcomingDues([FromQuery] int daysAhead = 30)
    {
        try
        {
            // daysAhead comes from the query string and is 30 when omitted; it is passed on
            // unchecked and echoed in the response, so ?daysAhead=7 yields { data, daysAhead: 7 }.
            IEnumerable<TaxFilingSchedule> schedules = await _service.GetUpcomingDuesAsync(daysAhead);
            return Ok(new { data = schedules, daysAhead });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { message = "조회 실패", error = ex.Message });
        }
    }

    // 미완료 신고 건수
    [HttpGet("pending-count")]
    public async Task<IActionResult> GetPendingCount()
    {
        try
        {
            int count = await _service.GetPendingCountAsync();
            return Ok(new { pendingCount = count });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { message = "조회 실패", error = ex.Message });
        }
    }

    // 신고 일정 완료 처리
    [HttpPut("{id:int}/complete")]
    public async Task<IActionResult> MarkCompleted(int id)
    {
        try
        {
            await _service.MarkCompletedAsync(id);
            // The success message is returned whenever MarkCompletedAsync completes without
            // throwing.
            return Ok(new { message = "신고 일정이 완료되었습니다." });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { message = "수정 실패", error = ex.Message });
        }
    }

    // 신고 일정 삭제
    [HttpDelete("{id:int}")]
    public async Task<IActionResult> Delete(int id)
    {
        // Returns 204 whenever DeleteAsync completes; with no try block, an exception here is not
        // turned into a 500 by this action.
        await _service.DeleteAsync(id);
        return NoContent();
    }

    // 요청 모델
    public record CreateTaxFilingScheduleRequest(
        int ClientId,
        string FilingType,
        DateTime DueDate,
        int FilingYear,
        int? AssignedTo = null);
}

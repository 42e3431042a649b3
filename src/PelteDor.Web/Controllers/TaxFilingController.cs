/*
 * Exposes tax filing schedule records under api/TaxFiling to authenticated callers and passes
 * every call to TaxFilingService. List endpoints wrap their results in a content property, while
 * single-record endpoints return the entity. Create and update save through the service and then
 * fetch the record again by id, so the response shows what the service returns after saving. An
 * exception from either step is reported as a 400 carrying the exception message. The read and
 * delete actions catch nothing.
 */
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Controllers;

/// <summary>
/// 세금신고 일정(TaxFiling) API 엔드포인트
/// </summary>
[ApiController]
[Route("api/[controller]")]
[Microsoft.AspNetCore.Authorization.Authorize]
public class TaxFilingController : ControllerBase
{
    private readonly TaxFilingService _taxFilingService;

    public TaxFilingController(TaxFilingService taxFilingService)
    {
        _taxFilingService = taxFilingService;
    }

    /// <summary>
    /// 전체 신고 일정 조회 (상태 무관)
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetAll()
        => Ok(new { content = await _taxFilingService.GetAllAsync() });

    /// <summary>
    /// 다가오는 신고 일정 조회
    /// </summary>
    [HttpGet("upcoming")]
    public async Task<IActionResult> GetUpcoming([FromQuery] int daysAhead = 30)
    {
        // daysAhead is 30 when the query omits it. It is passed to the service unchecked, so zero
        // or negative values reach the service as given.
        var filings = await _taxFilingService.GetUpcomingAsync(daysAhead);
        return Ok(new { content = filings });
    }

    /// <summary>
    /// 특정 고객의 신고 일정 조회
    /// </summary>
    [HttpGet("client/{clientId}")]
    public async Task<IActionResult> GetByClientId(int clientId)
    {
        var filings = await _taxFilingService.GetByClientIdAsync(clientId);
        return Ok(new { content = filings });
    }

    /// <summary>
    /// 신고 일정 상세 조회
    /// </summary>
    [HttpGet("{id}")]
    public async Task<IActionResult> GetById(int id)
    {
        // The literal upcoming segment takes precedence over the unconstrained {id} template, so
        // it never reaches this action. A non-numeric id fails binding, and ApiController returns
        // a 400 automatically.
        var filing = await _taxFilingService.GetByIdAsync(id);
        if (filing is null)
            return NotFound(new ProblemDetails { Title = "신고 일정을 찾을 수 없습니다.", Status = 404 });

        return Ok(filing);
    }

    /// <summary>
    /// 신고 일정 생성
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> Create([FromBody] TaxFiling filing)
    {
        try
        {
            // The service returns only the new id, so the record is fetched again to fill the 201
            // body, and its Location header points at GetById.
            var filingId = await _taxFilingService.CreateAsync(filing);
            var created = await _taxFilingService.GetByIdAsync(filingId);
            return CreatedAtAction(nameof(GetById), new { id = filingId }, created);
        }
        catch (Exception ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    /// <summary>
    /// 신고 일정 수정
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> Update(int id, [FromBody] TaxFiling filing)
    {
        // The route id overwrites any Id sent in the body, so the URL alone chooses the record to
        // update.
        filing.Id = id;
        try
        {
            await _taxFilingService.UpdateAsync(filing);
            var updated = await _taxFilingService.GetByIdAsync(id);
            // A null reread after the update is reported as 404, because the update call itself
            // may complete without signalling that the id was missing.
            if (updated is null)
                return NotFound(new ProblemDetails { Title = "신고 일정을 찾을 수 없습니다.", Status = 404 });

            return Ok(updated);
        }
        catch (Exception ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    /// <summary>
    /// 신고 일정 삭제
    /// </summary>
    [HttpDelete("{id}")]
    public async Task<IActionResult> Delete(int id)
    {
        // A 204 is returned whenever the service call does not throw, whether or not a record with
        // this id existed.
        await _taxFilingService.DeleteAsync(id);
        return NoContent();
    }
}

/*
 * Exposes consulting activities over HTTP under api/ConsultingActivity to callers who pass the
 * default authorization policy. Each action makes one call on the injected
 * ConsultingActivityService and turns the result into a status code. Creation answers 201 with a
 * Location that points back to GetById, so the two actions must keep matching route values. Read
 * and update actions turn any exception into a 500 that carries its message, creation maps only
 * ValidationException to 400, and delete has no handler.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;

namespace PelteDor.Web.Controllers;

/// <summary>
/// 상담 활동 관리를 위한 API 컨트롤러
/// </summary>
[ApiController]
[Route("api/[controller]")]
[Authorize]
public class ConsultingActivityController : ControllerBase
{
    /// <summary>
    /// Set once by the constructor and used by every action; the controller keeps no other state.
    /// </summary>
    private readonly ConsultingActivityService _service;

    public ConsultingActivityController(ConsultingActivityService service)
    {
        _service = service;
    }

    /// <summary>
    /// 상담 활동 생성
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateConsultingActivityRequest request)
    {
        // Only ValidationException becomes a 400 here; any other exception from the service is not
        // caught by this action.
        try
        {
            var id = await _service.CreateAsync(
                request.ClientId,
                request.ActivityType,
                request.ActivityDate,
                request.Description,
                request.ConsultantId,
                request.NextFollowupDate);

            // The Location header is built from the GetById route with the new id, so id 42 gives
            // api/ConsultingActivity/42, and the body repeats the id; renaming GetById or its id
            // parameter breaks this link.
            return CreatedAtAction(nameof(GetById), new { id }, new { id });
        }
        catch (ValidationException ex)
        {
            return BadRequest(new { error = ex.Message });
        }
    }

    /// <summary>
    /// 모든 상담 활동 조회
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetAll()
    {
        try
        {
            var activities = await _service.GetAllAsync();
            return Ok(activities);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// ID로 상담 활동 조회
    /// </summary>
    [HttpGet("{id:int}")]
    public async Task<IActionResult> GetById(int id)
    {
        try
        {
            var activity = await _service.GetByIdAsync(id);
            // A null from the service is the only not-found signal, and it becomes a 404 rather
            // than an empty 200.
            if (activity == null)
            {
                return NotFound(new { error = "상담 활동을 찾을 수 없습니다." });
            }
            return Ok(activity);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// 거래처별 상담 활동 조회
    /// </summary>
    [HttpGet("client/{clientId:int}")]
    public async Task<IActionResult> GetByClientId(int clientId)
    {
        try
        {
            var activities = await _service.GetByClientIdAsync(clientId);
            return Ok(activities);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// 예정된 고객 조회 (후속 조치 필요)
    /// </summary>
    [HttpGet("pending-followups")]
    public async Task<IActionResult> GetPendingFollowups()
    {
        try
        {
            var followups = await _service.GetPendingFollowupsAsync();
            // This list is wrapped in an items object, while GetAll and GetByClientId return bare
            // collections, so clients read response.items here.
            return Ok(new { items = followups });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// 상담원별 활동 조회
    /// </summary>
    [HttpGet("consultant/{consultantId:int}")]
    public async Task<IActionResult> GetByConsultant(int consultantId, [FromQuery] int daysBack = 30)
    {
        try
        {
            // DateTime.Today is local midnight, so the default daysBack of 30 starts the range at
            // midnight thirty days before today; a negative value puts the start in the future.
            // The value is echoed back in the response.
            var startDate = DateTime.Today.AddDays(-daysBack);
            var activities = await _service.GetConsultantActivityAsync(consultantId, startDate);
            return Ok(new { items = activities, daysBack });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { error = "조회 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// 상담 활동 수정
    /// </summary>
    [HttpPut("{id:int}")]
    public async Task<IActionResult> Update(int id, [FromBody] UpdateConsultingActivityRequest request)
    {
        try
        {
            // Outcome and NextFollowupDate are null when omitted from the body and are passed on
            // as they are; this action does not check that the id exists before calling.
            await _service.UpdateAsync(
                id,
                request.Outcome,
                request.NextFollowupDate);
            return Ok(new { message = "상담 활동이 수정되었습니다." });
        }
        catch (Exception ex)
        {
            // Every failure from the update, whatever its cause, is reported as 500 rather than
            // 400 or 404.
            return StatusCode(500, new { error = "수정 실패", message = ex.Message });
        }
    }

    /// <summary>
    /// 상담 활동 삭제
    /// </summary>
    [HttpDelete("{id:int}")]
    public async Task<IActionResult> Delete(int id)
    {
        // With no try block, a service exception is not turned into a JSON error here; on success
        // the response is 204 with no body.
        await _service.DeleteAsync(id);
        return NoContent();
    }

    // Request DTOs
    public record CreateConsultingActivityRequest(
        int ClientId,
        string ActivityType,
        DateTime ActivityDate,
        string Description,
        int? ConsultantId = null,
        DateTime? NextFollowupDate = null);

    /// <summary>
    /// Both fields are optional, so an empty JSON object binds with both values null.
    /// </summary>
    public record UpdateConsultingActivityRequest(
        string? Outcome = null,
        DateTime? NextFollowupDate = null);
}

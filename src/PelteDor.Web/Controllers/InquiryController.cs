/*
 * Takes consultation inquiries from an anonymous form and gives authenticated operators actions to
 * list, view, edit, annotate, change status, delete, and convert an inquiry into a client record.
 * Submit is the only action without Authorize. ConvertToClient uses both services in order: it
 * creates a client from the inquiry, links the new client id back to the inquiry, then moves the
 * inquiry to status "consulting". The small request body classes used by these actions are
 * declared in this file.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.DTOs;
using PelteDor.Application.Services;

namespace PelteDor.Web.Controllers;

/// <summary>
/// Status defaults to an empty string, so a body without the field arrives as "" rather than null.
/// Deciding which values are allowed is left to UpdateStatusAsync.
/// </summary>
public class UpdateStatusRequest
{
    public string Status { get; set; } = string.Empty;
}

[ApiController]
[Route("api/[controller]")]
public class InquiryController : ControllerBase
{
    private readonly InquiryService _inquiryService;
    private readonly ClientService _clientService;

    public InquiryController(InquiryService inquiryService, ClientService clientService)
    {
        _inquiryService = inquiryService;
        _clientService = clientService;
    }

    [HttpPost]
    public async Task<IActionResult> Submit([FromBody] SubmitInquiryDto request)
    {
        // This check runs before the service call. A name made only of whitespace fails just like
        // a missing one.
        if (string.IsNullOrWhiteSpace(request.Name) || string.IsNullOrWhiteSpace(request.Phone))
            return BadRequest(new ProblemDetails { Title = "이름과 전화번호를 입력하세요.", Status = 400 });

        try
        {
            // The remote address can be null, and the null-conditional operator passes null on
            // instead of throwing.
            await _inquiryService.SubmitAsync(
                request.Name, request.Phone, request.ServiceType,
                request.Message, request.Email,
                HttpContext.Connection.RemoteIpAddress?.ToString(),
                // Only a signed-in operator may skip the notification.
                request.SuppressNotification && User.Identity?.IsAuthenticated == true);
            return Ok(new { message = "상담 신청이 접수되었습니다." });
        }
        catch (ValidationException ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    [HttpGet]
    [Authorize]
    public async Task<IActionResult> GetPaged([FromQuery] int page = 1, [FromQuery] int pageSize = 20)
    {
        var (items, total) = await _inquiryService.GetPagedAsync(page, pageSize);
        return Ok(new { items, total, page, pageSize });
    }

    [HttpGet("{id}")]
    [Authorize]
    public async Task<IActionResult> GetById(int id)
    {
        var inquiry = await _inquiryService.GetByIdAsync(id);
        return inquiry == null ? NotFound(new ProblemDetails { Title = "문의를 찾을 수 없습니다.", Status = 404 }) : Ok(inquiry);
    }

    [HttpPut("{id}/status")]
    [Authorize]
    public async Task<IActionResult> UpdateStatus(int id, [FromBody] UpdateStatusRequest request)
    {
        // The lookup comes first so an unknown id returns 404 before any update is tried.
        var inquiry = await _inquiryService.GetByIdAsync(id);
        if (inquiry == null)
            return NotFound(new ProblemDetails { Title = "문의를 찾을 수 없습니다.", Status = 404 });

        try
        {
            // The actor name prefers the Name claim and falls back to Identity.Name, so it can
            // still be null.
            var username = User.FindFirstValue(ClaimTypes.Name) ?? User.Identity?.Name;
            await _inquiryService.UpdateStatusAsync(id, request.Status, username);
            return Ok(new { message = "상태가 변경되었습니다." });
        }
        catch (ValidationException ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    [HttpPut("{id}/memo")]
    [Authorize]
    public async Task<IActionResult> UpdateAdminMemo(int id, [FromBody] UpdateAdminMemoRequest request)
    {
        // This follows the same existence-then-update order as UpdateStatus.
        var inquiry = await _inquiryService.GetByIdAsync(id);
        if (inquiry == null)
            return NotFound(new ProblemDetails { Title = "문의를 찾을 수 없습니다.", Status = 404 });

        try
        {
            await _inquiryService.UpdateAdminMemoAsync(id, request.AdminMemo);
            return Ok(new { message = "메모가 저장되었습니다." });
        }
        catch (Exception ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    [HttpPut("{id}")]
    [Authorize]
    public async Task<IActionResult> Update(int id, [FromBody] UpdateInquiryDto request)
    {
        try
        {
            // Here a missing inquiry is reported through a null result from the service, with no
            // separate lookup first.
            var result = await _inquiryService.UpdateAsync(id, request);
            return result == null ? NotFound(new ProblemDetails { Title = "문의를 찾을 수 없습니다.", Status = 404 }) : Ok(result);
        }
        catch (ValidationException ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    [HttpPost("{id}/convert-to-client")]
    [Authorize]
    public async Task<IActionResult> ConvertToClient(int id, [FromBody] ConvertToClientRequest request)
    {
        var inquiry = await _inquiryService.GetByIdAsync(id);
        if (inquiry == null)
            return NotFound(new ProblemDetails { Title = "문의를 찾을 수 없습니다.", Status = 404 });

        // This stops a second conversion, so a linked inquiry never gets another client through
        // this action.
        if (inquiry.ClientId.HasValue)
            return BadRequest(new ProblemDetails { Title = "이미 고객 카드가 연결되어 있습니다.", Status = 400 });

        try
        {
            // A request field replaces the inquiry's value only when it is non-null, and an empty
            // string still counts as a replacement. For example, Name null with Phone "x" uses the
            // inquiry's name and the phone "x".
            var clientId = await _clientService.CreateFromInquiryAsync(
                request.Name ?? inquiry.Name,
                request.Phone ?? inquiry.Phone,
                request.ServiceType ?? inquiry.ServiceType);

            // Linking needs the id returned by CreateFromInquiryAsync, so it must follow creation.
            // The status change comes last and uses "system" as the actor when there is no Name
            // claim.
            await _inquiryService.LinkClientAsync(inquiry.Id, clientId);
            await _inquiryService.UpdateStatusAsync(inquiry.Id, "consulting", User.FindFirstValue(ClaimTypes.Name) ?? "system");

            return Ok(new { clientId, message = "고객 카드가 생성되었습니다." });
        }
        catch (Exception ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    [HttpDelete("{id}")]
    [Authorize]
    public async Task<IActionResult> Delete(int id)
    {
        // The action has no existence check and answers 204 whenever DeleteAsync completes without
        // throwing.
        await _inquiryService.DeleteAsync(id);
        return NoContent();
    }
}

public class UpdateAdminMemoRequest
{
    /// <summary>
    /// Nullable, and passed to UpdateAdminMemoAsync as is.
    /// </summary>
    public string? AdminMemo { get; set; }
}

/// <summary>
/// Every field is optional. A null field keeps the inquiry's own value when the client is created.
/// </summary>
public class ConvertToClientRequest
{
    public string? Name { get; set; }
    public string? Phone { get; set; }
    public string? ServiceType { get; set; }
}

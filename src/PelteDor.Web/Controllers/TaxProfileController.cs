/*
 * Exposes HTTP endpoints for tax profiles: create, list, look up by client, list high-risk and
 * upcoming-filing profiles, update and delete, each delegating to TaxProfileService. The
 * class-level Authorize attribute makes every action require an authenticated caller. Query
 * actions map any exception to a 500 with the exception message. Create maps only
 * ValidationException to a 400, Update maps ValidationException to 400 and every other exception
 * to 500, and Delete catches nothing. Reads look a profile up by client id, while Update and
 * Delete address a profile by its own id.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Controllers;

// 세무프로필 API
[ApiController]
[Route("api/[controller]")]
[Authorize]
public class TaxProfileController : ControllerBase
{
    private readonly TaxProfileService _taxProfileService;

    public TaxProfileController(TaxProfileService taxProfileService)
    {
        _taxProfileService = taxProfileService;
    }

    // 프로필 생성
    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateTaxProfileRequest request)
    {
        try
        {
            int id = await _taxProfileService.CreateAsync(
                request.ClientId,
                request.BusinessType,
                request.BusinessRegistration,
                request.AccountingMethod,
                request.EstablishmentDate);

            // The Location header points at the client-keyed GetByClientId route rather than at a
            // profile id, while the body carries the new profile id; for ClientId 5 and new id 9
            // the header targets client/5 and the body is { "id": 9 }.
            return CreatedAtAction(nameof(GetByClientId), new { clientId = request.ClientId }, new { id });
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
            IEnumerable<TaxProfile> profiles = await _taxProfileService.GetAllAsync();
            return Ok(profiles);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { message = "조회 실패", error = ex.Message });
        }
    }

    // 고객별 프로필 조회
    [HttpGet("client/{clientId:int}")]
    public async Task<IActionResult> GetByClientId(int clientId)
    {
        try
        {
            TaxProfile? profile = await _taxProfileService.GetByClientIdAsync(clientId);
            // A client with no profile yields 404.
            if (profile == null)
                return NotFound(new { message = "세무 프로필을 찾을 수 없습니다." });

            return Ok(profile);
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { message = "조회 실패", error = ex.Message });
        }
    }

    // 고위험 프로필 조회
    [HttpGet("high-risk")]
    public async Task<IActionResult> GetHighRiskProfiles()
    {
        try
        {
            IEnumerable<TaxProfile> profiles = await _taxProfileService.GetHighRiskProfilesAsync();
            // High-risk and upcoming results are wrapped in a data property, unlike GetAll, which
            // returns the bare list.
            return Ok(new { data = profiles });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { message = "조회 실패", error = ex.Message });
        }
    }

    // 신고기한 임박 고객 조회
    [HttpGet("upcoming-filings")]
    public async Task<IActionResult> GetUpcomingFilings([FromQuery] int daysAhead = 30)
    {
        try
        {
            IEnumerable<TaxProfile> profiles = await _taxProfileService.GetUpcomingFilingDuesAsync(daysAhead);
            // daysAhead is 30 when the query string omits it, is passed to the service unchecked,
            // and is echoed back next to the results.
            return Ok(new { data = profiles, daysAhead });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { message = "조회 실패", error = ex.Message });
        }
    }

    // 세무프로필 수정
    [HttpPut("{id:int}")]
    public async Task<IActionResult> Update(int id, [FromBody] UpdateTaxProfileRequest request)
    {
        try
        {
            // Every field of UpdateTaxProfileRequest is optional and null by default, and the
            // values are forwarded to the service as received, nulls included.
            await _taxProfileService.UpdateAsync(
                id,
                request.BusinessType,
                request.AccountingMethod,
                request.NextFilingDueDate,
                request.TaxRiskLevel,
                request.SpecialNotes);

            return Ok(new { message = "세무 프로필이 수정되었습니다." });
        }
        catch (ValidationException ex)
        {
            // The ValidationException clause has to stay above the general Exception clause, since
            // C# rejects a catch for a derived type placed after a catch for its base.
            return BadRequest(new { message = ex.Message });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new { message = "수정 실패", error = ex.Message });
        }
    }

    // 세무프로필 삭제
    [HttpDelete("{id:int}")]
    public async Task<IActionResult> Delete(int id)
    {
        // Returns 204 once DeleteAsync finishes; exceptions are not caught in this action.
        await _taxProfileService.DeleteAsync(id);
        return NoContent();
    }

    // 요청 모델
    public record CreateTaxProfileRequest(
        int ClientId,
        string BusinessType,
        string? BusinessRegistration = null,
        string? AccountingMethod = null,
        DateTime? EstablishmentDate = null);

    // 세무프로필 업데이트 요청
    public record UpdateTaxProfileRequest(
        string? BusinessType = null,
        string? AccountingMethod = null,
        DateTime? NextFilingDueDate = null,
        string? TaxRiskLevel = null,
        string? SpecialNotes = null);
}

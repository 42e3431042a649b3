/*
 * Exposes company records over an HTTP JSON API for authenticated callers, with lookups by numeric
 * id or by code, a paged list, and create, update and delete. Each action hands its work to the
 * injected CompanyService and turns the outcome into a status code. A null lookup becomes 404, a
 * ValidationException becomes 400 with its message as the title, and any other exception becomes
 * 500 with the exception message in Detail.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Controllers;

[ApiController]
[Route("api/[controller]")]
[Authorize]
public class CompanyController : ControllerBase
{
    /// <summary>
    /// Set once by dependency injection and shared by every action, which keep no other state.
    /// </summary>
    private readonly CompanyService _companyService;

    public CompanyController(CompanyService companyService)
    {
        _companyService = companyService;
    }

    /// <summary>
    /// The int constraint stops a non-numeric segment from matching this action, so such requests
    /// never reach it.
    /// </summary>
    [HttpGet("{id:int}")]
    public async Task<IActionResult> GetById(int id)
    {
        try
        {
            var result = await _companyService.GetByIdAsync(id);
            return result is not null
                ? Ok(result)
                : NotFound(new ProblemDetails { Title = "회사를 찾을 수 없습니다.", Status = 404 });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new ProblemDetails { Title = "회사 조회 실패", Detail = ex.Message, Status = 500 });
        }
    }

    [HttpGet("code/{code}")]
    public async Task<IActionResult> GetByCode(string code)
    {
        try
        {
            var result = await _companyService.GetByCodeAsync(code);
            return result is not null
                ? Ok(result)
                : NotFound(new ProblemDetails { Title = "회사를 찾을 수 없습니다.", Status = 404 });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new ProblemDetails { Title = "회사 조회 실패", Detail = ex.Message, Status = 500 });
        }
    }

    /// <summary>
    /// Omitted query values fall back to page 1 and 20 per page, and this action passes them to the
    /// service without checking their range.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetPaged(
        [FromQuery] int page = 1,
        [FromQuery] int pageSize = 20)
    {
        try
        {
            var (items, total) = await _companyService.GetPagedAsync(page, pageSize);
            // Echoing total, page and pageSize lets a client work out the page count, e.g. total
            // 45 with pageSize 20 gives 3 pages.
            return Ok(new { data = items, total, page, pageSize });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new ProblemDetails { Title = "회사 목록 조회 실패", Detail = ex.Message, Status = 500 });
        }
    }

    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateCompanyRequest request)
    {
        try
        {
            // Arguments are positional, so their order must match the service method's parameter
            // order.
            var id = await _companyService.CreateAsync(
                request.CompanyCode, request.CompanyName, request.ContactPerson,
                request.Phone, request.Email, request.Memo);
            // Returns 201 with a Location header that routes to GetById using the new id.
            return CreatedAtAction(nameof(GetById), new { id }, new { message = "회사가 등록되었습니다.", id });
        }
        catch (ValidationException ex)
        {
            // The ValidationException catch has to come before the general Exception catch, or
            // validation failures would surface as 500.
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new ProblemDetails { Title = "회사 등록 실패", Detail = ex.Message, Status = 500 });
        }
    }

    [HttpPut("{id:int}")]
    public async Task<IActionResult> Update(int id, [FromBody] UpdateCompanyRequest request)
    {
        try
        {
            // Unlike create, update also sends IsActive, and the reply carries only a message, not
            // the updated record.
            await _companyService.UpdateAsync(
                id, request.CompanyCode, request.CompanyName, request.ContactPerson,
                request.Phone, request.Email, request.Memo, request.IsActive);
            return Ok(new { message = "회사가 수정되었습니다." });
        }
        catch (ValidationException ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new ProblemDetails { Title = "회사 수정 실패", Detail = ex.Message, Status = 500 });
        }
    }

    [HttpDelete("{id:int}")]
    public async Task<IActionResult> Delete(int id)
    {
        try
        {
            await _companyService.DeleteAsync(id);
            return Ok(new { message = "회사가 삭제되었습니다." });
        }
        catch (ValidationException ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
        catch (Exception ex)
        {
            return StatusCode(500, new ProblemDetails { Title = "회사 삭제 실패", Detail = ex.Message, Status = 500 });
        }
    }

    /// <summary>
    /// Bound from the JSON body, and the nullable fields may be left out.
    /// </summary>
    public record CreateCompanyRequest(
        string CompanyCode,
        string CompanyName,
        string? ContactPerson,
        string? Phone,
        string? Email,
        string? Memo
    );

    public record UpdateCompanyRequest(
        string CompanyCode,
        string CompanyName,
        string? ContactPerson,
        string? Phone,
        string? Email,
        string? Memo,
        bool IsActive
    );
}

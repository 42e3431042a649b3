/*
 * Exposes FAQ records over HTTP under api/Faq and passes every read and write to the injected
 * FaqService. Only the active listing is open to anonymous callers; every other action requires an
 * authenticated user. Create and update save through the service and then fetch the record again
 * by id, so the response carries what the service returns after saving. List responses are wrapped
 * in a content property, while single-record responses return the entity itself.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;

namespace PelteDor.Web.Controllers;

[ApiController]
[Route("api/[controller]")]
public class FaqController : ControllerBase
{
    private readonly FaqService _faqService;

    public FaqController(FaqService faqService)
    {
        _faqService = faqService;
    }

    /// <summary>
    /// 활성 FAQ 공개 조회 (로그인 불필요)
    /// </summary>
    [HttpGet("active")]
    public async Task<IActionResult> GetActive()
    {
        var faqs = await _faqService.GetActiveAsync();
        // The list is wrapped in an object with a content property rather than returned as a bare
        // array.
        return Ok(new { content = faqs });
    }

    /// <summary>
    /// 모든 FAQ 조회
    /// </summary>
    [HttpGet]
    [Authorize]
    public async Task<IActionResult> GetAll()
    {
        var faqs = await _faqService.GetAllAsync();
        return Ok(new { content = faqs });
    }

    /// <summary>
    /// FAQ 상세 조회
    /// </summary>
    [HttpGet("{id}")]
    [Authorize]
    public async Task<IActionResult> GetById(int id)
    {
        var faq = await _faqService.GetByIdAsync(id);
        if (faq == null)
            return NotFound(new ProblemDetails { Title = "FAQ를 찾을 수 없습니다.", Status = 404 });

        return Ok(faq);
    }

    /// <summary>
    /// FAQ 생성
    /// </summary>
    [HttpPost]
    [Authorize]
    public async Task<IActionResult> Create([FromBody] Faq faq)
    {
        // Any exception from the create call or the reread becomes a 400 with the exception
        // message as Title, so the client cannot tell a validation error from another failure.
        try
        {
            var faqId = await _faqService.CreateAsync(faq);
            var created = await _faqService.GetByIdAsync(faqId);
            return CreatedAtAction(nameof(GetById), new { id = faqId }, created);
        }
        catch (Exception ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    /// <summary>
    /// FAQ 수정
    /// </summary>
    [HttpPut("{id}")]
    [Authorize]
    public async Task<IActionResult> Update(int id, [FromBody] Faq faq)
    {
        // The route id overwrites any Id in the body, so the URL alone decides which record is
        // updated.
        faq.Id = id;
        try
        {
            await _faqService.UpdateAsync(faq);
            var updated = await _faqService.GetByIdAsync(id);
            // A missing record is detected only by this reread after the update call, unless the
            // service throws first, which is reported as a 400 instead.
            if (updated == null)
                return NotFound(new ProblemDetails { Title = "FAQ를 찾을 수 없습니다.", Status = 404 });

            return Ok(updated);
        }
        catch (Exception ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    /// <summary>
    /// FAQ 삭제
    /// </summary>
    [HttpDelete("{id}")]
    [Authorize]
    public async Task<IActionResult> Delete(int id)
    {
        // No existence check or exception handling here, so a 204 is returned whenever the service
        // call completes without throwing.
        await _faqService.DeleteAsync(id);
        return NoContent();
    }
}

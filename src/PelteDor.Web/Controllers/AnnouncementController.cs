/*
 * Serves authenticated CRUD for announcements under api/announcement. Create and update refuse a
 * blank title with a 400 before the service is called, and both re-read the record from the
 * service so the response shows what was stored.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.DTOs;
using PelteDor.Application.Services;

namespace PelteDor.Web.Controllers;

[ApiController]
[Route("api/[controller]")]
[Authorize]
public class AnnouncementController : ControllerBase
{
    private readonly AnnouncementService _announcementService;

    public AnnouncementController(AnnouncementService announcementService)
    {
        _announcementService = announcementService;
    }

    [HttpGet]
    public async Task<IActionResult> GetAll()
        => Ok(new { data = await _announcementService.GetAllAsync() });

    [HttpGet("{id:int}")]
    public async Task<IActionResult> GetById(int id)
    {
        var announcement = await _announcementService.GetByIdAsync(id);
        if (announcement == null)
            return NotFound(new ProblemDetails { Title = "공지를 찾을 수 없습니다.", Status = 404 });
        return Ok(announcement);
    }

    [HttpPost]
    public async Task<IActionResult> Create([FromBody] AnnouncementDto dto)
    {
        if (string.IsNullOrWhiteSpace(dto.Title))
            return BadRequest(new ProblemDetails { Title = "제목을 입력하세요.", Status = 400 });
        var id = await _announcementService.CreateAsync(dto);
        // Answers 201 with a Location header built from GetById and the new id, and the freshly
        // read announcement as the body.
        return CreatedAtAction(nameof(GetById), new { id }, await _announcementService.GetByIdAsync(id));
    }

    [HttpPut("{id:int}")]
    public async Task<IActionResult> Update(int id, [FromBody] AnnouncementDto dto)
    {
        if (string.IsNullOrWhiteSpace(dto.Title))
            return BadRequest(new ProblemDetails { Title = "제목을 입력하세요.", Status = 400 });
        // The route id overrides any Id sent in the body.
        dto.Id = id;
        await _announcementService.UpdateAsync(dto);
        var updated = await _announcementService.GetByIdAsync(id);
        // Existence is judged only after the update, by whether the re-read finds the
        // announcement.
        return updated == null ? NotFound() : Ok(updated);
    }

    [HttpDelete("{id:int}")]
    public async Task<IActionResult> Delete(int id)
    {
        await _announcementService.DeleteAsync(id);
        // Answers 204 without checking whether the announcement existed.
        return NoContent();
    }
}

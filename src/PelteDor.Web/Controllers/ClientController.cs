/*
 * Serves authenticated CRUD for clients under api/client. Service exceptions are turned into
 * ProblemDetails whose Title carries the exception message: ValidationException becomes 400 and,
 * on update, KeyNotFoundException becomes 404. Create and update re-read the client after writing,
 * so the response body shows the stored record.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PelteDor.Application.DTOs;
using PelteDor.Application.Services;

namespace PelteDor.Web.Controllers;

[ApiController]
[Route("api/[controller]")]
[Authorize]
public class ClientController : ControllerBase
{
    private readonly ClientService _clientService;

    public ClientController(ClientService clientService)
    {
        _clientService = clientService;
    }

    [HttpGet]
    public async Task<IActionResult> GetPaged([FromQuery] int page = 1, [FromQuery] int pageSize = 20, [FromQuery] string? status = null, [FromQuery] string? search = null)
    {
        var (items, total) = await _clientService.GetPagedAsync(page, pageSize, status, search);
        // The envelope echoes the requested page and pageSize beside the page of data and the
        // total; for example, a request for page 3 of size 20 answers with page 3 even when that
        // page holds no rows.
        return Ok(new { data = items, total, page, pageSize });
    }

    [HttpGet("{id:int}")]
    public async Task<IActionResult> GetById(int id)
    {
        var client = await _clientService.GetByIdAsync(id);
        if (client == null)
            return NotFound(new ProblemDetails { Title = "고객을 찾을 수 없습니다.", Status = 404 });
        return Ok(client);
    }

    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateClientDto dto)
    {
        try
        {
            var id = await _clientService.CreateAsync(dto);
            return CreatedAtAction(nameof(GetById), new { id }, await _clientService.GetByIdAsync(id));
        }
        catch (ValidationException ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
    }

    [HttpPut("{id:int}")]
    public async Task<IActionResult> Update(int id, [FromBody] CreateClientDto dto)
    {
        try
        {
            await _clientService.UpdateAsync(id, dto);
            return Ok(await _clientService.GetByIdAsync(id));
        }
        catch (ValidationException ex)
        {
            return BadRequest(new ProblemDetails { Title = ex.Message, Status = 400 });
        }
        catch (KeyNotFoundException ex)
        {
            // Only update maps KeyNotFoundException; other exceptions, including any from create
            // or delete, propagate out of the action.
            return NotFound(new ProblemDetails { Title = ex.Message, Status = 404 });
        }
    }

    [HttpDelete("{id:int}")]
    public async Task<IActionResult> Delete(int id)
    {
        await _clientService.DeleteAsync(id);
        // Answers 204 without checking whether the client existed.
        return NoContent();
    }
}

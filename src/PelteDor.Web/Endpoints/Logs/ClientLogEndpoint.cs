using FastEndpoints;

namespace PelteDor.Web.Endpoints.Logs;

/// <summary>
/// A browser error as admin-session.js's initErrorLogging reports it, with the context the page
/// last set through setContext.
/// </summary>
public class ClientLogRequest
{
    public string? Message { get; set; }
    public string? Source { get; set; }
    public string? Stack { get; set; }
    public string? Url { get; set; }
    public string? UserAgent { get; set; }
    public Dictionary<string, string?>? Context { get; set; }
}

/// <summary>
/// POST api/client-logs: writes the browser's report to the server log as a warning. Open to
/// signed-out pages, so the "client-logs" rate limit (10 a minute per address) guards it.
/// </summary>
public class ClientLogEndpoint : Endpoint<ClientLogRequest>
{
    private readonly ILogger<ClientLogEndpoint> _logger;

    public ClientLogEndpoint(ILogger<ClientLogEndpoint> logger)
    {
        _logger = logger;
    }

    public override void Configure()
    {
        Post("api/client-logs");
        AllowAnonymous();
        Options(x => x.RequireRateLimiting("client-logs"));
    }

    public override async Task HandleAsync(ClientLogRequest req, CancellationToken ct)
    {
        _logger.LogWarning("Browser error: {Message} at {Source} on {Url} ({UserAgent}) context {@Context}\n{Stack}",
            req.Message, req.Source, req.Url, req.UserAgent, req.Context, req.Stack);
        await Send.NoContentAsync(ct);
    }
}

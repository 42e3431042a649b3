using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Headers;
using System.Security.Claims;
using Bunit;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using MudBlazor.Services;

namespace PelteDor.Tests;

/// <summary>
/// The real server (its own Program) on a fresh database of its own.
/// </summary>
public class WebFixture : WebApplicationFactory<Program>, IAsyncLifetime
{
    public const string JwtSecret = "test-signing-key-0123456789abcdef0123456789";
    public DatabaseFixture Database { get; } = new();

    /// <summary>
    /// Settings each test class may add before the server starts.
    /// </summary>
    protected virtual IDictionary<string, string?> Settings => new Dictionary<string, string?>();

    public async Task InitializeAsync() => await Database.InitializeAsync();

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseEnvironment("Testing");
        builder.UseSetting("ConnectionStrings:Default", Database.ConnectionString);
        builder.UseSetting("Jwt:SecretKey", JwtSecret);
        builder.UseSetting("ApiClient:BaseUrl", "http://localhost/peltedor/api/");
        foreach (var (key, value) in Settings)
            builder.UseSetting(key, value);
    }

    /// <summary>
    /// A client under the /peltedor path base; with admin, it carries an operator's bearer token.
    /// </summary>
    public HttpClient Client(bool admin = false, string path = "/peltedor/")
    {
        var client = CreateDefaultClient(new Uri(Server.BaseAddress, path));
        if (admin)
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AdminToken());
        return client;
    }

    public static string AdminToken(string username = "admin")
    {
        var token = new JwtSecurityToken(
            issuer: "peltedor-admin",
            audience: "peltedor-admin-client",
            claims: [new Claim(ClaimTypes.Name, username)],
            expires: DateTime.UtcNow.AddMinutes(30),
            signingCredentials: new SigningCredentials(
                new SymmetricSecurityKey(System.Text.Encoding.ASCII.GetBytes(JwtSecret)), SecurityAlgorithms.HmacSha256));
        return new JwtSecurityTokenHandler().WriteToken(token);
    }

    /// <summary>
    /// A component context signed in as the operator, with MudBlazor and the services a screen
    /// injects.
    /// </summary>
    public static BunitContext Screen(Action<IServiceCollection> services)
    {
        // The screens call the test server, which is slower than bunit's one-second wait when the
        // test classes run side by side.
        BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        var ctx = new BunitContext();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        ctx.Services.AddMudServices();
        ctx.AddAuthorization().SetAuthorized("admin");
        services(ctx.Services);
        return ctx;
    }

    public T Get<T>() where T : notnull => Services.CreateScope().ServiceProvider.GetRequiredService<T>();

    async Task IAsyncLifetime.DisposeAsync()
    {
        await base.DisposeAsync();
        await Database.DisposeAsync();
    }
}

using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Bunit;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using PelteDor.Domain.Entities;
using PelteDor.Domain.Interfaces;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Shared;
using PelteDor.Web.Services;

namespace PelteDor.Tests;

/// <summary>The server with a startup operator account from settings.</summary>
public class AdminSignInWeb : WebFixture
{
    public const string Username = "operator";
    public const string Password = "operator-pass-1";

    protected override IDictionary<string, string?> Settings => new Dictionary<string, string?>
    {
        ["AdminAccount:Username"] = Username,
        ["AdminAccount:Password"] = Password,
    };
}

public class AdminSignInTests : IClassFixture<AdminSignInWeb>
{
    private readonly AdminSignInWeb web;

    public AdminSignInTests(AdminSignInWeb web) => this.web = web;

    private Task<HttpResponseMessage> Login(string username, string password)
        => web.Client().PostAsJsonAsync("api/auth/login", new { username, password });

    private async Task<HttpStatusCode> CallApi(string accessToken)
    {
        var client = web.Client();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        return (await client.GetAsync("api/inquiry")).StatusCode;
    }

    [Fact]
    public async Task StartupAccount_SignsIn_AndItsTokenOpensTheApi()
    {
        var response = await Login(AdminSignInWeb.Username, AdminSignInWeb.Password);

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var tokens = (await response.Content.ReadFromJsonAsync<AdminTokenResponse>())!;
        Assert.False(string.IsNullOrEmpty(tokens.RefreshToken));
        Assert.Equal(3600, tokens.ExpiresIn);
        Assert.Equal(HttpStatusCode.OK, await CallApi(tokens.AccessToken));
        var user = (await web.Get<IAdminUserRepository>().GetByUsernameAsync(AdminSignInWeb.Username))!;
        Assert.NotEqual(AdminSignInWeb.Password, user.PasswordHash);
        Assert.NotNull(user.LastLoginAt);
    }

    [Theory]
    [InlineData(AdminSignInWeb.Username, "wrong-password", HttpStatusCode.Unauthorized)]
    [InlineData("nobody", AdminSignInWeb.Password, HttpStatusCode.Unauthorized)]
    [InlineData(AdminSignInWeb.Username, "", HttpStatusCode.BadRequest)]
    public async Task Login_RefusesWrongPasswordUnknownUserAndBlankField(string username, string password, HttpStatusCode expected)
    {
        Assert.Equal(expected, (await Login(username, password)).StatusCode);
    }

    [Fact]
    public async Task Refresh_GivesAWorkingPair_AndRefusesAnUnknownToken()
    {
        var login = (await (await Login(AdminSignInWeb.Username, AdminSignInWeb.Password)).Content.ReadFromJsonAsync<AdminTokenResponse>())!;

        var refreshed = await web.Client().PostAsJsonAsync("api/auth/refresh", new { refreshToken = login.RefreshToken });
        var bad = await web.Client().PostAsJsonAsync("api/auth/refresh", new { refreshToken = "not-a-token" });

        Assert.Equal(HttpStatusCode.OK, refreshed.StatusCode);
        var tokens = (await refreshed.Content.ReadFromJsonAsync<AdminTokenResponse>())!;
        Assert.Equal(HttpStatusCode.OK, await CallApi(tokens.AccessToken));
        Assert.Equal(HttpStatusCode.Unauthorized, bad.StatusCode);
    }

    [Fact]
    public async Task StartupAccount_LeavesAnExistingAccountAlone()
    {
        var users = web.Get<IAdminUserRepository>();
        await users.CreateAsync(new AdminUser { Username = "kept", PasswordHash = new PasswordHasher<AdminUser>().HashPassword(null!, "own-password") });
        var settings = new Dictionary<string, string?> { ["AdminAccount:Username"] = "kept", ["AdminAccount:Password"] = "other", ["Jwt:SecretKey"] = WebFixture.JwtSecret };
        var auth = new AuthService(users, new Microsoft.Extensions.Configuration.ConfigurationBuilder().AddInMemoryCollection(settings).Build(),
            web.Get<Microsoft.Extensions.Caching.Memory.IMemoryCache>());

        await auth.EnsureAdminAccountAsync();

        Assert.NotNull(await auth.LoginAsync("kept", "own-password"));
        Assert.Null(await auth.LoginAsync("kept", "other"));
    }

    [Fact]
    public async Task ClientLogs_AcceptsTenReportsAMinute_AndAnswersTheEleventh429()
    {
        var client = web.Client();
        var statuses = new List<HttpStatusCode>();
        for (var i = 0; i < 11; i++)
            statuses.Add((await client.PostAsJsonAsync("api/client-logs", new { message = "TypeError: x is undefined", url = "admin/dashboard" })).StatusCode);

        Assert.All(statuses.Take(10), s => Assert.Equal(HttpStatusCode.NoContent, s));
        Assert.Equal(HttpStatusCode.TooManyRequests, statuses[10]);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task LoginForm_OpensOnlyOnceTheScriptHasBoundIt(bool scriptLoaded)
    {
        await using var ctx = WebFixture.Screen(services => services.AddScoped<ILocalStorageService, LocalStorageService>());
        if (!scriptLoaded)
            ctx.JSInterop.SetupVoid("peltedorAdminSession.bindLoginForm").SetException(new JSException("peltedorAdminSession is not defined"));

        var form = ctx.Render<AdminLoginForm>();

        // A form the script has not bound would submit itself with GET, the password in the URL.
        form.WaitForAssertion(() => Assert.Single(ctx.JSInterop.Invocations["peltedorAdminSession.bindLoginForm"]));
        form.WaitForAssertion(() => Assert.Equal(!scriptLoaded, form.Find("#admin-login-submit").HasAttribute("disabled")));
    }

    [Fact]
    public async Task AdminPages_HaveAHeadOutletForTheirTitles()
    {
        var html = await web.Client().GetStringAsync("admin/login");
        var head = html[..html.IndexOf("</head>", StringComparison.Ordinal)];

        Assert.Contains("Microsoft.AspNetCore.Components.Web.HeadOutlet", head);
        Assert.DoesNotContain("<component", head);
    }
}

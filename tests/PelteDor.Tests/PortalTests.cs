/*
 * Tests the client portal's register, log-in, home, log-out and social sign-in flows over HTTP
 * against the web server, using the Browser and PostFormAsync helpers imported from
 * PublicSiteTests. PortalFixture extends WebFixture by starting StubApp in process and pointing
 * the Google, Naver and Kakao endpoints at it through the overridden Settings. Tests create
 * clients through the server's own services so that portal accounts can be matched to them. They
 * read Location headers to follow where each step sends the browser.
 */
using System.Net;
using Microsoft.AspNetCore.Builder;
using PelteDor.Application.DTOs;
using PelteDor.Application.Services;
using PelteDor.Domain.Entities;
using static PelteDor.Tests.PublicSiteTests;

namespace PelteDor.Tests;

/// <summary>
/// The server with Google, Naver and Kakao pointed at the in-process stand-in from stubs/.
/// </summary>
public class PortalFixture : WebFixture
{
    public const string SocialEmail = "social@example.com";
    private readonly WebApplication stub;
    private readonly string stubUrl;

    public PortalFixture()
    {
        // Port 0 lets the operating system choose a free port, and the TestUser arguments set the
        // user id and email the stub is configured with.
        stub = PelteDor.Stubs.StubApp.Create(["--urls", "http://127.0.0.1:0", "--TestUser:Id=social-1", "--TestUser:Email=" + SocialEmail]);
        // The constructor cannot await, so it blocks until the stub has started; its bound URL is
        // known only after that.
        stub.StartAsync().GetAwaiter().GetResult();
        // Single expects the stub to be bound to exactly one URL.
        stubUrl = stub.Urls.Single();
    }

    /// <summary>
    /// Each provider pair yields five keys; for Kakao, for example, ClientId is test-Kakao and the
    /// user-info endpoint becomes {stubUrl}/kakao/me.
    /// </summary>
    protected override IDictionary<string, string?> Settings => new[] { ("Google", "userinfo"), ("Naver", "me"), ("Kakao", "me") }
        .SelectMany(p => new Dictionary<string, string?>
        {
            [$"Authentication:{p.Item1}:ClientId"] = "test-" + p.Item1,
            [$"Authentication:{p.Item1}:ClientSecret"] = "test-secret",
            [$"Authentication:{p.Item1}:AuthorizationEndpoint"] = $"{stubUrl}/{p.Item1.ToLowerInvariant()}/authorize",
            [$"Authentication:{p.Item1}:TokenEndpoint"] = $"{stubUrl}/{p.Item1.ToLowerInvariant()}/token",
            [$"Authentication:{p.Item1}:UserInformationEndpoint"] = $"{stubUrl}/{p.Item1.ToLowerInvariant()}/{p.Item2}",
        })
        .ToDictionary();

    public override async ValueTask DisposeAsync()
    {
        // The web server is disposed before the stub it points at.
        await base.DisposeAsync();
        await stub.DisposeAsync();
    }
}

/// <summary>
/// The client portal (issue 9): register, log in, portal home, log out, social log-in.
/// </summary>
public class PortalTests : IClassFixture<PortalFixture>
{
    private readonly PortalFixture web;

    public PortalTests(PortalFixture web) => this.web = web;

    /// <summary>
    /// The company name is built from the email, so a page can be checked for text that belongs to
    /// this client alone.
    /// </summary>
    private Task<int> ClientAsync(string email, string phone) =>
        web.Get<ClientService>().CreateAsync(new CreateClientDto { Name = "고객 " + email, CompanyName = "회사 " + email, Email = email, Phone = phone });

    private static Task<HttpResponseMessage> RegisterAsync(HttpClient browser, string email, string? phone = null) =>
        PostFormAsync(browser, "portal/register", "portal/register",
            ("Name", "가입자"), ("Phone", phone ?? ""), ("Email", email), ("Password", "secret-1"));

    [Fact]
    public async Task Register_CreatesAHashedLocalAccountLinkedToTheClient_AndRefusesTheSameEmailAgain()
    {
        // The client's email differs from the one registered below but its phone number matches,
        // so the link asserted later comes from the phone number.
        var clientId = await ClientAsync("other@example.com", "010-4444-1111");

        var first = await RegisterAsync(Browser(web), "register@example.com", "010-4444-1111");
        // A new browser registers the same email again and must get the duplicate-email error.
        var again = await RegisterAsync(Browser(web), "register@example.com");
        var user = await web.Get<PortalUserService>().GetByEmailAsync("register@example.com");

        Assert.Equal("/peltedor/portal", first.Headers.Location?.OriginalString);
        Assert.Equal(clientId, user?.ClientId);
        Assert.Equal("local", user?.Provider);
        // The stored hash must not contain the plain password.
        Assert.DoesNotContain("secret-1", user?.PasswordHash);
        Assert.Contains("이미 가입된 이메일입니다.", await again.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Login_WithTheRightPasswordSignsIn_AndAWrongOneOrAnUnknownEmailShowsTheError()
    {
        await RegisterAsync(Browser(web), "login@example.com");
        var browser = Browser(web);

        // A wrong password and an unknown email both produce the same message.
        var wrong = await PostFormAsync(browser, "portal/login", "portal/login", ("Email", "login@example.com"), ("Password", "nope"));
        var unknown = await PostFormAsync(browser, "portal/login", "portal/login", ("Email", "nobody@example.com"), ("Password", "secret-1"));
        var right = await PostFormAsync(browser, "portal/login", "portal/login", ("Email", "login@example.com"), ("Password", "secret-1"));
        // The same browser holds the cookie from the successful log-in, so the portal home answers
        // with 200.
        var home = await browser.GetAsync("portal");

        Assert.Contains("이메일 또는 비밀번호가 올바르지 않습니다.", await wrong.Content.ReadAsStringAsync());
        Assert.Contains("이메일 또는 비밀번호가 올바르지 않습니다.", await unknown.Content.ReadAsStringAsync());
        Assert.Equal("/peltedor/portal", right.Headers.Location?.OriginalString);
        Assert.Equal(HttpStatusCode.OK, home.StatusCode);
    }

    [Fact]
    public async Task PortalHome_ShowsTheClientsCompanyFilingsAndConsultations_AndSendsTheSignedOutToLogin()
    {
        var clientId = await ClientAsync("home@example.com", "010-9999-0000");
        await web.Get<TaxFilingService>().CreateAsync(new TaxFiling { ClientId = clientId, FilingType = "부가가치세", DueDate = DateTime.Today.AddDays(20) });
        await web.Get<ConsultingActivityService>().CreateAsync(clientId, "phone", DateTime.Today, "포털에 보일 상담");
        var browser = Browser(web);

        // Before registering, the portal home redirects to the log-in page.
        var signedOut = await browser.GetAsync("portal");
        // Registering also signs in this browser, as the home read that follows shows.
        await RegisterAsync(browser, "home@example.com");
        var home = await browser.GetStringAsync("portal");

        Assert.Equal("/peltedor/portal/login", signedOut.Headers.Location?.AbsolutePath);
        Assert.Contains("회사 home@example.com", home);
        Assert.Contains("010-9999-0000", home);
        Assert.Contains("부가가치세", home);
        Assert.Contains("포털에 보일 상담", home);
    }

    [Fact]
    public async Task Logout_FromThePortalHome_EndsTheSignIn()
    {
        var browser = Browser(web);
        await RegisterAsync(browser, "logout@example.com");

        var logout = await PostFormAsync(browser, "portal", "portal/logout");
        var home = await browser.GetAsync("portal");

        Assert.Equal("/peltedor/portal/login", logout.Headers.Location?.OriginalString);
        Assert.Equal("/peltedor/portal/login", home.Headers.Location?.AbsolutePath);
    }

    [Fact]
    public async Task SocialLogin_ThroughEachProvider_SignsInOnePortalUserLinkedToTheClient()
    {
        var clientId = await ClientAsync(PortalFixture.SocialEmail, "010-3333-2222");
        // This separate client does not follow redirects; it plays the trip to the provider's
        // authorize page and back.
        using var provider = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        foreach (var name in new[] { "Google", "Naver", "Kakao" })
        {
            var browser = Browser(web);
            // Each step's Location header feeds the next: the challenge goes to the provider, the
            // provider returns to the callback, and the callback finishes the sign-in.
            var challenge = await PostFormAsync(browser, "portal/login", $"portal/login?handler={name}");
            var atProvider = await provider.GetAsync(challenge.Headers.Location);
            var callback = await browser.GetAsync(atProvider.Headers.Location);
            var signedIn = await browser.GetAsync(callback.Headers.Location);
            var home = await browser.GetStringAsync("portal");

            Assert.Equal("/peltedor/portal", signedIn.Headers.Location?.OriginalString);
            Assert.Contains("회사 " + PortalFixture.SocialEmail, home);
        }
        var user = await web.Get<PortalUserService>().GetByEmailAsync(PortalFixture.SocialEmail);
        // Read after all three passes, Provider holds the value from the last one.
        Assert.Equal(("kakao", clientId), (user?.Provider, user?.ClientId));
    }

    [Fact]
    public async Task ExternalCallback_WithoutAProviderSignIn_ReturnsToLoginWithAMessage()
    {
        var browser = Browser(web);

        // Without a prior provider sign-in, the callback sends the browser back to the log-in
        // page.
        var callback = await browser.GetAsync("portal/external-callback");
        var login = await browser.GetStringAsync(callback.Headers.Location);

        Assert.Equal("/peltedor/portal/login", callback.Headers.Location?.OriginalString);
        Assert.Contains("소셜 로그인 정보를 확인할 수 없습니다.", login);
    }
}

/// <summary>
/// The portal of a server with no sign-in provider configured.
/// </summary>
public class PortalWithoutProvidersTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public PortalWithoutProvidersTests(WebFixture web) => this.web = web;

    [Fact]
    public async Task SocialButton_OfAProviderWithoutSettings_ShowsTheErrorInsteadOfAChallenge()
    {
        // WebFixture sets no Naver settings, so the handler answers with the page and its error
        // rather than a redirect.
        var response = await PostFormAsync(Browser(web), "portal/login", "portal/login?handler=Naver");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Contains("이 로그인 방식은 현재 사용할 수 없습니다.", await response.Content.ReadAsStringAsync());
    }
}

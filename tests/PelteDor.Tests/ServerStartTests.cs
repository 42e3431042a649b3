/*
 * Smoke-tests that the hosted server starts: the health endpoint and the home page both answer
 * 200, and the home page contains an html tag, matched regardless of case.
 */
using System.Net;

namespace PelteDor.Tests;

public class ServerStartTests : IClassFixture<WebFixture>
{
    private readonly WebFixture web;

    public ServerStartTests(WebFixture web) => this.web = web;

    [Fact]
    public async Task Server_AnswersHealthAndTheHomePage()
    {
        var client = web.Client();

        var health = await client.GetAsync("healthz");
        var home = await client.GetAsync("");

        Assert.Equal(HttpStatusCode.OK, health.StatusCode);
        Assert.Equal(HttpStatusCode.OK, home.StatusCode);
        Assert.Contains("<html", await home.Content.ReadAsStringAsync(), StringComparison.OrdinalIgnoreCase);
    }
}

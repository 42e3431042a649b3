/*
 * Tests Telegram notifications by starting the server with its Telegram API base URL pointed at
 * PelteDor.Stubs.StubApp. That app runs in-process on a free loopback port, and the tests read
 * back the texts it received for each chat. TelegramWeb and its subclasses differ only in the
 * Telegram settings they pass to the server: both chats, a one-second report interval with only a
 * business chat, or no bot token. The tests cover inquiry notices, error forwarding with repeats
 * held back, the alert from a failed start of a separate server process, the alert gate's window,
 * reports built from rows inserted into the database, and silence without a token. Tests tag their
 * texts with fresh GUID fragments and search for those tags, so other tests' messages to the same
 * chat do not interfere.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Npgsql;
using PelteDor.Web.Logging;

namespace PelteDor.Tests;

/// <summary>
/// The server with Telegram pointed at the stand-in in stubs/, started in-process for the class.
/// </summary>
public class TelegramWeb : WebFixture
{
    /// <summary>
    /// The server is configured with these chat ids, and the stub app is queried with the same
    /// ones.
    /// </summary>
    public const string BusinessChat = "-1001";
    public const string SystemChat = "-1002";
    private readonly WebApplication stub;
    private readonly HttpClient stubClient;

    public TelegramWeb()
    {
        // Port 0 lets the operating system pick a free port; once the app is started, stub.Urls
        // reports the address it actually bound.
        stub = PelteDor.Stubs.StubApp.Create(["--urls", "http://127.0.0.1:0"]);
        // A constructor cannot await, so it blocks here. The stub app must be running before
        // Settings reads its URL.
        stub.StartAsync().GetAwaiter().GetResult();
        stubClient = new HttpClient { BaseAddress = new Uri(stub.Urls.Single()) };
    }

    /// <summary>
    /// Subclasses replace only this dictionary; Settings always adds the stub app's URL on top of
    /// it.
    /// </summary>
    protected virtual IDictionary<string, string?> Telegram => new Dictionary<string, string?>
    {
        ["Telegram:BotToken"] = "123456:test-token",
        ["Telegram:ChatId"] = BusinessChat,
        ["Telegram:SystemChatId"] = SystemChat,
    };

    /// <summary>
    /// Copying into a new dictionary leaves the subclass's settings untouched while the base URL is
    /// added.
    /// </summary>
    protected override IDictionary<string, string?> Settings =>
        new Dictionary<string, string?>(Telegram) { ["Telegram:ApiBaseUrl"] = stub.Urls.Single() };

    /// <summary>The texts the stand-in received for a chat, waiting up to 10 s for one that matches.</summary>
    public async Task<List<string>> Texts(string chatId, Func<string, bool> wanted)
    {
        // This polls at most 51 times, 200 ms apart, which is about 10 s. It returns all texts for
        // the chat whether or not one matched, leaving the verdict to the caller.
        for (var i = 0; ; i++)
        {
            var messages = await stubClient.GetFromJsonAsync<JsonElement[]>($"telegram/messages?chat_id={chatId}");
            var texts = messages!.Select(m => m.GetProperty("text").GetString()!).ToList();
            // With a predicate that never matches, the loop runs the full 10 s, which is how
            // callers wait to observe that nothing arrives.
            if (texts.Any(wanted) || i == 50)
                return texts;
            await Task.Delay(200);
        }
    }

    protected override void Dispose(bool disposing)
    {
        // The server is disposed before the stub app it sends to.
        base.Dispose(disposing);
        if (disposing)
            stub.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }
}

/// <summary>Reports every second instead of at 09:00 Korea time; no system chat of its own.</summary>
public class TelegramReportWeb : TelegramWeb
{
    /// <summary>
    /// Reports run every second, and without SystemChatId the server has only the business chat to
    /// use.
    /// </summary>
    protected override IDictionary<string, string?> Telegram => new Dictionary<string, string?>
    {
        ["Telegram:BotToken"] = "123456:test-token",
        ["Telegram:ChatId"] = BusinessChat,
        ["Telegram:ReportEvery"] = "00:00:01",
    };
}

/// <summary>A chat and the stand-in's address but no bot token.</summary>
public class TelegramNoTokenWeb : TelegramWeb
{
    /// <summary>
    /// Everything except the bot token is configured, so only the missing token can explain
    /// silence.
    /// </summary>
    protected override IDictionary<string, string?> Telegram => new Dictionary<string, string?>
    {
        ["Telegram:ChatId"] = BusinessChat,
        ["Telegram:SystemChatId"] = SystemChat,
    };
}

public class TelegramTests : IClassFixture<TelegramWeb>
{
    private readonly TelegramWeb web;

    public TelegramTests(TelegramWeb web) => this.web = web;

    [Fact]
    public async Task Inquiry_NotifiesTheBusinessChat_OnSubmitAndOnStatusChange()
    {
        // A random suffix makes this inquiry's texts distinguishable from every other message in
        // the business chat.
        var name = "문의-" + Guid.NewGuid().ToString("N")[..6];
        // The anonymous submission asks to suppress the notification; the test expects the notice
        // to be sent anyway.
        var submit = await web.Client().PostAsJsonAsync("api/inquiry",
            new { name, phone = "010-2222-3333", serviceType = "세무기장", message = "기장 <견적> 문의", suppressNotification = true });
        Assert.Equal(HttpStatusCode.OK, submit.StatusCode);

        // An anonymous caller's SuppressNotification does not silence the notice.
        var created = (await web.Texts(TelegramWeb.BusinessChat, t => t.Contains(name))).Single(t => t.Contains(name));
        Assert.Contains("010-2222-3333", created);
        Assert.Contains("세무기장", created);
        // The angle brackets in the message arrive HTML-escaped in the notice.
        Assert.Contains("기장 &lt;견적&gt; 문의", created);

        // The id is the text between the first '#' and the next '<'; for example, "#42<" gives 42.
        var id = int.Parse(created.Split('#')[1].Split('<')[0]);
        var status = await web.Client(admin: true).PutAsJsonAsync($"api/inquiry/{id}/status", new { status = "consulting" });
        Assert.Equal(HttpStatusCode.OK, status.StatusCode);
        var changed = await web.Texts(TelegramWeb.BusinessChat, t => t.Contains(name) && t.Contains("상태"));
        // The status change is reported as old and new status, each in code tags, joined by an
        // arrow.
        Assert.Contains(changed, t => t.Contains(name) && t.Contains("<code>new</code> → <code>consulting</code>"));
    }

    [Fact]
    public async Task ErrorEvents_ReachTheSystemChatOnce_InformationDoesNot()
    {
        // This is the server's own Serilog logger, resolved from its container, so events pass
        // through its configured sinks.
        var logger = web.Get<Serilog.ILogger>();
        var tag = Guid.NewGuid().ToString("N")[..8];

        // One information event and two identical error events are logged; only one alert is
        // expected from all three.
        logger.Information("info {Tag}", tag);
        logger.Error(new InvalidOperationException("boom"), "error {Tag}", tag);
        logger.Error(new InvalidOperationException("boom"), "error {Tag}", tag);

        var texts = await web.Texts(TelegramWeb.SystemChat, t => t.Contains("error") && t.Contains(tag));
        // The extra half-second gives a duplicate alert, if one were sent, time to arrive before
        // the count below.
        await Task.Delay(500);
        texts = await web.Texts(TelegramWeb.SystemChat, t => t.Contains(tag));
        // Exactly one alert with this tag arrives, and it carries the exception type and message.
        Assert.Single(texts, t => t.Contains(tag) && t.Contains("InvalidOperationException: boom"));
        Assert.DoesNotContain(texts, t => t.Contains("info"));
    }

    [Fact]
    public async Task AFailedStart_AlertsTheSystemChatOnce_AndEndsWithTheOriginalError()
    {
        // The server's own build, started outside development on a port that is already taken.
        using var taken = new TcpListener(IPAddress.Loopback, 0);
        // The listener holds a loopback port, so the child server fails when it tries to bind the
        // same port.
        taken.Start();
        // The server is run from its built assembly in the test output directory, as a separate
        // process.
        var start = new ProcessStartInfo("dotnet", $"PelteDor.Web.dll --urls http://127.0.0.1:{((IPEndPoint)taken.LocalEndpoint).Port}")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        var settings = web.Get<IConfiguration>();
        // Staging keeps the child server out of the Development environment.
        start.Environment["ASPNETCORE_ENVIRONMENT"] = "Staging";
        foreach (var key in new[] { "ConnectionStrings:Default", "Telegram:ApiBaseUrl", "Telegram:BotToken", "Telegram:ChatId", "Telegram:SystemChatId" })
            start.Environment[key.Replace(":", "__")] = settings[key];

        using var server = Process.Start(start)!;
        // Standard output is drained in the background so the child cannot block on a full pipe
        // while standard error is read to its end.
        _ = server.StandardOutput.ReadToEndAsync();
        var error = await server.StandardError.ReadToEndAsync();
        await server.WaitForExitAsync();

        // A failed bind must end the process with a nonzero exit code.
        Assert.NotEqual(0, server.ExitCode);
        Assert.Contains("address already in use", error);
        var alert = Assert.Single(await web.Texts(TelegramWeb.SystemChat, t => t.Contains("서버 오류")), t => t.Contains("서버 오류"));
        // The alert names the environment and begins its error line with the bind failure.
        Assert.Contains("환경: Staging\n오류: Failed to bind", alert);
    }

    [Fact]
    public void AlertGate_HoldsBackTheSameAlertInsideTheWindow()
    {
        // ShouldSend is static, so a fresh key keeps this test's calls apart from any earlier
        // ones.
        var key = "telegram:test:" + Guid.NewGuid();

        Assert.True(TelegramAlertGate.ShouldSend(key, "down", TimeSpan.FromMinutes(30), 1));
        // The same key and text inside the 30-minute window are held back, while a different text
        // under the same key is sent.
        Assert.False(TelegramAlertGate.ShouldSend(key, "down", TimeSpan.FromMinutes(30), 1));
        Assert.True(TelegramAlertGate.ShouldSend(key, "other", TimeSpan.FromMinutes(30), 1));
        Assert.True(TelegramAlertGate.ShouldSend(key, "short", TimeSpan.FromMilliseconds(50), 1));
        Thread.Sleep(100);
        // After the 100 ms sleep the 50 ms window has passed, so the same text is sent again.
        Assert.True(TelegramAlertGate.ShouldSend(key, "short", TimeSpan.FromMilliseconds(50), 1));
    }
}

public class TelegramNoTokenTests : IClassFixture<TelegramNoTokenWeb>
{
    private readonly TelegramNoTokenWeb web;

    public TelegramNoTokenTests(TelegramNoTokenWeb web) => this.web = web;

    [Fact]
    public async Task WithoutABotToken_NothingIsSent()
    {
        // An error is logged and an inquiry is submitted without a token; each would normally
        // produce a message.
        web.Get<Serilog.ILogger>().Error("error without token");
        var submit = await web.Client().PostAsJsonAsync("api/inquiry",
            new { name = "무토큰", phone = "010-2222-3333", serviceType = "기타", message = "문의" });
        Assert.Equal(HttpStatusCode.OK, submit.StatusCode);

        await Task.Delay(1000);
        // The never-matching predicate makes Texts poll the full 10 s, so both chats stay empty
        // for that whole period.
        Assert.Empty(await web.Texts(TelegramWeb.SystemChat, _ => false));
        Assert.Empty(await web.Texts(TelegramWeb.BusinessChat, _ => false));
    }
}

public class TelegramReportTests : IClassFixture<TelegramReportWeb>
{
    private readonly TelegramReportWeb web;

    public TelegramReportTests(TelegramReportWeb web) => this.web = web;

    [Fact]
    public async Task Reports_CarryTheDatabaseFigures()
    {
        // Yesterday (Korea date) for the daily report; the last whole Monday-to-Sunday week for the weekly.
        var today = DateOnly.FromDateTime(DateTime.UtcNow.AddHours(9));
        var yesterday = today.AddDays(-1);
        // This finds the Monday of the last whole Monday-to-Sunday week. The term ((int)DayOfWeek
        // + 6) % 7 counts the days since Monday, with Sunday giving 6, and 7 more days are
        // subtracted. On a Wednesday (3) that is (3 + 6) % 7 = 2, so today minus 9, which is the
        // previous week's Monday.
        var weekStart = today.AddDays(-7 - ((int)today.DayOfWeek + 6) % 7);
        await using (var conn = new NpgsqlConnection(web.Database.ConnectionString))
        {
            await conn.OpenAsync();
            foreach (var day in new[] { yesterday, weekStart })
            {
                await using var insert = new NpgsqlCommand(
                    "INSERT INTO inquiries (name, phone, service_type, message, status, created_at) VALUES ('보고', '010-1111-2222', '기타', '문의', 'new', @at)", conn);
                // Noon UTC is 21:00 at UTC+9, so each row stays on the intended date.
                insert.Parameters.AddWithValue("at", day.ToDateTime(new TimeOnly(12, 0), DateTimeKind.Utc));
                await insert.ExecuteNonQueryAsync();
            }
        }
        // When today is Monday, yesterday falls inside the week too, and both rows count toward
        // the weekly figure.
        var weeklyNew = yesterday >= weekStart && yesterday <= weekStart.AddDays(6) ? 2 : 1;

        Func<string, bool> daily = t => t.Contains("일간 리포트") && t.Contains($"<code>{yesterday:yyyy-MM-dd}</code>")
            && t.Contains("신규 문의: <code>1</code>") && t.Contains("처리 대기 문의: <code>2</code>");
        Func<string, bool> weekly = t => t.Contains("주간 리포트") && t.Contains($"<code>{weekStart:yyyy-MM-dd}</code>")
            && t.Contains($"신규 문의: <code>{weeklyNew}</code>");

        // Reading Server starts the server only after the rows exist, so the first reports already
        // include them.
        _ = web.Server; // starts the server and its report service
        Assert.Contains(await web.Texts(TelegramWeb.BusinessChat, daily), t => daily(t));
        Assert.Contains(await web.Texts(TelegramWeb.BusinessChat, weekly), t => weekly(t));
    }

    [Fact]
    public async Task ErrorEvents_GoToTheBusinessChat_WithoutASystemChat()
    {
        var tag = Guid.NewGuid().ToString("N")[..8];
        // With no system chat configured, the tagged error is expected in the business chat.
        web.Get<Serilog.ILogger>().Error("error {Tag}", tag);

        Assert.Contains(await web.Texts(TelegramWeb.BusinessChat, t => t.Contains(tag)), t => t.Contains(tag));
    }
}

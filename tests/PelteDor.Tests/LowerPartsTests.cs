/*
 * Tests the application services and repositories directly against the migrated database of a
 * shared DatabaseFixture. Services are resolved through db.Get, which gives each call its own
 * scope. Dapper over a new Npgsql connection reads tables or sets values that the services do not
 * expose, such as a creation time. Data written by one test remains for the others, so tests
 * filter by a status or by unique names where counts matter. The report test builds its own
 * fixture so that its counts start from an empty database.
 */
using Dapper;
using Npgsql;
using PelteDor.Application.DTOs;
using PelteDor.Application.Seasonal;
using PelteDor.Application.Services;
using PelteDor.Domain.Interfaces;
using PelteDor.Infrastructure.Data;

namespace PelteDor.Tests;

/// <summary>
/// The rules of the application services and repositories, on a real PostgreSQL database.
/// </summary>
public class LowerPartsTests : IClassFixture<DatabaseFixture>
{
    private readonly DatabaseFixture db;

    public LowerPartsTests(DatabaseFixture db) => this.db = db;

    /// <summary>
    /// The connection is returned unopened; Dapper opens a closed connection for the duration of
    /// each call.
    /// </summary>
    private NpgsqlConnection Open() => new(db.ConnectionString);

    [Fact]
    public async Task Migration_CreatesEveryTable_AndASecondRunDoesNothing()
    {
        await using var conn = Open();
        const string tables = "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = 'public'";
        var before = await conn.ExecuteScalarAsync<int>(tables);
        var versions = await conn.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM schema_migrations");

        // Runs the migrations a second time over the database the fixture has already migrated.
        await new MigrationRunner(db.ConnectionString, db.Get<IDbConnectionFactory>()).RunAsync();

        // The table count and the version count were taken before the rerun and must be unchanged
        // after it.
        Assert.Equal(19, before);
        Assert.Equal(before, await conn.ExecuteScalarAsync<int>(tables));
        Assert.Equal(versions, await conn.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM schema_migrations"));
        // The migrations also seed common codes in at least one group.
        Assert.True(await conn.ExecuteScalarAsync<int>("SELECT COUNT(DISTINCT code_group) FROM common_codes") > 0);
    }

    /// <summary>
    /// The second row shows that a number beginning 02 is refused where the 010 numbers in the
    /// other rows pass.
    /// </summary>
    [Theory]
    [InlineData(" ", "010-1234-5678", "상담", "이름을 입력하세요.")]
    [InlineData("홍길동", "02-123-4567", "상담", "올바른 전화번호를 입력하세요. (예: 010-1234-5678)")]
    [InlineData("홍길동", "010-1234-5678", "", "문의 내용을 입력하세요.")]
    public async Task SubmitInquiry_RefusesMissingOrMalformedFields(string name, string phone, string message, string error)
    {
        var ex = await Assert.ThrowsAsync<ValidationException>(
            () => db.Get<InquiryService>().SubmitAsync(name, phone, "기장", message));
        Assert.Equal(error, ex.Message);
    }

    [Fact]
    public async Task InquiryStatus_IsNormalisedOnFilterAndWrite_AndUnknownValuesAreRefused()
    {
        var service = db.Get<InquiryService>();
        var id = await service.SubmitAsync("상태시험", "010-2222-3333", "기장", "문의");

        // The status is sent with surrounding spaces and mixed case, and is expected to be stored
        // trimmed and lower-cased.
        await service.UpdateStatusAsync(id, " Consulting ");

        Assert.Equal("consulting", (await service.GetByIdAsync(id))!.Status);
        // The list filter is normalised the same way, so an upper-case padded value still finds
        // the inquiry.
        Assert.Contains((await service.GetPagedAsync(1, 100, " CONSULTING ")).Items, i => i.Id == id);
        // An unknown status is refused both when written and when used as a filter.
        await Assert.ThrowsAsync<ValidationException>(() => service.UpdateStatusAsync(id, "archived"));
        await Assert.ThrowsAsync<ValidationException>(() => service.GetPagedAsync(1, 20, "archived"));
    }

    [Fact]
    public async Task ClientPaging_EmptySearchListsAll_SearchFilters_PagesAreCounted()
    {
        var service = db.Get<ClientService>();
        // All three clients share the status paging, which keeps clients created by other tests
        // out of the counts.
        foreach (var name in new[] { "페이징가", "페이징나", "다른이름" })
            await service.CreateAsync(new CreateClientDto { Name = name, Status = "paging" });

        // An empty search lists all three: TotalCount is 3, but a page size of 2 returns two
        // items.
        var all = await service.GetPagedAsync(1, 2, "paging", "");
        var found = await service.GetPagedAsync(1, 20, "paging", "페이징");
        // The second page of size 2 holds the one remaining client, since 3 = 2 + 1.
        var second = await service.GetPagedAsync(2, 2, "paging");

        Assert.Equal(3, all.TotalCount);
        Assert.Equal(2, all.Items.Count());
        Assert.Equal(2, found.TotalCount);
        Assert.Single(second.Items);
        await Assert.ThrowsAsync<ValidationException>(() => service.CreateAsync(new CreateClientDto { Name = " " }));
    }

    [Fact]
    public async Task Blog_SlugsAreUnique_PublishingNeedsSeo_ArchiveAndRestoreMoveThePost()
    {
        var service = db.Get<BlogService>();
        // The title becomes tax-tips: it is lower-cased, the ! is dropped and the run of two
        // spaces becomes one hyphen. The second post maps to the same slug and gets the suffix -2.
        var first = await service.CreateAsync(new CreateBlogPostDto { Title = "Tax  Tips!", Content = "본문" });
        var second = await service.CreateAsync(new CreateBlogPostDto { Title = "tax tips", Content = "본문" });

        // Both lists are read while the post is archived, and the post is restored afterwards.
        await service.ArchiveAsync(first.Id);
        var archived = await service.GetArchivedPagedAsync(1, 20);
        var listed = await service.GetAdminPagedAsync(1, 20);
        await service.RestoreAsync(first.Id);

        Assert.Equal("tax-tips", first.Slug);
        Assert.Equal("tax-tips-2", second.Slug);
        Assert.Contains(archived.Items, p => p.Id == first.Id);
        Assert.DoesNotContain(listed.Items, p => p.Id == first.Id);
        // After the restore, the admin total is exactly one more than the count taken while the
        // post was archived.
        Assert.Equal(listed.TotalCount + 1, (await service.GetAdminPagedAsync(1, 20)).TotalCount);
        // Publishing without SEO fields is refused.
        await Assert.ThrowsAsync<ValidationException>(() =>
            service.CreateAsync(new CreateBlogPostDto { Title = "발행", Content = "본문", IsPublished = true }));
    }

    [Fact]
    public void BusinessDays_SkipWeekendsAndHolidays_AndTheSeasonCountsDownToIt()
    {
        Assert.Equal(new DateOnly(2026, 2, 19), BusinessDayCalculator.GetEffectiveBusinessDate(new DateOnly(2026, 2, 14)));
        // The effective date lies five days after the given date, so counting from the day before
        // gives 6.
        Assert.Equal(6, BusinessDayCalculator.GetDaysUntilEffectiveDate(new DateOnly(2026, 2, 14), new DateOnly(2026, 2, 13)));
        Assert.Equal(new DateOnly(2026, 3, 3), BusinessDayCalculator.GetEffectiveDueDate(new DateOnly(2026, 3, 1)));
        // 2027-03-01 falls on a Monday, so the Tuesday after it is an ordinary business day.
        Assert.Equal(new DateOnly(2027, 3, 2), BusinessDayCalculator.GetEffectiveDueDate(new DateOnly(2027, 3, 2)));
        // The name is fully qualified to pick the Application.Utils class rather than the one the
        // unqualified name resolves to. The target is an ordinary business day, so the count from
        // the day before is 1.
        Assert.Equal(1, PelteDor.Application.Utils.BusinessDayCalculator.GetDday(new DateOnly(2027, 3, 2), new DateOnly(2027, 3, 1)));

        var today = DateTime.Today;
        // Finds the expected season by hand: the first calendar entry whose start and end, placed
        // in the current year, enclose today. Both bounds are midnight dates, so the end day
        // counts as inside.
        var season = TaxSeasonCalendar.Seasons.FirstOrDefault(s =>
            today >= new DateTime(today.Year, s.StartMonth, s.StartDay) && today <= new DateTime(today.Year, s.EndMonth, s.EndDay));
        var current = new SeasonalMarketingService().GetCurrentSeason();
        // The service must agree with the hand calculation, including when neither finds a season.
        Assert.Equal(season?.Key, current?.Key);
        if (current is not null)
        {
            var end = new DateOnly(today.Year, season!.EndMonth, season.EndDay);
            // The countdown must equal the calculator's business-day count from today to the
            // season's end in the current year.
            Assert.Equal(BusinessDayCalculator.GetDaysUntilEffectiveDate(end, DateOnly.FromDateTime(today)), current.DaysUntilDeadline);
            // The badge template's {n} placeholder must have been filled in.
            Assert.DoesNotContain("{n}", current.UrgencyBadge);
        }
    }

    [Fact]
    public async Task AssignedPeople_AreReadBack_AndAnActivityUpdateKeepsItsOtherFields()
    {
        var clientId = await db.Get<ClientService>().CreateAsync(new CreateClientDto { Name = "담당자시험" });
        var schedules = db.Get<TaxFilingScheduleService>();
        var scheduleId = await schedules.CreateAsync(clientId, "부가세", DateTime.Today.AddDays(3), DateTime.Today.Year, 7);
        var activities = db.Get<ConsultingActivityService>();
        var activityId = await activities.CreateAsync(clientId, "call", DateTime.Today, "첫 상담", 9);

        // Only the outcome and the follow-up date are passed to the update.
        await activities.UpdateAsync(activityId, "계약 검토", DateTime.Today.AddDays(5));

        Assert.Equal(7, (await schedules.GetByIdAsync(scheduleId))!.AssignedToId);
        var activity = Assert.Single(await activities.GetByClientIdAsync(clientId));
        // The fields set at creation survive the partial update.
        Assert.Equal(("call", DateTime.Today, "첫 상담", 9), (activity.ActivityType, activity.ActivityDate, activity.Description, activity.AssignedConsultantId));
        Assert.Equal(("계약 검토", DateTime.Today.AddDays(5)), (activity.Outcome, activity.NextFollowupDate));
    }

    [Fact]
    public async Task MonthlyStats_CountTheLastDayOfTheMonth()
    {
        var id = await db.Get<InquiryService>().SubmitAsync("월말", "010-3333-4444", "기장", "문의");
        await using (var conn = Open())
            await conn.ExecuteAsync("UPDATE inquiries SET created_at = '2025-02-28 15:00' WHERE id = @id", new { id });

        var stats = await db.Get<AdminDashboardService>().GetMonthlyStatsAsync("2025-02");

        // The stats come back as an object read through reflection, so the total property is
        // fetched by name.
        Assert.Equal(1, (int)stats.GetType().GetProperty("total")!.GetValue(stats)!);
    }

    [Fact]
    public async Task TelegramReports_CountTheDatabase()
    {
        // A separate database keeps rows from the other tests out of the report counts; await
        // using drops it at the end.
        await using var fresh = new DatabaseFixture();
        await fresh.InitializeAsync();
        var clientId = await fresh.Get<ClientService>().CreateAsync(new CreateClientDto { Name = "리포트" });
        await fresh.Get<InquiryService>().SubmitAsync("리포트", "010-5555-6666", "기장", "문의");
        await fresh.Get<TaxFilingScheduleService>().CreateAsync(clientId, "종소세", DateTime.Today.AddDays(2), DateTime.Today.Year);
        var revenue = fresh.Get<RevenueTrackingService>();
        // The two invoices sum to 150000 + 50000 = 200000, which the weekly revenue must equal.
        await revenue.CreateAsync(clientId, "INV-1", DateTime.UtcNow.Date, 150000m);
        await revenue.CreateAsync(clientId, "INV-2", DateTime.UtcNow.Date, 50000m);
        var reports = fresh.Get<TelegramReportService>();
        // Uses the UTC date so that it matches the invoice dates taken from DateTime.UtcNow.
        var today = DateOnly.FromDateTime(DateTime.UtcNow);

        var daily = await reports.BuildDailyReportAsync(today);
        var weekly = await reports.BuildWeeklyReportAsync(today);

        // The expected report is built positionally, so the check depends on the constructor's
        // parameter order.
        Assert.Equal(new TelegramDailyReport(today, 1, 1, 1, 1, 2), daily);
        Assert.Equal((1, 1, 1, 200000m), (weekly.NewInquiries, weekly.NewClients, weekly.UpcomingTaxFilings, weekly.RevenueThisWeek));
        Assert.Contains("신규 문의: <code>1</code>", TelegramReportService.FormatDailyMessage(daily));
        // The weekly message must show the revenue with a won sign and a thousands separator.
        Assert.Contains("₩200,000", TelegramReportService.FormatWeeklyMessage(weekly));
    }
}

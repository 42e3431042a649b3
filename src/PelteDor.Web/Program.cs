/*
 * Builds and runs the web host for the admin and portal site, so every registration happens before
 * builder.Build() and every middleware step after it. Configuration drives most choices: Serilog
 * sinks, the signing key, which external sign-in providers are registered, the admin API base
 * address and the version shown to users. Startup then runs database migrations and seeds the
 * first operator account before any request is served. Requests pass through forwarded-header
 * handling, a favicon shortcut, the /peltedor path base, session, rate limiting, authentication,
 * authorization and antiforgery before reaching controllers, FastEndpoints, Razor Pages or the
 * WebAssembly components. A fatal host failure is logged and, outside development, reported to
 * Telegram.
 */
using FastEndpoints;
using System.Reflection;
using PelteDor.Infrastructure;
using PelteDor.Application;
using PelteDor.Application.Utils;
using PelteDor.Web.Services;
using PelteDor.Web.Logging;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Services.AdminClients;

using Microsoft.AspNetCore.Rewrite;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor.Services;
using Microsoft.AspNetCore.ResponseCompression;
using PelteDor.Infrastructure.Data;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Google;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.Extensions.Options;
using Serilog;
using Serilog.Events;
using System.Threading.RateLimiting;

var builder = WebApplication.CreateBuilder(args);
// isProduction and IsDevelopment() split three ways: a Staging environment gets the exception
// handler and HSTS below, but also the relaxed cookie policy and no check on the development
// signing key.
var isProduction = builder.Environment.IsProduction();
builder.WebHost.ConfigureKestrel(options =>
{
    // 100 * 1024 * 1024 = 104,857,600 bytes; a larger request body is rejected by Kestrel before
    // any endpoint runs.
    options.Limits.MaxRequestBodySize = 100 * 1024 * 1024; // 100MB
});

// Serilog 초기화
builder.Host.UseSerilog((context, config) =>
{
    // Configure rolling file sink with 1GB limit per file
    // File size limit prevents runaway log files while retaining 31 days of logs
    // When a file reaches 1GB, further events for that day are not written
    var fileSizeLimitBytes = 1024L * 1024 * 1024; // 1GB in bytes
    config
        // Information 수준 로그만 출력 — Debug/Trace 는 운영 로그를 소음으로 덮어 진짜 Error/Warning 추적을 막는다
        .MinimumLevel.Information()
        .WriteTo.Console(
            outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}"
        )
        .WriteTo.File(
            path: "logs/peltedor-.log",
            outputTemplate: "[{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz}] [{Level:u3}] {Message:lj}{NewLine}{Exception}",
            fileSizeLimitBytes: fileSizeLimitBytes,
            rollOnFileSizeLimit: false,
            retainedFileCountLimit: 31,
            rollingInterval: RollingInterval.Day,
            shared: false
        )
        .Enrich.FromLogContext()
        .Enrich.WithProperty("Environment", context.HostingEnvironment.EnvironmentName);

    // Telegram Error 알림 싱크 조건부 추가 (토큰 및 ChatId 존재 시에만)
    var telegramToken = context.Configuration["Telegram:BotToken"];
    // SystemChatId takes precedence and ChatId is the fallback, also for an empty SystemChatId.
    // Without a token and a non-empty chat id, no chat sink is added at all.
    var telegramChatId = context.Configuration["Telegram:SystemChatId"] is { Length: > 0 } systemChatId
        ? systemChatId
        : context.Configuration["Telegram:ChatId"];
    // The sink's level argument restricts it to Error and Fatal events, even though the logger's
    // minimum is Information.
    if (!string.IsNullOrEmpty(telegramToken) && !string.IsNullOrEmpty(telegramChatId))
        config.WriteTo.Sink(new TelegramSink(telegramToken, telegramChatId,
            TelegramNotificationService.ApiBaseUrl(context.Configuration)), LogEventLevel.Error);
});

builder.Services.AddControllers();
// Only this assembly is scanned, so endpoint classes in the Application or Infrastructure projects
// are not picked up.
builder.Services.AddFastEndpoints(config => { config.Assemblies = new[] { typeof(Program).Assembly }; });
builder.Services.AddProblemDetails();
builder.Services.AddHealthChecks();
builder.Services.AddRateLimiter(options =>
{
    options.RejectionStatusCode = StatusCodes.Status429TooManyRequests;
    // This policy only limits endpoints that ask for "client-logs" by name; no global limiter is
    // set, so every other endpoint is unlimited.
    options.AddPolicy("client-logs", httpContext =>
    {
        // UseForwardedHeaders runs earlier in the pipeline, so this is the address it resolved; a
        // request with no address falls into one shared "unknown" bucket.
        var remoteIp = httpContext.Connection.RemoteIpAddress?.ToString() ?? "unknown";

        // Each IP gets 10 requests per one-minute window and QueueLimit 0 means no waiting, so the
        // 11th request within the window gets 429 at once.
        return RateLimitPartition.GetFixedWindowLimiter(
            $"client-logs:{remoteIp}",
            _ => new FixedWindowRateLimiterOptions
            {
                PermitLimit = 10,
                Window = TimeSpan.FromMinutes(1),
                QueueLimit = 0,
                AutoReplenishment = true
            });
    });
});
builder.Services.AddRazorPages();
builder.Services.AddRazorComponents().AddInteractiveWebAssemblyComponents();
builder.Services.Configure<Microsoft.AspNetCore.Components.Server.CircuitOptions>(options =>
{
    options.DetailedErrors = true;
});

// Session (Server-Side In-Memory Storage for Blazor Server)
builder.Services.AddSession(options =>
{
    // A session unused for 20 minutes is dropped; any request that touches it restarts the 20
    // minutes.
    options.IdleTimeout = TimeSpan.FromMinutes(20);
    options.Cookie.HttpOnly = true;
    options.Cookie.IsEssential = true;
    options.Cookie.Name = "PelteDor.SessionId";
});
// Sessions are stored through this in-process cache, so they are lost on restart and not shared
// between instances.
builder.Services.AddDistributedMemoryCache();

// The same connection string is handed to MigrationRunner at startup; without it the host stops
// before it is built.
var connectionString = builder.Configuration.GetConnectionString("Default")
         ?? throw new InvalidOperationException("Missing connection string");

// JWT authentication
var jwtSecret = builder.Configuration["Jwt:SecretKey"]
    ?? throw new InvalidOperationException("Missing JWT SecretKey");
// The match is a case-insensitive substring, so a secret such as "my-DEV-Secret-2" is also refused
// in production.
if (isProduction && jwtSecret.Contains("dev-secret", StringComparison.OrdinalIgnoreCase))
{
    throw new InvalidOperationException("Production JWT SecretKey must not use the development default.");
}
// ASCII encoding turns each non-ASCII character of the secret into '?', so the signing key is
// built from those replaced bytes.
var key = System.Text.Encoding.ASCII.GetBytes(jwtSecret);
// Bearer is the default for authenticate and challenge, so the cookie and provider schemes added
// below act only where a scheme is named explicitly; portalAuth is kept so providers can be added
// conditionally afterwards.
var portalAuth = builder.Services.AddAuthentication(opts =>
{
    opts.DefaultAuthenticateScheme = "Bearer";
    opts.DefaultChallengeScheme = "Bearer";
})
.AddJwtBearer(opts =>
{
    // A token must carry issuer peltedor-admin and audience peltedor-admin-client, and be signed
    // with the key above. With the 1-minute skew, a token expiring at 10:00:00 is still accepted
    // until 10:01:00.
    opts.TokenValidationParameters = new Microsoft.IdentityModel.Tokens.TokenValidationParameters
    {
        ValidateIssuerSigningKey = true,
        IssuerSigningKey = new Microsoft.IdentityModel.Tokens.SymmetricSecurityKey(key),
        ValidateIssuer = true,
        ValidIssuer = AuthService.Issuer,
        ValidateAudience = true,
        ValidAudience = AuthService.Audience,
        ValidateLifetime = true,
        ClockSkew = TimeSpan.FromMinutes(1)
    };
})
.AddCookie(PortalAuthService.CookieScheme, opts =>
{
    opts.Cookie.Name = "PelteDor.Portal.Auth";
    opts.Cookie.HttpOnly = true;
    opts.Cookie.SameSite = Microsoft.AspNetCore.Http.SameSiteMode.Lax;
    opts.Cookie.SecurePolicy = isProduction
        ? Microsoft.AspNetCore.Http.CookieSecurePolicy.Always
        : Microsoft.AspNetCore.Http.CookieSecurePolicy.SameAsRequest;
    // An unauthenticated or forbidden challenge on this scheme redirects to the portal login page.
    opts.LoginPath = "/portal/login";
    opts.AccessDeniedPath = "/portal/login";
    opts.SlidingExpiration = true;
    // With sliding expiration, a request past the halfway point renews the cookie: signed in on
    // day 0 and active on day 4, it now expires on day 11 instead of day 7.
    opts.ExpireTimeSpan = TimeSpan.FromDays(7);
})
.AddCookie("PortalExternal", opts =>
{
    // The provider handlers below sign in to this scheme, so this cookie holds the external
    // identity and saved tokens until the portal turns them into its own sign-in.
    opts.Cookie.Name = "PelteDor.Portal.External";
    opts.Cookie.HttpOnly = true;
    opts.Cookie.SameSite = Microsoft.AspNetCore.Http.SameSiteMode.Lax;
    opts.Cookie.SecurePolicy = isProduction
        ? Microsoft.AspNetCore.Http.CookieSecurePolicy.Always
        : Microsoft.AspNetCore.Http.CookieSecurePolicy.SameAsRequest;
});

// Outside production the providers' correlation cookie follows the request scheme, like the portal
// cookies, so a sign-in over plain HTTP keeps it.
void UseLocalCorrelationCookie(Microsoft.AspNetCore.Authentication.RemoteAuthenticationOptions opts)
{
    // In production the framework defaults for the correlation cookie are left untouched.
    if (isProduction)
        return;
    opts.CorrelationCookie.SecurePolicy = Microsoft.AspNetCore.Http.CookieSecurePolicy.SameAsRequest;
    opts.CorrelationCookie.SameSite = Microsoft.AspNetCore.Http.SameSiteMode.Lax;
}

var googleClientId = builder.Configuration["Authentication:Google:ClientId"];
var googleClientSecret = builder.Configuration["Authentication:Google:ClientSecret"];
// The provider is registered only when both client id and secret are non-blank; otherwise no
// PortalGoogle scheme exists.
if (!string.IsNullOrWhiteSpace(googleClientId) && !string.IsNullOrWhiteSpace(googleClientSecret))
{
    portalAuth.AddGoogle("PortalGoogle", opts =>
    {
        opts.SignInScheme = "PortalExternal";
        opts.ClientId = googleClientId;
        opts.ClientSecret = googleClientSecret;
        opts.CallbackPath = "/portal/signin-google";
        // Each endpoint may be overridden in configuration and falls back to the library default
        // when the key is absent.
        opts.AuthorizationEndpoint = builder.Configuration["Authentication:Google:AuthorizationEndpoint"] ?? GoogleDefaults.AuthorizationEndpoint;
        opts.TokenEndpoint = builder.Configuration["Authentication:Google:TokenEndpoint"] ?? GoogleDefaults.TokenEndpoint;
        opts.UserInformationEndpoint = builder.Configuration["Authentication:Google:UserInformationEndpoint"] ?? GoogleDefaults.UserInformationEndpoint;
        UseLocalCorrelationCookie(opts);
    });
}

var naverClientId = builder.Configuration["Authentication:Naver:ClientId"];
var naverClientSecret = builder.Configuration["Authentication:Naver:ClientSecret"];
if (!string.IsNullOrWhiteSpace(naverClientId) && !string.IsNullOrWhiteSpace(naverClientSecret))
{
    // The generic OAuth handler does not read the profile itself, so OnCreatingTicket below
    // fetches it and adds the claims.
    portalAuth.AddOAuth("PortalNaver", opts =>
    {
        opts.SignInScheme = "PortalExternal";
        opts.ClientId = naverClientId;
        opts.ClientSecret = naverClientSecret;
        opts.CallbackPath = "/portal/signin-naver";
        UseLocalCorrelationCookie(opts);
        opts.AuthorizationEndpoint = builder.Configuration["Authentication:Naver:AuthorizationEndpoint"] ?? "https://nid.naver.com/oauth2.0/authorize";
        opts.TokenEndpoint = builder.Configuration["Authentication:Naver:TokenEndpoint"] ?? "https://nid.naver.com/oauth2.0/token";
        opts.UserInformationEndpoint = builder.Configuration["Authentication:Naver:UserInformationEndpoint"] ?? "https://openapi.naver.com/v1/nid/me";
        // SaveTokens keeps the access and refresh tokens in the authentication properties, which
        // end up in the PortalExternal cookie.
        opts.SaveTokens = true;
        opts.Events = new Microsoft.AspNetCore.Authentication.OAuth.OAuthEvents
        {
            OnCreatingTicket = async context =>
            {
                var request = new HttpRequestMessage(HttpMethod.Get, opts.UserInformationEndpoint);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", context.AccessToken);
                // The handler's backchannel client is used, and the call is cancelled if the
                // browser aborts the callback request.
                var response = await context.Backchannel.SendAsync(request, context.HttpContext.RequestAborted);
                // A non-success status throws HttpRequestException, so no ticket is created and
                // the callback fails.
                response.EnsureSuccessStatusCode();
                var content = await response.Content.ReadAsStringAsync(context.HttpContext.RequestAborted);
                using var document = System.Text.Json.JsonDocument.Parse(content);
                // The profile sits inside a "response" object; if it or id, name or email is
                // missing, GetProperty throws KeyNotFoundException and ticket creation fails.
                var root = document.RootElement.GetProperty("response");
                // A JSON null is stored as an empty claim value rather than skipped.
                context.Identity?.AddClaim(new System.Security.Claims.Claim(
                    System.Security.Claims.ClaimTypes.NameIdentifier,
                    root.GetProperty("id").GetString() ?? ""));
                context.Identity?.AddClaim(new System.Security.Claims.Claim(
                    System.Security.Claims.ClaimTypes.Name,
                    root.GetProperty("name").GetString() ?? ""));
                context.Identity?.AddClaim(new System.Security.Claims.Claim(
                    System.Security.Claims.ClaimTypes.Email,
                    root.GetProperty("email").GetString() ?? ""));
            }
        };
    });
}

var kakaoClientId = builder.Configuration["Authentication:Kakao:ClientId"];
var kakaoClientSecret = builder.Configuration["Authentication:Kakao:ClientSecret"];
if (!string.IsNullOrWhiteSpace(kakaoClientId) && !string.IsNullOrWhiteSpace(kakaoClientSecret))
{
    portalAuth.AddOAuth("PortalKakao", opts =>
    {
        opts.SignInScheme = "PortalExternal";
        opts.ClientId = kakaoClientId;
        opts.ClientSecret = kakaoClientSecret;
        opts.CallbackPath = "/portal/signin-kakao";
        UseLocalCorrelationCookie(opts);
        opts.AuthorizationEndpoint = builder.Configuration["Authentication:Kakao:AuthorizationEndpoint"] ?? "https://kauth.kakao.com/oauth/authorize";
        opts.TokenEndpoint = builder.Configuration["Authentication:Kakao:TokenEndpoint"] ?? "https://kauth.kakao.com/oauth/token";
        opts.UserInformationEndpoint = builder.Configuration["Authentication:Kakao:UserInformationEndpoint"] ?? "https://kapi.kakao.com/v2/user/me";
        opts.SaveTokens = true;
        opts.Events = new Microsoft.AspNetCore.Authentication.OAuth.OAuthEvents
        {
            OnCreatingTicket = async context =>
            {
                var request = new HttpRequestMessage(HttpMethod.Get, opts.UserInformationEndpoint);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", context.AccessToken);
                var response = await context.Backchannel.SendAsync(request, context.HttpContext.RequestAborted);
                response.EnsureSuccessStatusCode();
                var content = await response.Content.ReadAsStringAsync(context.HttpContext.RequestAborted);
                using var document = System.Text.Json.JsonDocument.Parse(content);
                // Unlike the other handler, the profile fields sit at the root and inside
                // kakao_account.profile, and a missing id, account, profile or nickname throws.
                var root = document.RootElement;
                var account = root.GetProperty("kakao_account");
                var profile = account.GetProperty("profile");
                // The id is numeric in the JSON, so it is read as Int64 and turned into text:
                // 123456789 becomes the claim "123456789".
                context.Identity?.AddClaim(new System.Security.Claims.Claim(
                    System.Security.Claims.ClaimTypes.NameIdentifier,
                    root.GetProperty("id").GetInt64().ToString()));
                context.Identity?.AddClaim(new System.Security.Claims.Claim(
                    System.Security.Claims.ClaimTypes.Name,
                    profile.GetProperty("nickname").GetString() ?? ""));
                // Email is optional here; without it no email claim is added, while the other two
                // claims are always added.
                if (account.TryGetProperty("email", out var email))
                    context.Identity?.AddClaim(new System.Security.Claims.Claim(
                        System.Security.Claims.ClaimTypes.Email,
                        email.GetString() ?? ""));
            }
        };
    });
}

// Server-side authentication state
builder.Services.AddScoped<AuthService>();
builder.Services.AddScoped<CustomAuthenticationStateProvider>();
// Both service types resolve to one scoped instance, so state set on
// CustomAuthenticationStateProvider is what components reading AuthenticationStateProvider see.
builder.Services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<CustomAuthenticationStateProvider>());
builder.Services.AddScoped<ILocalStorageService, LocalStorageService>();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddAuthorization();
builder.Services.AddAuthorizationCore();

builder.Services.AddHttpClient<ITelegramNotificationService, TelegramNotificationService>();

// Admin API clients with token refresh
builder.Services.AddScoped<PelteDor.Web.Components.Admin.Services.ITokenStore, PelteDor.Web.Components.Admin.Services.TokenStore>();
// AddHttpMessageHandler below resolves the handler from the container, so it must stay registered
// here.
builder.Services.AddScoped<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
// This client gets no base address and no refresh handler, unlike the clients that follow.
builder.Services.AddHttpClient<PelteDor.Web.Components.Admin.Services.IApiClient, PelteDor.Web.Components.Admin.Services.ApiClient>();
// Only presence is checked here; new Uri runs when a client is created, so a malformed or relative
// value fails on first use, not at startup.
var apiBaseUrl = builder.Configuration["ApiClient:BaseUrl"]
    ?? throw new InvalidOperationException("Missing configuration: ApiClient:BaseUrl");
// Each typed browser client shares the same base address and passes its requests through
// TokenRefreshHandler.
builder.Services.AddHttpClient<PelteDor.Web.Components.Admin.Services.IAdminDashboardClient, PelteDor.Web.Components.Admin.Services.AdminDashboardClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<PelteDor.Web.Components.Admin.Services.IInquiryBrowserClient, PelteDor.Web.Components.Admin.Services.InquiryBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<PelteDor.Web.Components.Admin.Services.IClientBrowserClient, PelteDor.Web.Components.Admin.Services.ClientBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<PelteDor.Web.Components.Admin.Services.ITaxFilingBrowserClient, PelteDor.Web.Components.Admin.Services.TaxFilingBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<PelteDor.Web.Components.Admin.Services.IFaqBrowserClient, PelteDor.Web.Components.Admin.Services.FaqBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<PelteDor.Web.Components.Admin.Services.IAnnouncementBrowserClient, PelteDor.Web.Components.Admin.Services.AnnouncementBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<PelteDor.Web.Components.Admin.Services.IBlogBrowserClient, PelteDor.Web.Components.Admin.Services.BlogBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<PelteDor.Web.Components.Admin.Services.ICategoryBrowserClient, PelteDor.Web.Components.Admin.Services.CategoryBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();

// Same pattern as the clients above, with the same base address and refresh handler.
builder.Services.AddHttpClient<ITaxProfileBrowserClient, TaxProfileBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<ITaxFilingScheduleBrowserClient, TaxFilingScheduleBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<IConsultingActivityBrowserClient, ConsultingActivityBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<IContractBrowserClient, ContractBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<IRevenueTrackingBrowserClient, RevenueTrackingBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();
builder.Services.AddHttpClient<ICommonCodeBrowserClient, CommonCodeBrowserClient>(client =>
{
    client.BaseAddress = new Uri(apiBaseUrl);
}).AddHttpMessageHandler<PelteDor.Web.Components.Admin.Services.TokenRefreshHandler>();

builder.Services.AddMudServices(config => {
    // Snackbar transition times are in milliseconds.
    config.SnackbarConfiguration.HideTransitionDuration = 400;
    config.SnackbarConfiguration.ShowTransitionDuration = 300;
    // A second popover provider on the page is tolerated instead of throwing.
    config.PopoverOptions.ThrowOnDuplicateProvider = false;
});
builder.Services.AddMemoryCache();
builder.Services.AddResponseCompression(opts =>
{
    // Only gzip is offered, and compression over HTTPS stays off by default since EnableForHttps
    // is not set.
    opts.Providers.Add<GzipCompressionProvider>();
});
builder.Services.AddHostedService<TelegramReportBackgroundService>();

// Add HttpContextAccessor for accessing HTTP context in API calls
builder.Services.AddHttpContextAccessor();
builder.Services.AddScoped<PortalAuthService>();
// PortalAuthOptions binds the whole Authentication section, the same one that holds the provider
// ids and secrets read above.
builder.Services.Configure<PortalAuthOptions>(builder.Configuration.GetSection("Authentication"));

// 한글 렌더 안전화를 위한 Unicode 인코더 등록
builder.Services.AddSingleton(System.Text.Encodings.Web.HtmlEncoder.Create(System.Text.Unicode.UnicodeRanges.All));

// Infrastructure & Application DI
builder.Services.AddInfrastructure();
builder.Services.AddApplication();

// Portal inquiry → Telegram notification
builder.Services.AddScoped<PelteDor.Application.Services.IInquiryNotificationService, TelegramInquiryNotificationService>();

// Build version info
var versionInfo = new VersionInfo();
// The file is read from wwwroot under the app's base directory; when it is absent, versionInfo
// keeps its defaults.
var versionJsonPath = Path.Combine(AppContext.BaseDirectory, "wwwroot", "version.json");
if (File.Exists(versionJsonPath))
{
    try
    {
        var versionJson = File.ReadAllText(versionJsonPath);
        using var doc = System.Text.Json.JsonDocument.Parse(versionJson);
        var root = doc.RootElement;
        // A missing property keeps its default, and a JSON null becomes "unknown"; a non-string
        // value throws and lands in the catch below.
        if (root.TryGetProperty("version", out var v))
            versionInfo.Version = v.GetString() ?? "unknown";
        if (root.TryGetProperty("built", out var b))
            versionInfo.Built = b.GetString() ?? "unknown";
    }
    catch (Exception ex)
    {
        // If version.json is malformed, use default version info
        Console.WriteLine($"Warning: Failed to parse version.json: {ex.Message}");
    }
}
// The instance is filled before registration, so every consumer gets the same values for the
// host's lifetime.
builder.Services.AddSingleton(versionInfo);

var app = builder.Build();

// This runs first so the rate limiter's IP partition and the cookies' secure policy see the client
// address and scheme it rewrote.
app.UseForwardedHeaders(new ForwardedHeadersOptions
{
    ForwardedHeaders = Microsoft.AspNetCore.HttpOverrides.ForwardedHeaders.XForwardedFor
                     | Microsoft.AspNetCore.HttpOverrides.ForwardedHeaders.XForwardedProto
});

// Serve favicon before authentication/routing so every environment can render
// the tab icon for unauthenticated login and error pages.
app.Use(async (context, next) =>
{
    // This runs before UsePathBase, so the path still carries the /peltedor prefix and both forms
    // must be matched. A .ico request is answered with the SVG file and an SVG content type.
    var path = context.Request.Path.Value ?? string.Empty;
    if (path.Equals("/favicon.ico", StringComparison.OrdinalIgnoreCase) ||
        path.Equals("/peltedor/favicon.ico", StringComparison.OrdinalIgnoreCase))
    {
        context.Response.ContentType = "image/svg+xml";
        // A null WebRootPath falls back to the relative "wwwroot" folder; returning here skips the
        // rest of the pipeline.
        await context.Response.SendFileAsync(Path.Combine(app.Environment.WebRootPath ?? "wwwroot", "favicon.svg"));
        return;
    }

    // Every other path continues down the pipeline untouched.
    await next();
});

// Run database migrations at startup
using (var scope = app.Services.CreateScope())
{
    // Migrations and admin seeding share one try, so in development a failure in either only
    // prints a warning and startup goes on, possibly with an unmigrated database.
    try
    {
        var connFactory = scope.ServiceProvider.GetRequiredService<PelteDor.Domain.Interfaces.IDbConnectionFactory>();
        var migrator = new MigrationRunner(connectionString, connFactory);
        await migrator.RunAsync();
        // The first operator account comes from settings (AdminAccount:Username/Password).
        await scope.ServiceProvider.GetRequiredService<AuthService>().EnsureAdminAccountAsync();
    }
    catch (Exception ex)
    {
        // Outside development, fail on migration errors; in development, continue with a warning
        if (!app.Environment.IsDevelopment())
        {
            // Rethrowing stops the host before any request is served.
            throw;
        }
        else
        {
            // This goes to the console directly, not through the Serilog sinks.
            Console.WriteLine($"Migration warning (development only): {ex.Message}");
        }
    }
}

// Configure pipeline
app.UsePathBase("/peltedor");
// The error handler comes first, so it catches what the middleware below throws.
if (!app.Environment.IsDevelopment())
{
    app.UseExceptionHandler("/Error");
    // HSTS is sent only outside development, so local HTTP testing is not pinned to HTTPS.
    app.UseHsts();
}
app.UseResponseCompression();
app.UseStaticFiles();
// Session comes before routing and authentication, so endpoints and auth code can read it.
app.UseSession();
app.UseRouting();
// The limiter comes after UseRouting because it reads the endpoint's named policy, which exists
// only once routing has chosen an endpoint.
app.UseRateLimiter();
app.UseAuthentication();
app.UseAuthorization();
// Antiforgery must follow authentication and authorization so token checks see the signed-in user.
app.UseAntiforgery();

app.MapControllers();
app.MapFastEndpoints();
// UsePathBase strips /peltedor only when present, so this answers at both /healthz and
// /peltedor/healthz.
app.MapHealthChecks("/healthz");
app.MapRazorPages();
app.MapStaticAssets();
app.MapRazorComponents<PelteDor.Web.Components.Admin.App>()
    .AddInteractiveWebAssemblyRenderMode()
    .AllowAnonymous();

// app.Run() disposes the host, and the HTTP handlers of its client factory, when it ends, so what
// the fatal alert needs is taken first, with an HttpClient of its own.
var environment = app.Environment;
var fatalTelegram = new TelegramNotificationService(new HttpClient(), app.Configuration,
    app.Services.GetRequiredService<ILogger<TelegramNotificationService>>());
// A host that fails to start or crashes lands in the catch; a normal shutdown skips it and only
// runs finally.
try
{
    Log.Information("애플리케이션 시작: {Environment}", app.Environment.EnvironmentName);
    app.Run();
}
catch (Exception ex)
{
    Log.Fatal(ex, "애플리케이션 강종");
    if (!environment.IsDevelopment())
    {
        try
        {
            var alertMessage = $"환경: {environment.EnvironmentName}\n오류: {ex.Message}";
            // The gate decides, by key and message within the 30-minute window, whether this alert
            // is sent or suppressed as a repeat.
            if (TelegramAlertGate.ShouldSend("telegram:fatal", alertMessage, TimeSpan.FromMinutes(30), 1))
            {
                await fatalTelegram.SendErrorAsync("❌ 서버 오류", alertMessage, default);
            }
        }
        catch (Exception telegramEx)
        {
            // A failed alert is only logged, so the original exception still reaches the throw
            // below.
            Log.Error(telegramEx, "오류 알림 전송 실패");
        }
    }
    // Rethrowing keeps the original failure, so the process ends with an error instead of a clean
    // exit.
    throw;
}
finally
{
    Log.Information("애플리케이션 종료");
    // Flushing makes sure buffered file and Telegram log events are written before the process
    // exits.
    Log.CloseAndFlush();
}

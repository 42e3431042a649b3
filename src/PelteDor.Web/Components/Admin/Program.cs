using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor.Services;
using PelteDor.Web.Components.Admin.Services;
using PelteDor.Web.Components.Admin.Services.AdminClients;

// The browser start of the admin pages. It registers what the components inject, mirroring the
// server's Program.cs, which registers the same services for prerendering.
var builder = WebAssemblyHostBuilder.CreateDefault(args);

builder.Services.AddMudServices(config =>
{
    config.SnackbarConfiguration.HideTransitionDuration = 400;
    config.SnackbarConfiguration.ShowTransitionDuration = 300;
    config.PopoverOptions.ThrowOnDuplicateProvider = false;
});

builder.Services.AddAuthorizationCore();
builder.Services.AddCascadingAuthenticationState();
// One store for the pages and for TokenRefreshHandler, which IHttpClientFactory resolves in a
// scope of its own.
builder.Services.AddSingleton<ITokenStore, TokenStore>();
builder.Services.AddScoped<ILocalStorageService, LocalStorageService>();
builder.Services.AddScoped<CustomAuthenticationStateProvider>();
builder.Services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<CustomAuthenticationStateProvider>());

builder.Services.AddScoped<TokenRefreshHandler>();
builder.Services.AddHttpClient<IApiClient, ApiClient>().AddHttpMessageHandler<TokenRefreshHandler>();
// The clients call paths relative to the API folder: "client?page=1" resolves to
// /peltedor/api/client.
var apiBaseAddress = new Uri(new Uri(builder.HostEnvironment.BaseAddress), "api/");
void AddApiClient<TClient, TImplementation>()
    where TClient : class
    where TImplementation : class, TClient
{
    builder.Services.AddHttpClient<TClient, TImplementation>(client => client.BaseAddress = apiBaseAddress)
        .AddHttpMessageHandler<TokenRefreshHandler>();
}
AddApiClient<IAdminDashboardClient, AdminDashboardClient>();
AddApiClient<IInquiryBrowserClient, InquiryBrowserClient>();
AddApiClient<IClientBrowserClient, ClientBrowserClient>();
AddApiClient<ITaxFilingBrowserClient, TaxFilingBrowserClient>();
AddApiClient<IFaqBrowserClient, FaqBrowserClient>();
AddApiClient<IAnnouncementBrowserClient, AnnouncementBrowserClient>();
AddApiClient<IBlogBrowserClient, BlogBrowserClient>();
AddApiClient<ICategoryBrowserClient, CategoryBrowserClient>();
AddApiClient<ITaxProfileBrowserClient, TaxProfileBrowserClient>();
AddApiClient<ITaxFilingScheduleBrowserClient, TaxFilingScheduleBrowserClient>();
AddApiClient<IConsultingActivityBrowserClient, ConsultingActivityBrowserClient>();
AddApiClient<IContractBrowserClient, ContractBrowserClient>();
AddApiClient<IRevenueTrackingBrowserClient, RevenueTrackingBrowserClient>();
AddApiClient<ICommonCodeBrowserClient, CommonCodeBrowserClient>();

await builder.Build().RunAsync();

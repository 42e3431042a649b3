/*
 * Registers the application-layer services in the dependency injection container through one
 * extension method, which returns the same collection so registrations can be chained. Most
 * services are scoped, so each DI scope gets its own instance. SeasonalMarketingService is the one
 * singleton. IInquiryNotificationService is bound to NoopInquiryNotificationService, so changing
 * that line changes what every consumer of the interface receives.
 */
using Microsoft.Extensions.DependencyInjection;
using PelteDor.Application.Services;

namespace PelteDor.Application;

public static class DependencyInjection
{
    public static IServiceCollection AddApplication(this IServiceCollection services)
    {
        services.AddScoped<BlogService>();
        services.AddScoped<InquiryService>();
        services.AddScoped<AdminDashboardService>();
        services.AddScoped<IInquiryNotificationService, NoopInquiryNotificationService>();
        services.AddScoped<SiteSettingService>();
        services.AddScoped<CategoryService>();
        services.AddScoped<AnnouncementService>();
        // As a singleton this instance lives for the container's lifetime, so it must not take
        // scoped services such as the ones above as constructor dependencies.
        services.AddSingleton<SeasonalMarketingService>();
        services.AddScoped<ClientService>();
        services.AddScoped<FaqService>();
        services.AddScoped<ConsultationService>();
        services.AddScoped<TaxFilingService>();
        services.AddScoped<CompanyService>();
        services.AddScoped<TaxProfileService>();
        services.AddScoped<TaxFilingScheduleService>();
        services.AddScoped<ConsultingActivityService>();
        services.AddScoped<ContractService>();
        services.AddScoped<RevenueTrackingService>();
        services.AddScoped<TelegramReportService>();
        services.AddScoped<PortalUserService>();
        services.AddScoped<CommonCodeService>();
        return services;
    }
}

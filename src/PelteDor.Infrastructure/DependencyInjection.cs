/*
 * Wires the infrastructure layer into the dependency-injection container: one shared connection
 * factory plus a scoped repository for each domain repository interface. AddInfrastructure is
 * called once at startup and returns the same collection so registrations can be chained. The
 * repositories then receive the factory through their constructors and open a fresh connection
 * inside each method call.
 */
using Microsoft.Extensions.DependencyInjection;
using PelteDor.Domain.Interfaces;
using PelteDor.Infrastructure.Data;
using PelteDor.Infrastructure.Repositories;

namespace PelteDor.Infrastructure;

public static class DependencyInjection
{
    public static IServiceCollection AddInfrastructure(this IServiceCollection services)
    {
        // A singleton factory works here because the repositories shown open a connection per call
        // and dispose it, so no connection object is held between calls. The repositories below
        // are scoped, giving one instance per scope.
        services.AddSingleton<IDbConnectionFactory, DbConnectionFactory>();
        services.AddScoped<IAdminUserRepository, AdminUserRepository>();
        services.AddScoped<ICategoryRepository, CategoryRepository>();
        services.AddScoped<IBlogPostRepository, BlogPostRepository>();
        services.AddScoped<IInquiryRepository, InquiryRepository>();
        services.AddScoped<ISiteSettingRepository, SiteSettingRepository>();
        services.AddScoped<IAnnouncementRepository, AnnouncementRepository>();
        services.AddScoped<IClientRepository, ClientRepository>();
        services.AddScoped<IFaqRepository, FaqRepository>();
        services.AddScoped<IConsultationRepository, ConsultationRepository>();
        services.AddScoped<IPortalUserRepository, PortalUserRepository>();
        services.AddScoped<ITaxFilingRepository, TaxFilingRepository>();
        services.AddScoped<ICompanyRepository, CompanyRepository>();
        services.AddScoped<ITaxProfileRepository, TaxProfileRepository>();
        services.AddScoped<ITaxFilingScheduleRepository, TaxFilingScheduleRepository>();
        services.AddScoped<IConsultingActivityRepository, ConsultingActivityRepository>();
        services.AddScoped<IContractRepository, ContractRepository>();
        services.AddScoped<IRevenueTrackingRepository, RevenueTrackingRepository>();
        services.AddScoped<ICommonCodeRepository, CommonCodeRepository>();
        return services;
    }
}

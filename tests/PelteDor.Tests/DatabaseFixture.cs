/*
 * Creates a uniquely named PostgreSQL database for each test class, builds a service provider
 * wired to it and runs the migrations. DisposeAsync disposes that provider and drops the database.
 * InitializeAsync must finish before ConnectionString, Services or Get are used, because it sets
 * them.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using PelteDor.Application;
using PelteDor.Domain.Interfaces;
using PelteDor.Infrastructure;
using PelteDor.Infrastructure.Data;

namespace PelteDor.Tests;

/// <summary>
/// A fresh database on the local PostgreSQL (PELTEDOR_TEST_DB, else 127.0.0.1 as user peltedor),
/// migrated and dropped again after the test class.
/// </summary>
public class DatabaseFixture : IAsyncLifetime
{
    public static readonly string ServerConnectionString =
        Environment.GetEnvironmentVariable("PELTEDOR_TEST_DB")
        ?? "Host=127.0.0.1;Port=5432;Username=peltedor;Password=peltedor;Database=postgres";

    /// <summary>
    /// Twelve lowercase hex digits from a GUID keep the name unique and a valid unquoted
    /// identifier. This matters because the name is spliced directly into CREATE DATABASE and DROP
    /// DATABASE.
    /// </summary>
    public string DatabaseName { get; } = "peltedor_test_" + Guid.NewGuid().ToString("N")[..12];
    public string ConnectionString { get; private set; } = "";
    public ServiceProvider Services { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        await using (var admin = new NpgsqlConnection(ServerConnectionString))
        {
            await admin.OpenAsync();
            await using var create = new NpgsqlCommand($"CREATE DATABASE {DatabaseName}", admin);
            await create.ExecuteNonQueryAsync();
        }
        // Keeps the server and credentials and replaces only the database.
        ConnectionString = new NpgsqlConnectionStringBuilder(ServerConnectionString) { Database = DatabaseName }.ToString();
        Services = BuildServices(ConnectionString);
        await new MigrationRunner(ConnectionString, Services.GetRequiredService<IDbConnectionFactory>()).RunAsync();
    }

    public static ServiceProvider BuildServices(string connectionString)
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["ConnectionStrings:Default"] = connectionString })
            .Build();
        return new ServiceCollection()
            .AddSingleton<IConfiguration>(configuration)
            .AddMemoryCache()
            .AddInfrastructure()
            .AddApplication()
            .BuildServiceProvider();
    }

    /// <summary>
    /// Each call resolves from a new scope, so scoped services are not shared between calls.
    /// </summary>
    public T Get<T>() where T : notnull => Services.CreateScope().ServiceProvider.GetRequiredService<T>();

    public async Task DisposeAsync()
    {
        await Services.DisposeAsync();
        // Pooled connections to the test database are cleared first, and WITH (FORCE) ends any
        // sessions still attached, so the drop is not blocked.
        NpgsqlConnection.ClearAllPools();
        await using var admin = new NpgsqlConnection(ServerConnectionString);
        await admin.OpenAsync();
        await using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS {DatabaseName} WITH (FORCE)", admin);
        await drop.ExecuteNonQueryAsync();
    }
}

/*
 * Builds PostgreSQL connections from the "Default" connection string, which is read once at
 * construction. Before any instance exists, a static constructor turns on Dapper's
 * underscore-to-PascalCase name matching for the whole process.
 */
using System.Data;
using Dapper;
using Microsoft.Extensions.Configuration;
using Npgsql;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Data;

public sealed class DbConnectionFactory : IDbConnectionFactory
{
    private readonly string _connectionString;

    static DbConnectionFactory()
    {
        DefaultTypeMap.MatchNamesWithUnderscores = true;
    }

    public DbConnectionFactory(IConfiguration configuration)
    {
        _connectionString = configuration.GetConnectionString("Default")
            ?? throw new InvalidOperationException(
                "Missing 'Default' connection string in configuration.");
    }

    public IDbConnection CreateConnection() => new NpgsqlConnection(_connectionString);
}

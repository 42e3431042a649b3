/*
 * Applies versioned SQL scripts to a PostgreSQL database and records each applied version in a
 * schema_migrations table. RunAsync first creates that table if needed, then reads the recorded
 * versions, gathers scripts from the first existing migrations folder or, failing that, from
 * embedded assembly resources, and runs each unrecorded one in version order. Each step opens its
 * own connection from the stored connection string. A script that fails with a duplicate-table
 * error is still recorded as applied; any other failure is rethrown and stops the remaining
 * scripts.
 */
using System.Reflection;
using Npgsql;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Data;

public class MigrationRunner
{
    private readonly string _connectionString;
    private readonly IDbConnectionFactory _connectionFactory;

    public MigrationRunner(string connectionString, IDbConnectionFactory connectionFactory)
    {
        _connectionString = connectionString;
        _connectionFactory = connectionFactory;
    }

    public async Task RunAsync()
    {
        // The table must exist before the recorded versions are read, so this order cannot be
        // swapped.
        await EnsureMigrationTableAsync();
        await ExecutePendingMigrationsAsync();
    }

    private async Task EnsureMigrationTableAsync()
    {
        using var conn = new NpgsqlConnection(_connectionString);
        await conn.OpenAsync();

        using var createTableCmd = conn.CreateCommand();
        createTableCmd.CommandText = @"
            CREATE TABLE IF NOT EXISTS schema_migrations (
                version VARCHAR(50) PRIMARY KEY,
                description VARCHAR(500),
                installed_on TIMESTAMPTZ DEFAULT NOW()
            );";
        await createTableCmd.ExecuteNonQueryAsync();
    }

    private async Task ExecutePendingMigrationsAsync()
    {
        // Recorded versions are read once, before the loop, so a version is checked only against
        // rows that existed at the start of the run.
        var executedMigrations = await GetExecutedMigrationsAsync();
        var availableMigrations = GetAvailableMigrations();

        // Versions are compared as text, not as numbers, so script order follows string ordering
        // of the version parts.
        foreach (var migration in availableMigrations.OrderBy(x => x.Version))
        {
            if (!executedMigrations.Contains(migration.Version))
            {
                await ExecuteMigrationAsync(migration);
            }
        }
    }

    private async Task<HashSet<string>> GetExecutedMigrationsAsync()
    {
        var executed = new HashSet<string>();

        using var conn = new NpgsqlConnection(_connectionString);
        await conn.OpenAsync();

        using var cmd = conn.CreateCommand();
        cmd.CommandText = "SELECT version FROM schema_migrations ORDER BY version;";

        using var reader = await cmd.ExecuteReaderAsync();
        while (await reader.ReadAsync())
        {
            executed.Add(reader.GetString(0));
        }

        return executed;
    }

    private List<Migration> GetAvailableMigrations()
    {
        var migrations = new List<Migration>();
        // Candidate folders are tried in order, and the first one that exists is used; if none
        // exists, the embedded resources below are used instead.
        var migrationsFolder = new[]
        {
            "./migrations",
            "/home/deploy/peltedor_active/migrations"
        }.FirstOrDefault(Directory.Exists);

        if (migrationsFolder != null && Directory.Exists(migrationsFolder))
        {
            var files = Directory.GetFiles(migrationsFolder, "V*.sql")
                .OrderBy(x => x);

            foreach (var file in files)
            {
                var fileName = Path.GetFileNameWithoutExtension(file);
                if (fileName.StartsWith("V"))
                {
                    // For a file named V2__add_users the first underscore is at index 2, giving
                    // version "2". A name with no underscore makes Substring throw.
                    var version = fileName.Substring(1, fileName.IndexOf('_') - 1);
                    // Skips two characters past the first underscore, so V2__add_users gives
                    // description "add_users".
                    var description = fileName.Substring(fileName.IndexOf('_') + 2);
                    var sql = File.ReadAllText(file);

                    migrations.Add(new Migration { Version = version, Description = description, Sql = sql });
                }
            }
        }
        else
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceNames = assembly.GetManifestResourceNames()
                .Where(x => x.Contains(".Migrations.V") && x.EndsWith(".sql", StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x);

            foreach (var resourceName in resourceNames)
            {
                using var stream = assembly.GetManifestResourceStream(resourceName);
                // A resource that yields no stream is skipped rather than failing the run.
                if (stream == null) continue;

                using var reader = new StreamReader(stream);
                var sql = reader.ReadToEnd();

                var fileName = Path.GetFileNameWithoutExtension(resourceName);
                var vIndex = fileName.IndexOf('V');
                // Searching starts after the V, so the version is the text between the V and the
                // next underscore.
                var underscoreIndex = fileName.IndexOf('_', vIndex + 1);
                // Resource names without a V, or without an underscore after it, are skipped.
                if (vIndex < 0 || underscoreIndex < 0) continue;

                var version = fileName.Substring(vIndex + 1, underscoreIndex - vIndex - 1);
                // Only one character past the underscore is skipped, so V2_add_users gives version
                // "2" and description "add_users".
                var description = fileName.Substring(underscoreIndex + 1);

                migrations.Add(new Migration { Version = version, Description = description, Sql = sql });
            }
        }

        return migrations;
    }

    private async Task ExecuteMigrationAsync(Migration migration)
    {
        using var conn = new NpgsqlConnection(_connectionString);
        await conn.OpenAsync();

        try
        {
            using var cmd = conn.CreateCommand();
            cmd.CommandText = migration.Sql;
            // The script and its record run as two separate commands with no transaction, so a
            // script that succeeds can stay unrecorded if the insert fails.
            await cmd.ExecuteNonQueryAsync();

            using var insertCmd = conn.CreateCommand();
            insertCmd.CommandText = "INSERT INTO schema_migrations (version, description) VALUES (@version, @description);";
            insertCmd.Parameters.AddWithValue("@version", migration.Version);
            insertCmd.Parameters.AddWithValue("@description", migration.Description);
            await insertCmd.ExecuteNonQueryAsync();

            Console.WriteLine($"✓ Migration {migration.Version} executed");
        }
        catch (PostgresException ex) when (ex.SqlState == PostgresErrorCodes.DuplicateTable)
        {
            // Relation already exists - migration already applied
            Console.WriteLine($"ℹ Migration {migration.Version} already applied");

            // Still record it in schema_migrations
            using var insertCmd = conn.CreateCommand();
            // ON CONFLICT keeps this from failing when the version was already recorded.
            insertCmd.CommandText = "INSERT INTO schema_migrations (version, description) VALUES (@version, @description) ON CONFLICT (version) DO NOTHING;";
            insertCmd.Parameters.AddWithValue("@version", migration.Version);
            insertCmd.Parameters.AddWithValue("@description", migration.Description);
            await insertCmd.ExecuteNonQueryAsync();
        }
        catch (Exception ex)
        {
            Console.WriteLine($"✗ Migration {migration.Version} failed: {ex.Message}");
            // Rethrowing ends ExecutePendingMigrationsAsync's loop, so later migrations are not
            // attempted.
            throw;
        }
    }

    /// <summary>
    /// Holds one script's parsed version, description and SQL text; all three are required when it
    /// is created.
    /// </summary>
    private class Migration
    {
        public required string Version { get; set; }
        public required string Description { get; set; }
        public required string Sql { get; set; }
    }
}

/*
 * Base for the repositories: it holds the injected connection factory and offers Conn(), which
 * returns a new connection for the caller to dispose.
 */
using System.Data;
using PelteDor.Domain.Interfaces;

namespace PelteDor.Infrastructure.Repositories;

public abstract class BaseRepository
{
    protected readonly IDbConnectionFactory _connectionFactory;

    protected BaseRepository(IDbConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    protected IDbConnection Conn() => _connectionFactory.CreateConnection();
}

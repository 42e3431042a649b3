/*
 * Abstracts the creation of ADO.NET IDbConnection objects behind one synchronous method.
 */
using System.Data;

namespace PelteDor.Domain.Interfaces;

public interface IDbConnectionFactory
{
    IDbConnection CreateConnection();
}

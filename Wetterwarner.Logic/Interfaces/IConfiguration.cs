/*
 * Supplies the database file path and the server bearer token.
 */
namespace Wetterwarner.Logic.Interfaces
{
    public interface IConfiguration
    {
        string DatabasePath { get; }
        string Token { get; }
    }
}

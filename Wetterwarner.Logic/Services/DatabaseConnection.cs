/*
 * Holds one SQLite connection, opened on first use, and serializes every use of it behind a single
 * lock.
 */
using SQLite;
using System;
using Wetterwarner.Logic.Interfaces;
using Wetterwarner.Logic.Model;

namespace Wetterwarner.Logic.Services
{
    internal class DatabaseConnection : IDatabaseConnection
    {
        readonly Lazy<SQLiteConnection> _instance;

        public DatabaseConnection(IConfiguration configuration)
        {
            // Opening the file and creating the SkiGebiet table happen once, when the first Do
            // reads Value.
            _instance = new Lazy<SQLiteConnection>(() =>
            {
                var db = new SQLiteConnection(configuration.DatabasePath);
                db.CreateTable<SkiGebiet>();
                return db;
            });
        }

        public void Do(Action<SQLiteConnection> action)
        {
            // The Lazy object doubles as the lock.
            lock (_instance)
            {
                action(_instance.Value);
            }
        }

        public T Do<T>(Func<SQLiteConnection, T> action)
        {
            lock (_instance)
            {
                return action(_instance.Value);
            }
        }
    }
}

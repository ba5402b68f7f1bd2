using SQLite;
using System;

namespace Wetterwarner.Logic.Interfaces
{
    /// <summary>
    /// Thread-safe wrapper around SQLiteConnection
    /// </summary>
    public interface IDatabaseConnection
    {
        void Do(Action<SQLiteConnection> action);
        /// <summary>
        /// The action runs while the lock is held; keep it short.
        /// </summary>
        T Do<T>(Func<SQLiteConnection, T> action);
    }
}

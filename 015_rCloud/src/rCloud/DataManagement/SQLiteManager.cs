/*
 * Base class for subclasses that work on one SQLite database file in local storage through a
 * single static connection shared by every instance and subclass. OpenConnection creates that
 * connection on its first call and runs the subclass table setup hook once. CloseConnection or
 * Dispose tears it down, so the next open builds a new one.
 */
using System;
using System.IO;
using rCloud.Common;
using rCloudMobile.Droid;
using SQLite;

namespace rCloud.DataManagement
{
    [Obsolete("Not in use")]
    public abstract class SQLiteManager : IDisposable
    {
        /// <summary>
        /// Static, so all instances share it; once it is set, OpenConnection returns it whatever
        /// file name later callers pass.
        /// </summary>
        static SQLiteConnection _connection;
        const string CLASSNAME = "SQLiteManager";

        protected bool TableExists<T>(SQLiteConnection connection)
        {
            lock (connection)
            {
                // Matches on the class name of T only and ignores any Table attribute, so a type
                // mapped to another table name is reported missing.
                return connection.CreateCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=?", typeof(T).Name).ExecuteScalar<string>() != null;
            }
        }

        protected virtual void InitializeSQLiteTables(SQLiteConnection connection)
        {
        }

        #region Connection
        protected SQLiteConnection OpenConnection(string dbFilename)
        {
            string dbPath = Path.Combine(FileHelpers.LocalStorageFolderPath, dbFilename);

            try
            {
                if (_connection == null)
                {
                    // FullMutex puts SQLite in serialized mode, so the one shared connection can
                    // be used from several threads.
                    _connection = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache, false);

                    if (_connection != null)
                    {
                        InitializeSQLiteTables(_connection);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged: the caller gets whatever _connection holds, which is
                // null if the constructor threw, or the open connection if table setup threw.
                App.LogDebugMessage($"SQLiteManager.OpenConnection(dbFilename:{dbFilename}) - Exception: {ex.Message}");
            }
            return _connection;
        }

        protected void CloseConnection()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection.Dispose();
                _connection = null;
            }
        }
        #endregion

        #region IDisposable Support
        bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposes the shared static connection and clears the field, so the next
                    // OpenConnection creates a fresh connection.
                    _connection?.Dispose();
                    _connection = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}

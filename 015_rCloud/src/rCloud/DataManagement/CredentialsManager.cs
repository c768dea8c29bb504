/*
 * Stores user credentials as UserCredential rows in an SQLite database named credentials.db in the
 * local storage folder, using the secure connection of its base class. The single Instance
 * supplies the file name and path. Its InitializeSQLiteTables override makes sure the
 * UserCredential table exists and records in SecureTablesAccessible whether that worked. Each
 * static operation checks the path, takes a one-slot async gate, opens the secure connection,
 * works under a lock on it, closes it and releases the gate, in that order. Rows are found by
 * ResourceName, and errors are logged and swallowed, so callers see null or nothing rather than an
 * exception.
 */
using LocalStorageAccess;
using rCloud.Common;
using rCloud.Model;
using rCloudMobile.Droid;
using SQLite;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace rCloud.DataManagement
{
    public sealed class CredentialsManager : SecureSQLiteManager
    {
        #region PRIVATE MEMBERS
        private static readonly CredentialsManager instance = null;
        private const string CLASSNAME = "CredentialsManager";
        // One credential operation at a time, from open to close, as they share one connection.
        private static readonly SemaphoreSlim _credentialsGate = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Filled by DatabasePath on its first read and reused afterwards.
        /// </summary>
        private string _databasepath;
        #endregion

        #region CONSTRUCTORS
        static CredentialsManager()
        {
            instance = new CredentialsManager();
        }

        private CredentialsManager()
        { }
        #endregion

        #region PUBLIC PROPERTIES
        public static CredentialsManager Instance
        {
            get { return instance; }
        }

        protected override string FileName
        {
            get { return "credentials.db"; }
        }

        protected override string DatabasePath
        {
            // Built once as the local storage folder combined with credentials.db, then cached.
            // Every operation below checks that it is non-empty before touching the database.
            get { return _databasepath ?? (_databasepath = Path.Combine(rCloud.Common.FileHelpers.LocalStorageFolderPath, Instance.FileName)); }
        }
        #endregion

        #region PROTECTED METHODS
        protected override void InitializeSQLiteTables(SQLiteConnection connection)
        {
            // The base runs first. This method then blocks the calling thread until the inherited
            // availability tasks finish or MaxMillisecondsToWaitForDecryption passes.
            base.InitializeSQLiteTables(connection);
            App.LogDebugMessage($"{CLASSNAME}.InitializeSQLiteTables()");
            bool tablesAccessible = false;
            if (connection != null)
            {
                try
                {
                    // On timeout WaitAll returns false and the table is not touched, so
                    // SecureTablesAccessible ends false. If a task faulted, WaitAll throws, and
                    // the catch below logs it with the same outcome.
                    if (Task.WaitAll(DatabaseAvailableTasksToWaitFor, MaxMillisecondsToWaitForDecryption))
                    {
                        tablesAccessible = TableExists<UserCredential>(connection);
                        if (!tablesAccessible)
                        {
                            connection.CreateTable<UserCredential>();
                            // The table is checked again after creation, so the flag reflects the
                            // real table state rather than just the fact that CreateTable
                            // returned.
                            tablesAccessible = TableExists<UserCredential>(connection);
                        }
                    }
                }
                catch (Exception ex)
                {
                    App.LogDebugMessage($"{CLASSNAME}.InitializeSQLiteTables - Exception while creating tables: {ex.Message}");
                }
            }
            // Set on every path: a null connection, a timeout or any exception leaves it false.
            SecureTablesAccessible = tablesAccessible;
            App.LogDebugMessage($"{CLASSNAME}.InitializeSQLiteTables - SecureTablesAccessible: {SecureTablesAccessible.ToString()}, DatabaseAvailableUnEncrypted: {DatabaseAvailableUnEncrypted.ToString()}");
        }
        #endregion

        #region INTERNAL METHODS
        internal async static Task AddCredentialAsync(UserCredential credentials)
        {
            App.LogDebugMessage($"{CLASSNAME}.AddCredentialAsync()");
            if (string.IsNullOrEmpty(Instance.DatabasePath))
            {
                App.LogDebugMessage($"{CLASSNAME}.AddCredentialAsync - Couldn't get credentials db path.");
                return;
            }

            await _credentialsGate.WaitAsync();
            SQLiteConnection secureConnection = null;
            try
            {
                // The gate keeps concurrent callers from using or closing the connection of
                // another call.
                secureConnection = await Instance.OpenSecureConnectionAsync();
                lock (secureConnection)
                {
                    // Upsert keyed on ResourceName: when no row has that name the object is
                    // inserted. Otherwise sqlite-net Update writes it, matching the stored row by
                    // the entity's primary key.
                    if (secureConnection.Table<UserCredential>().FirstOrDefault(u => u.ResourceName == credentials.ResourceName) == null)
                    {
                        secureConnection.Insert(credentials);
                    }
                    else
                    {
                        secureConnection.Update(credentials);
                    }
                }
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.AddCredentialAsync - Exception: {ex.Message}");
            }
            // Reached after success and after a caught exception alike, so the connection is
            // closed before the gate admits the next caller. If opening failed, the variable is
            // still null here.
            await Instance.CloseSecureConnectionAsync(secureConnection);
            _credentialsGate.Release();
            return;
        }

        internal async static Task<UserCredential> GetCredentialAsync(string resourceName)
        {
            App.LogDebugMessage($"{CLASSNAME}.GetCredentialAsync()");
            // Stays null when the path is empty, no row has this ResourceName, or any step throws.
            UserCredential credential = null;
            if (string.IsNullOrEmpty(Instance.DatabasePath))
            {
                App.LogDebugMessage($"{CLASSNAME}.GetCredentialAsync - Couldn't get credentials db path.");
                return credential;
            }

            await _credentialsGate.WaitAsync();
            SQLiteConnection secureConnection = null;
            try
            {
                secureConnection = await Instance.OpenSecureConnectionAsync();
                lock (secureConnection)
                {
                    credential = secureConnection.Table<UserCredential>().FirstOrDefault(u => u.ResourceName == resourceName);
                }
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.GetCredentialAsync - Exception: {ex.Message}");
                credential = null;
            }
            await Instance.CloseSecureConnectionAsync(secureConnection);
            _credentialsGate.Release();
            return credential;
        }

        internal async static Task RemoveCredentialAsync(string resourceName)
        {
            App.LogDebugMessage($"{CLASSNAME}.RemoveCredentialAsync()");
            if (string.IsNullOrEmpty(Instance.DatabasePath))
            {
                App.LogDebugMessage($"{CLASSNAME}.RemoveCredentialAsync - Couldn't get credentials db path.");
                return;
            }

            await _credentialsGate.WaitAsync();
            SQLiteConnection secureConnection = null;
            try
            {
                secureConnection = await Instance.OpenSecureConnectionAsync();
                lock (secureConnection)
                {
                    UserCredential savedCreds = secureConnection.Table<UserCredential>().FirstOrDefault(u => u.ResourceName == resourceName);
                    // Removing a name that is not stored does nothing and raises no error.
                    if (savedCreds != null)
                        secureConnection.Delete(savedCreds);
                }
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.RemoveCredentialAsync - Exception: {ex.Message}");
            }
            await Instance.CloseSecureConnectionAsync(secureConnection);
            _credentialsGate.Release();
            return;
        }

        internal async static Task RemoveAllAsync()
        {
            App.LogDebugMessage($"{CLASSNAME}.RemoveAllAsync()");
            if (string.IsNullOrEmpty(Instance.DatabasePath))
            {
                App.LogDebugMessage($"{CLASSNAME}.RemoveAllAsync - Couldn't get credentials db path.");
                return;
            }

            await _credentialsGate.WaitAsync();
            SQLiteConnection secureConnection = null;
            try
            {
                secureConnection = await Instance.OpenSecureConnectionAsync();
                lock (secureConnection)
                {
                    // Every credential row is removed, but the table itself remains.
                    secureConnection.DeleteAll<UserCredential>();
                }
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.RemoveAllAsync - Exception: {ex.Message}");
            }
            await Instance.CloseSecureConnectionAsync(secureConnection);
            _credentialsGate.Release();
            return;
        }
        #endregion
    }
}

/*
 * Base for subclasses that keep an SQLite database as an encrypted file and work on it decrypted
 * only while a connection is open. OpenSecureConnectionAsync decrypts the file through
 * DecryptDBAsync, opens the connection and runs the subclass table setup;
 * CloseSecureConnectionAsync closes it and re-encrypts through EncryptDBAsync. Two instance flags
 * carry state between these calls: DatabaseAvailableUnEncrypted tracks whether the file on disk is
 * plain, and IsAlreadyOpenConnectionToDatabase tracks whether a connection is open. Subclasses
 * supply the file name and path, and can check tables against their model types with TableExists
 * and TableColumnsValid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using LocalStorageAccess;
using rCloud.Common;
using rCloudMobile.Droid;
using SQLite;

namespace rCloud.DataManagement
{
    public abstract class SecureSQLiteManager
    {
        const string CLASSNAME = "SecureSQLiteManager";

        /// <summary>
        /// Belongs to each instance, like its database path and its open and decrypted flags.
        /// </summary>
        protected SQLiteConnection _secureConnection;

        protected abstract string FileName { get; }
        protected abstract string DatabasePath { get; }

        public bool SecureTablesAccessible { get; set; }
        public bool IsAlreadyOpenConnectionToDatabase { get; private set; }
        protected bool DatabaseAvailableUnEncrypted { get; private set; }

        protected Task[] DatabaseAvailableTasksToWaitFor
        {
            get
            {
                // Each read of this property starts a new task that spins on the flag and
                // completes only once DatabaseAvailableUnEncrypted turns true; the array holds
                // just that one task.
                Task waitForDatabaseToDecrypt = Task.Run(() => { do { } while (!DatabaseAvailableUnEncrypted); return; });
                return new Task[] { waitForDatabaseToDecrypt };
            }
        }

        protected bool TableExists<T>(SQLiteConnection connection)
        {
            bool tableExists;

            if (connection == null)
            {
                return false;
            }
            string tableName = "";
            TableAttribute tableAttribute = null;
            // Honours a Table attribute name so renamed tables are found, as
            // TableColumnsValid also does.
            tableAttribute = typeof(T).GetCustomAttributes(typeof(TableAttribute), true).FirstOrDefault() as TableAttribute;
            if (tableAttribute != null)
            {
                tableName = tableAttribute.Name;
            }
            else
            {
                tableName = typeof(T).Name;
            }
            // Locking on the connection object keeps this query apart from other code that locks
            // the same connection, including the close in CloseSecureConnectionAsync.
            lock (connection)
            {
                tableExists = connection.CreateCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=?", tableName).ExecuteScalar<string>() != null;
                return tableExists;
            }
        }

        /// <summary>
        /// Passes when every public property of T without an Ignore attribute has a column of the
        /// same name in the table; extra table columns do not fail it. Property names are compared
        /// as written, so a property whose column name differs from the property name counts as
        /// missing.
        /// </summary>
        protected bool TableColumnsValid<T>(SQLiteConnection connection)
        {
            bool tableColumnsValid;
            lock (connection)
            {
                tableColumnsValid = true;

                Type type = typeof(T);
                PropertyInfo[] typeProperties = type.GetProperties();
                List<string> propertyNames = new List<string>();

                var properties = typeProperties.Where(p => !Attribute.IsDefined(p, typeof(IgnoreAttribute)));
                var names = properties.Select(p => p.Name);
                var actualColumns = connection.GetTableInfo((type.GetCustomAttributes(typeof(TableAttribute), true).FirstOrDefault() as TableAttribute)?.Name ?? type.Name);
                foreach (var prop in names)
                {
                    // Example: properties Id and Name against columns Id, Name and Extra pass;
                    // against a table with only Id, Name is missing and the method returns false.
                    if (!actualColumns.Any(x => x.Name == prop))
                    {
                        return false;
                    }
                }
            }
            return tableColumnsValid;
        }

        /// <summary>
        /// Subclasses override this to build or check their tables; the base version only sets
        /// SecureTablesAccessible to false.
        /// </summary>
        protected virtual void InitializeSQLiteTables(SQLiteConnection connection)
        {
            SecureTablesAccessible = false;
        }

        protected async Task<SQLiteConnection> OpenSecureConnectionAsync()
        {
            App.LogDebugMessage($"{CLASSNAME}.OpenSecureConnectionAsync(secureDbPath FileName:{Path.GetFileName(DatabasePath)})");
            if (string.IsNullOrEmpty(DatabasePath))
            {
                return null;
            }
            // Returns the open connection without checking that decryption or the open ever
            // succeeded.
            if (IsAlreadyOpenConnectionToDatabase)
            {
                App.LogDebugMessage($"{CLASSNAME}.OpenSecureConnectionAsync - Already an open connection to the database: {Path.GetFileName(DatabasePath)}");
                return _secureConnection;
            }
            try
            {
                // Decryption has to come first, because the connection is opened on the same path
                // and needs a plain SQLite file there.
                bool dbAvailable = await DecryptDBAsync(DatabasePath);

                if (dbAvailable)
                {
                    _secureConnection = new SQLiteConnection(DatabasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache, false);

                    // The open flag is set before table setup, so if InitializeSQLiteTables
                    // throws, the catch below logs it and the connection is still returned.
                    IsAlreadyOpenConnectionToDatabase = _secureConnection != null;

                    if (_secureConnection != null)
                    {
                        InitializeSQLiteTables(_secureConnection);
                    }
                }
                else
                {
                    App.LogDebugMessage($"{CLASSNAME}.OpenSecureConnectionAsync - db not available unencrypted");
                }
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.OpenSecureConnectionAsync - Exception: {ex.Message}");
            }

            // Null covers an empty path, failed decryption, and an exception thrown before the
            // connection was created.
            return IsAlreadyOpenConnectionToDatabase ? _secureConnection : null;
        }

        /// <summary>
        /// The open flag is cleared at the end whatever EncryptDBAsync achieves; if encryption
        /// fails, DatabaseAvailableUnEncrypted stays true and the next DecryptDBAsync returns at
        /// once without decrypting.
        /// </summary>
        protected async Task CloseSecureConnectionAsync(SQLiteConnection secureConnection)
        {
            App.LogDebugMessage($"{CLASSNAME}.CloseSecureConnectionAsync(secureDbPath FileName:{Path.GetFileName(DatabasePath)})");

            // Nothing to close when no open has succeeded since the last close.
            if (!IsAlreadyOpenConnectionToDatabase)
            {
                App.LogDebugMessage($"{CLASSNAME}.CloseSecureConnectionAsync - trying to close already closed database: {Path.GetFileName(DatabasePath)}");
                return;
            }

            if (secureConnection != null)
            {
                lock (secureConnection)
                {
                    secureConnection.Close();
                    secureConnection.Dispose();
                }
                // Clears the local parameter, and the _secureConnection field when it holds this
                // disposed connection.
                if (_secureConnection == secureConnection)
                {
                    _secureConnection = null;
                }
                secureConnection = null;
            }

            // Encrypts only when this instance decrypted the file or let SQLite create it;
            // otherwise the file is left as it is.
            if (DatabaseAvailableUnEncrypted)
            {
                await EncryptDBAsync(DatabasePath);
            }
            else
            {
                App.LogDebugMessage($"{CLASSNAME}.CloseSecureConnectionAsync - no unencrypted database");
            }
            IsAlreadyOpenConnectionToDatabase = false;
        }

        /// <summary>
        /// Sets DatabaseAvailableUnEncrypted to match the file and normally returns its negation.
        /// Two early exits differ: when the flag is already false it returns false, and when the
        /// file is missing it sets the flag true and returns true.
        /// </summary>
        protected async Task<bool> EncryptDBAsync(string secureDbPath)
        {
            App.LogDebugMessage($"{CLASSNAME}.EncryptDBAsync({secureDbPath}) - started");
            if (string.IsNullOrEmpty(secureDbPath))
            {
                throw new ArgumentNullException("secureDbPath");
            }
            // The path must hold at least one directory separator, which the folder calculation
            // below relies on.
            if (!secureDbPath.Contains(Path.DirectorySeparatorChar.ToString()))
            {
                throw new ArgumentException("secureDbPath is not a valid file path");
            }

            if (!DatabaseAvailableUnEncrypted)
            {
                App.LogDebugMessage($"{CLASSNAME}.EncryptDBAsync - Database already encrypted: {Path.GetFileName(secureDbPath)}");
                return DatabaseAvailableUnEncrypted;
            }

            // Length - (Length - i) is simply i, the index of the last separator: for
            // /data/db/app.db3 the folder is /data/db.
            string databaseFolderPath = secureDbPath.Substring(0, secureDbPath.Length - (secureDbPath.Length - secureDbPath.LastIndexOf(Path.DirectorySeparatorChar)));
            if (!Directory.Exists(databaseFolderPath))
            {
                Directory.CreateDirectory(databaseFolderPath);
            }

            if (!File.Exists(secureDbPath))
            {
                // File will be created when the connection is opened
                return DatabaseAvailableUnEncrypted = true;
            }
            
            try
            {
                // If an unencrypted file exists, use that one to encrypt the databse
                if (File.Exists(secureDbPath))
                {
                    bool dbEncrypted = await FileEncryption.EncryptFileAsync(secureDbPath);
                    // A failed encryption leaves the flag true, so the method returns false; an
                    // exception also leaves it true.
                    DatabaseAvailableUnEncrypted = !dbEncrypted;
                }

            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.EncryptDBAsync - Exception: {ex.Message}");
            }

            return !DatabaseAvailableUnEncrypted;
        }

        /// <summary>
        /// Returns whether the file is now plain, as stored in DatabaseAvailableUnEncrypted; a call
        /// while that is already true returns true without touching the file.
        /// </summary>
        protected async Task<bool> DecryptDBAsync(string secureDbPath)
        {
            App.LogDebugMessage($"{CLASSNAME}.DecryptDBAsync({secureDbPath}) - started");
            if (string.IsNullOrEmpty(secureDbPath))
            {
                throw new ArgumentNullException("secureDbPath");
            }
            if (!secureDbPath.Contains(Path.DirectorySeparatorChar.ToString()))
            {
                throw new ArgumentException("secureDbPath is not a valid file path");
            }

            if (DatabaseAvailableUnEncrypted)
            {
                App.LogDebugMessage($"{CLASSNAME}.DecryptDBAsync - Database already available unencrypted: {Path.GetFileName(secureDbPath)}");
                return DatabaseAvailableUnEncrypted;
            }

            string folderPath = FileHelpers.GetFolderPathFromFIlePath(secureDbPath);

            // No file yet: make sure its folder exists and report the database available, since
            // opening the connection with the Create flag makes a new plain file.
            if (!File.Exists(secureDbPath))
            {
                if (!Directory.Exists(folderPath))
                {
                    string parentFolder = null;
                    // The folder is created directly and then again through the cross-platform
                    // folder object of its parent.
                    var folder = Directory.CreateDirectory(folderPath);
                    if (folder != null)
                    {
                        parentFolder = folder.Parent.FullName;
                    }

                    ICrossFolderInfo folderInfo = await FileHelpers.TryGetFolderFromPathAsync(parentFolder);
                    if (folderInfo != null)
                    {
                        await folderInfo.CreateFolderAsync(folderPath);
                    }
                }

                return DatabaseAvailableUnEncrypted = true;
            }
            
            try
            {
                if (File.Exists(secureDbPath))
                {
                    // On an exception the flag keeps its false value, so OpenSecureConnectionAsync
                    // opens nothing.
                    DatabaseAvailableUnEncrypted = await FileEncryption.DecryptFileAsync(secureDbPath);
                }

            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.DecryptDBAsync - Exception: {ex.Message}");
            }
            return DatabaseAvailableUnEncrypted;
        }

        protected TimeSpan MaxTimeSpanToWaitForDecryption { get; } = new TimeSpan(5000);
        protected int MaxMillisecondsToWaitForDecryption { get; } = 5000;
    }
}

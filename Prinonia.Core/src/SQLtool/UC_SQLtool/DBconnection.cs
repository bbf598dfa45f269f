using System;
using SQLtool.UC_SQLtool;
using Devart.Data.SQLite;
using System.IO;
using System.Data;

namespace SQLtool.UC_SQLtool {
    /// <summary>
    /// Holds the one SQLiteConnection for the whole tool, along with the file paths and the state
    /// of the optional attached metadata database.
    /// </summary>
    class DBconnection {
        private static DBconnection DBconn;
        private SQLiteConnection conn;
        private bool connectionOpen;
        private bool testDBattached;

        /// <summary>
        /// Metoden der kaldes for at initalisere/hente et DBconnection objekt. det er et singleton
        /// </summary>
        public static DBconnection getInstance() {
            if(DBconn == null) {
                DBconn = new DBconnection();
            }
            return DBconn;
        }
        private string DBfile = string.Empty;
        private string testDBfile = string.Empty;
        private string dBconnectErrorMsg = string.Empty;
        private string attachTestDBErrorMsg = string.Empty;


        //lukket constructor
        private DBconnection() {
            if(conn == null) {
                conn = new SQLiteConnection();
            }
        }

        /// <summary>
        /// Sætter filsti til database. kan kun blive kaldt såfremt databaseforbindelse er lukket
        /// </summary>
        /// <param name="dbFile">Sti til database</param>
        /// <returns>statusMsg hvis der skete noget fejl i opsætningen af forbindelsen</returns>
        public statusMsg setDBfile(string dbFile) {
            // File paths can only change while the connection is closed, since they are read only
            // when opening.
            if(conn.State == System.Data.ConnectionState.Open) {
                return statusMsg.ConnectionAlreadyOpen;
            }
            if(!String.IsNullOrWhiteSpace(dbFile) && File.Exists(dbFile)) {
                DBfile = dbFile.Trim();
                return statusMsg.DBFileOK;
            }
            DBfile = String.Empty;
            return statusMsg.DBFileMissing;
        }
        /// <summary>
        /// Sætter filsti til en "testTabellernes" database. kan kun blive kaldt såfremt databaseforbindelse er lukket
        /// </summary>
        /// <param name="testDBfile">Sti til "test" database</param>
        /// <returns>statusMsg hvis der skete noget fejl i opsætningen af forbindelsen</returns>
        public statusMsg setTestDBfile(string testDBfile) {
            if(conn.State == System.Data.ConnectionState.Open) {
                return statusMsg.ConnectionAlreadyOpen;
            }
            if(!String.IsNullOrWhiteSpace(testDBfile) && File.Exists(testDBfile)) {
                if(!String.IsNullOrWhiteSpace(DBfile)) {
                    // The main database can't also be the metadata database; only the new path is
                    // trimmed before the comparison.
                    if(DBfile == testDBfile.Trim()) {
                        return statusMsg.DBFileConflict;
                    }
                    this.testDBfile = testDBfile;
                    return statusMsg.TestDBOK;

                }
                // The main file has to be set first, or the conflict check above could not run.
                return statusMsg.DBFileNotSet;
            }
            this.testDBfile = String.Empty;
            return statusMsg.TestDBFileMissing;
        }

        /// <summary>
        /// Opretter forbindelsen til database/databaserne
        /// </summary>
        /// <returns>Returnere et statusMsg enum med fejlmeddelse eller status på databaseforbindelsen</returns>
        public statusMsg openDB() {
            if(conn.State == System.Data.ConnectionState.Open) {
                return statusMsg.ConnectionAlreadyOpen;
            }
            if(!String.IsNullOrWhiteSpace(DBfile)) {
                SQLiteConnectionStringBuilder connStringBuilder = new SQLiteConnectionStringBuilder();
                // Pooling is off so that Close really releases the database file.
                connStringBuilder.Pooling = false;
                connStringBuilder.DataSource = DBfile;

                conn.ConnectionString = connStringBuilder.ConnectionString;
                try {
                    conn.Open();
                    connectionOpen = true;
                }catch(SQLiteException e) {
                    connectionOpen = false;
                    dBconnectErrorMsg = e.Message;
                    return statusMsg.DBconnectError;
                }
                // The metadata database is attached by substituting its path into attachDBSQL; a
                // failed attach leaves the main connection open and returns attachTestDBError.
                if(!String.IsNullOrWhiteSpace(testDBfile)) {
                    SQLiteCommand command = conn.CreateCommand();
                    string sql = SQLtool.Default.attachDBSQL;
                    sql = sql.Replace("{dbPath}", testDBfile);
                    command.CommandText = sql;
                    try {
                        command.ExecuteNonQuery();
                        testDBattached = true;
                        return statusMsg.DBFileAndeTestDBConnected;
                    }
                    catch(SQLiteException e) {
                        testDBattached = false;
                        attachTestDBErrorMsg = e.Message;
                        return statusMsg.attachTestDBError;
                    }

                } else {
                    return statusMsg.DBfileConnected;
                }
            }
            return statusMsg.DBFileMissing;
        }

        /// <summary>
        /// Lukker og initaliserer databaseforbindelsen
        /// </summary>
        public statusMsg closeDB() {
            // Closing also clears both paths and the error messages, so setDBfile must be called
            // again before the next openDB.
            if(conn.State == System.Data.ConnectionState.Open) {
                conn.Close();
                // The same connection object is kept after Dispose; later state checks and opening
                // reuse it, and the singleton never creates a new one.
                conn.Dispose();
                DBfile = string.Empty;
                testDBfile = string.Empty;
                connectionOpen = false;
                testDBattached = false;
                dBconnectErrorMsg = string.Empty;
                attachTestDBErrorMsg = string.Empty;
                return statusMsg.DBClosed;
            }
            return statusMsg.DBIsClosed;
        }
        /// <summary>
        /// ja/nej om databaseforbindelsen er åben
        /// </summary>
        public bool ConnectionOpen {
            get { return connectionOpen; }
        }
        /// <summary>
        /// ja/nej om en "test" database er tilkoblet
        /// </summary>
        public bool TestDBattached {
            get { return testDBattached; }
        }
        /// <summary>
        /// databaseforbindelse fejl msg
        /// </summary>
        public string DBconnectErrorMsg {
            get { return dBconnectErrorMsg; }
        }
        /// <summary>
        /// AttachTest database fejl msg
        /// </summary>
        public string AttachTestDBErrorMsg {
            get { return attachTestDBErrorMsg; }
        }
        public enum statusMsg {
            DBFileOK,
            DBFileMissing,
            TestDBOK,
            DBFileNotSet,
            TestDBFileMissing,
            ConnectionAlreadyOpen,
            DBFileConflict,
            DBconnectError,
            DBFileAndeTestDBConnected,
            attachTestDBError,
            DBfileConnected,
            DBClosed,
            DBIsClosed
        }

        public SQLiteConnection getConnection { get { return conn; } }
    }
}

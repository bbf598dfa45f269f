/*
 * Records the on-disk structure of a delivery (its media, folders and files) as rows in the media,
 * foldersOnDisk and filesOnDisk tables. Unlike DocumentIndexRepo, it asks the session factory's
 * connection provider for a connection of its own instead of using the session's connection, and
 * keeps one transaction on it. Inserts are batched the same way: a commit after more than
 * commitInterval operations, an explicit Commit for the rest, then Dispose. Every row gets
 * sessionKey "1".
 */
using System;
using System.Data;
using System.IO;
using Prinonia.Common;
using Prinonia.Common.Log;
using Telvevio.Common;
using Telvevio.Common.Repository.NHibernate;

namespace Prinonia.PRINONIA.Repos
{
    public class PrinoniaStructureRepo : IDisposable
    {
        private IDbConnection connection;
        private IDbTransaction transaction;
        public PrinoniaStructureRepo(AViD aviD, int commitInterval)
        {
            var unitOfWork = (UnitOfWork) PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(aviD);
            connection = ((NHibernate.Engine.ISessionFactoryImplementor) unitOfWork.Session.SessionFactory).ConnectionProvider.GetConnection();
            transaction = connection.BeginTransaction();
            this.commitInterval = commitInterval;
            operationsSinceLastCommit = 0;
        }
        int operationsSinceLastCommit;
        int commitInterval;
        /// <summary>
        /// Stores the file name without its extension and the extension separately, with the dot,
        /// as FileInfo gives it: "data.csv" becomes "data" and ".csv". Size and last write time are
        /// stored as strings, with the time formatted by the current culture.
        /// </summary>
        public void AddFile(string mediaNumber, FileInfo fi)
        {
            string commandText = "INSERT INTO filesOnDisk(mediaNumber, relativePath, [fileName], extension, [size], [timestamp],sessionKey) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)";
            ExecuteNonQuery(connection, commandText,
                mediaNumber,
                AVMapping.GetRelativePath(fi.FullName),
                Path.GetFileNameWithoutExtension(fi.Name),
                fi.Extension,
                fi.Length.ToString(),
                fi.LastWriteTime.ToString(),
                "1");
        }
        /// <summary>
        /// di must not be a drive root, since di.Parent is null there and reading its FullName
        /// throws.
        /// </summary>
        public void AddFolder(string mediaNumber, DirectoryInfo di)
        {
            string drive = di.Root.ToString();
            // Paths are stored without the drive root. For example, "D:\AVID.SA.1\Docs" with root
            // "D:\" is stored as "AVID.SA.1\Docs" (on Linux "/x/AVID.SA.1/Docs" as "x/AVID.SA.1/Docs").
            string parentPath = di.Parent.FullName.Substring(drive.Length);
            string relativePath = di.FullName.Substring(drive.Length);
            string commandText = "INSERT INTO foldersOnDisk(mediaNumber, fullPath, folderName, parent, [timestamp], sessionKey) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)";
            ExecuteNonQuery(connection, commandText,
                mediaNumber,
                relativePath,
                di.Name,
                parentPath,
                di.LastWriteTime.ToString(),
                "1");
        }
        /// <summary>
        /// rootFolder joins the AVID full id and the media number with a dot, so id "X" and media
        /// "2" give "X.2"; the two flags are stored as the strings "True" or "False".
        /// </summary>
        public void AddMedia(string mediaNumber, DirectoryInfo di, AVMapping mapping,bool hasDocuments, bool hasTables)
        {
            string commandText = "INSERT INTO media (mediaNumber, rootFolder, drive, hasDocuments, hasTables, sessionKey) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)";
            ExecuteNonQuery(connection, commandText,
                mediaNumber,
                mapping.AVID.FullID + "." + mediaNumber,
                di.Root.ToString(),
                hasDocuments.ToString(),
                hasTables.ToString(),
                "1");
        }
        /// <summary>
        /// The connection argument creates the command, but the transaction always comes from the
        /// field, so it must be the same connection that transaction was begun on.
        /// </summary>
        private void ExecuteNonQuery(IDbConnection connection, string commandText, params object[] values)
        {
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = commandText;
                command.Transaction = transaction;
                for (int i = 0; i < values.Length; i++)
                {
                    IDbDataParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@p" + i;
                    // Null values are stored as empty strings, not as SQL NULL.
                    parameter.Value = values[i] ?? string.Empty;
                    command.Parameters.Add(parameter);
                }
                command.ExecuteNonQuery();
            }
            operationsSinceLastCommit++;
            // Checked after the insert: with commitInterval 50, rows 1 to 51 go into one
            // transaction.
            if (operationsSinceLastCommit > commitInterval)
            {
                Commit();
            }
        }
        public void Commit()
        {
            transaction.Commit();
            transaction.Dispose();
            transaction = connection.BeginTransaction();
            operationsSinceLastCommit = 0;
        }
        /// <summary>
        /// Disposes the current transaction without committing it, then releases the connection
        /// taken from the provider.
        /// </summary>
        public void Dispose()
        {
            transaction.Dispose();
            connection.Dispose();
        }
    }
}

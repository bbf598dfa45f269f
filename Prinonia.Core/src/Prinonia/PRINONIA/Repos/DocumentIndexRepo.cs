/*
 * Writes document index entries as rows of a documents table through raw ADO.NET commands on the
 * connection of a test-database unit of work. One transaction is open from construction on. Each
 * insert counts toward commitInterval, and once the count passes it the transaction is committed
 * and a new one begun. Callers must call Commit at the end to keep the last batch, then Dispose.
 */
using System;
using System.Data;
using Prinonia.Common;
using Telvevio.Common.Repository.NHibernate;

namespace Prinonia.PRINONIA.Repos
{
    public class DocumentIndexRepo : IDisposable
    {
        private IDbConnection connection;
        private IDbTransaction transaction;
        public DocumentIndexRepo(AViD aviD, int commitInterval)
        {
            var unitOfWork = (UnitOfWork) PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(aviD);
            connection = unitOfWork.Session.Connection;
            transaction = connection.BeginTransaction();
            this.commitInterval = commitInterval;
            operationsSinceLastCommit = 0;
        }

        int operationsSinceLastCommit;
        int commitInterval;

        public void AddDocument(Common.IngestActions.DocIndexEntry doc)
        {
            string commandText = "INSERT INTO documents(dID, medieNumber, relativePath, pID, originalFileName, originalExtension, archiveExtension, gmlXSD, sessionKey) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)";
            ExecuteNonQuery(commandText,
                Convert.ToString(doc.DocumentId),
                Convert.ToString(doc.MediaId),
                Convert.ToString(doc.DocumentFolder),
                doc.ParentId != null ? (object) doc.ParentId : DBNull.Value,
                doc.OriginalFileName,
                getFileExtension(doc.OriginalFileName),
                Convert.ToString(doc.SubmissionFileType),
                doc.GmlXsd == null ? (object) DBNull.Value : doc.GmlXsd,
                "1");
        }

        /// <summary>
        /// Returns the part from the last dot on, dot included: "scan.v2.pdf" gives ".pdf" and
        /// "README" gives an empty string. A null name throws.
        /// </summary>
        private String getFileExtension(String fileName)
        {
            int i = fileName.LastIndexOf(".");
            if(i >= 0)
            {
                return fileName.Substring(i);
            }
            return String.Empty;
        }

        private void ExecuteNonQuery(string commandText, params object[] values)
        {
            using(IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = commandText;
                command.Transaction = transaction;
                for (int i = 0; i < values.Length; i++)
                {
                    IDbDataParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@p" + i;
                    // A null value left by the caller is stored as an empty string, not as SQL
                    // NULL; pass DBNull.Value to get NULL.
                    parameter.Value = values[i] ?? string.Empty;
                    command.Parameters.Add(parameter);
                }
                command.ExecuteNonQuery();
            }
            operationsSinceLastCommit++;
            // The count is checked after the insert, so with commitInterval 100 the commit happens
            // on the 101st operation; with 0, every insert is committed.
            if(operationsSinceLastCommit > commitInterval)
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
        /// Disposes the open transaction without committing it.
        /// </summary>
        public void Dispose()
        {
            transaction.Dispose();
            connection.Dispose();
        }
    }
}

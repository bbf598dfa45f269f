/*
 * Inserts file index rows into an AViD's test database through the connection of the unit of work
 * that PrinoniaUowFactory supplies, keeping one transaction open at all times. Each insert goes
 * through ExecuteNonQuery, which commits and starts a new transaction once the insert count passes
 * commitInterval. The caller should call Commit after the last insert, because Dispose only
 * disposes the transaction and the connection.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;

using Telvevio.DomainEntities.FileIndex;

using Prinonia.Common;

using Telvevio.Common.Repository.NHibernate;
using System.Data;
using Telvevio.Common.ExtensionMethods;


namespace Prinonia.PRINONIA.Repos
{
    public class PrinoniaFileIndexRepo : IDisposable
    {
        IDbConnection connection { get; set; }
        IDbTransaction transaction;
        int operationsSinceLastCommit;
        int commitInterval;
        public PrinoniaFileIndexRepo(AViD aviD, int commitInterval)
        {
            UnitOfWork uow = (UnitOfWork)PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(aviD);
            connection = uow.Session.Connection;
            // BeginTransaction needs the session's connection to be open already.
            transaction = connection.BeginTransaction();
            this.commitInterval = commitInterval;

            this.operationsSinceLastCommit = 0;

        }
        public void AddFile(FileIndexEntry file)
        {
            // The media root gives the media number. Convert.ToInt16 throws OverflowException for
            // a number outside the Int16 range.
            string mediaRoot = file.FolderName.GetRootFolder();

            int mediaNumber = Convert.ToInt16(AViD.ExtractMediaNumber(mediaRoot));

            // Replace removes every occurrence of the root text in the folder name, not only a
            // leading one.
            string relativePath = file.FolderName.Replace(mediaRoot, string.Empty);

            // For a name such as a.b.txt, this gives a.b, and GetExtension gives .txt including
            // the dot.
            string filenameOnly = Path.GetFileNameWithoutExtension(file.FileName);

            string fileExt = Path.GetExtension(file.FileName);



            string insertCmd = "INSERT INTO files(mediaNumber, relativePath, [fileName], extension, md5, [timeStamp], sessionKey) VALUES (@mediaNumber, @relativePath, @fileName, @extension, @md5, @timeStamp, @sessionKey)";

            // Null values are stored as empty strings. The time stamp uses the invariant culture,
            // and sessionKey is always 1.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "@mediaNumber", mediaNumber },
                { "@relativePath", relativePath ?? string.Empty },
                { "@fileName", filenameOnly ?? string.Empty },
                { "@extension", fileExt ?? string.Empty },
                { "@md5", file.Md5 ?? string.Empty },
                { "@timeStamp", DateTime.Now.ToString(CultureInfo.InvariantCulture) },
                { "@sessionKey", 1 }
            };


            ExecuteNonQuery(insertCmd, parameters);



        }


        private void ExecuteNonQuery(string commandText, IDictionary<string, object> parameters)
        {
            using (IDbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = commandText;
                cmd.Transaction = transaction;
                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    IDbDataParameter parameter = cmd.CreateParameter();
                    parameter.ParameterName = pair.Key;
                    parameter.Value = pair.Value;
                    cmd.Parameters.Add(parameter);
                }
                cmd.ExecuteNonQuery();
            }
            operationsSinceLastCommit++;
            // The test is greater-than, so with commitInterval 1000 the commit happens on the
            // 1001st insert.
            if (operationsSinceLastCommit > commitInterval)
            {
                Commit();
            }
        }

        public void Commit()
        {
            transaction.Commit();
            transaction.Dispose();
            // A new transaction is begun at once so that the next insert always has one to join.
            transaction = connection.BeginTransaction();

            operationsSinceLastCommit = 0;
        }

        public void Dispose()
        {
            transaction.Dispose();
            connection.Dispose();
        }

    }
}

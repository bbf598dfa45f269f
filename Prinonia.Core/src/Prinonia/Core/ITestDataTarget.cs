/*
 * Contract for a table-based test data store that both produces and consumes command messages.
 * Tables are loaded by name and query, then read, edited and written back by row number and column
 * name.
 */
using JALMENIA.Remoting;

namespace Prinonia.Core
{
    public interface ITestDataTarget : ICommandMessageProducer, ICommandMessageConsumer
    {
        int GetRecordCount(string tableName);

        bool LoadTable(string tableName, string query,bool schemaOnly = false,bool writeable = true);

        object GetValue(string tableName, string columnName, int rowNumber);

        object[] GetRow(string tableName, int rowNumber);

        void AddRow(string tableName, params object[] args);

        void UpdateValue(string tableName, string columnName, int rowNumber, object value);

        void Update(string tableName);

        void CloseConnection();
    }


}

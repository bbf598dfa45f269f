using System.Data;

namespace Prinonia.Core
{
    /// <summary>
    /// Sent by a DataTarget: fill a table from Query (ChunkSize rows from Offset), write it back, or
    /// close.
    /// </summary>
    public class DataRequest : DataCommunique
    {
        public DataRequest(string tableName, RequestType requestType) : base(tableName, requestType) { }

        public int Offset { get; set; }
        public int ChunkSize { get; set; }
        public string Query { get; set; }
        public bool writeable { get; set; }
    }

    /// <summary>
    /// The DataSource's answer to a DataRequest of the same table and type.
    /// </summary>
    public class DataResponse : DataCommunique
    {
        public DataResponse(string tableName, RequestType requestType) : base(tableName, requestType) { }

        public DataSet Data { get; set; }
        public long RecordCount { get; set; }
        public bool Error { get; set; }
    }
}

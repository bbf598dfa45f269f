/*
 * Describes one table row: its values, its tuple number, and the start and length of a binary
 * segment.
 */
namespace Prinonia.Test.Structure
{
    //row
    public struct RowInfo
    {
        public string TableName;
        public string[] Values;
        public int TupleNumber;
        public long BinaryStartPos;
        public long BinaryLength;
    }
}

namespace ObtaLin
{
    /// <summary>
    /// Progress of an XCeedPack operation: how many of how many elements are done, the whole
    /// percent and the element being handled.
    /// </summary>
    public class ProgressInfoEvent
    {
        public ProgressInfoEvent(int percent, long numberDone, long total, string element)
        {
            Percent = percent;
            NumberDone = numberDone;
            Total = total;
            Element = element;
        }

        public int Percent { get; set; }
        public long NumberDone { get; set; }
        public long Total { get; set; }
        public string Element { get; set; }
    }
}

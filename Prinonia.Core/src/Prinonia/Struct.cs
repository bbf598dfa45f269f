namespace Prinonia
{
    //struct som används i b.la Xml modulen (indatafilen inläsning) 
    public struct PrinoniaColumn
    {
        public int medianumber;         //Kolumn stående på tabellen
        public string relativePath;     //Relativ path till tabellen.csv fil
        public string folder;           //Kolumn stående i tabel.csv
        public string colName;          //Kolumn stående i kolumn.csv
        public string colNumber;        //Kolumn nummer    
        public string colType;          //Typ av data som ska in i cellen
        public string nullAble;         //Ja eller Nej. Skall innehålla något.
    }

    /// <summary>
    /// Signature for handlers that open a document.
    /// </summary>
    public delegate void PrinoniaOpenDocDelegate(object Sender, PrinoniaOpenDocEventArgs args);

    /// <summary>
    /// Arguments of a request to open a document.
    /// </summary>
    public class PrinoniaOpenDocEventArgs : System.EventArgs
    {
    }


    /// <summary>
    /// iDEA interface for MDIParent. It declars that whoever implements interface
    /// should have specified properties.
    /// </summary>
    interface iDEA
    {
        void Send_Til_DEA_Start(string av);
        System.Windows.Forms.Control.ControlCollection Controls { get; }
        string Name { get; set; }

        System.Windows.Forms.DockStyle Dock { get; set; }

        System.Drawing.Point Location { get; set; }

        System.Drawing.Size Size { get; set; }


    }

    /// <summary>
    /// Selects which table the filter applies to, either documents or system files, each with or
    /// without a where clause.
    /// </summary>
    public enum tableFilter
    {
        documents,
        systemfiles,
        documentsWhere,
        systemfilesWhere
    }
}

/*
 * Declares the groups of test options, one class per test area, tagged with UILabels texts.
 * Defaults are set in constructors: the MD5 test and all table tests are on, except case
 * sensitivity. The drive list is filled from the machine's drives with every drive inactive.
 * TestSettings creates one instance of each group, so none starts null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Telvevio.Common.Reflection;
using System.IO;

namespace Prinonia.Common
{
    #region PrinoniaTests  
    /// <summary>
    /// Adds nothing to DocumentBaseSettings. It is a separate type from DocumentationTestSettings
    /// so each can carry its own label.
    /// </summary>
    [UILabels("Dokumenter")]
    public class DocumentTestSettings : DocumentBaseSettings //Illegal filetypes  , Blank pages , thumbnails, codecs
    {
        public DocumentTestSettings()
        {
        }
    }

    [UILabels("KontekstDokumentation")]
    public class DocumentationTestSettings : DocumentBaseSettings //Illegal filetypes  , Blank pages , thumbnails, codecs
    {
        public DocumentationTestSettings()
        {
        }
    }

    [UILabels("Struktur og filer")]
    public class FileIndexTestSettings
    {
        /// <summary>
        /// The MD5 test is on by default.
        /// </summary>
        public FileIndexTestSettings()
        {
            MD5Test = true;
        }

        [UILabels("MD5 Test")]
        public bool MD5Test { get; set; }
    }


    [UILabels("Tabeller")]
    public class TableTestSettings
    {
        /// <summary>
        /// CaseSensitivity is not set and so defaults to false.
        /// </summary>
        public TableTestSettings()
        {
            PrimaryKeyTest = true;
            ForeignKeyTest = true;
            Active = true;
        }

        [UILabels("Aktiv testgruppe", "", "Master Switch")]
        public bool Active { get; set; }

        [UILabels("Primærnøgletest")]
        public bool PrimaryKeyTest { get; set; }

        [UILabels("Fremmednøgletest")]
        public bool ForeignKeyTest { get; set; }

        [UILabels("Case sensitivity")]
        public bool CaseSensitivity { get; set; }
    }
    #endregion PrinoniaTests

    [Serializable, UILabels("Aktive Drev")]
    public class DriveSettings
    {
        /// <summary>
        /// A new instance lists every drive of the current machine with Status false, so
        /// getActiveDrives returns an empty list until a status is set.
        /// </summary>
        public DriveSettings()
        {
            DriveList = new List<DriveStatus>();
            UpdateDrives();

        }
        
        [UILabels("Drev")]
        public List<DriveStatus> DriveList { get; set; }

        /// <summary>
        /// Rebuilds the list from scratch, so any drives previously marked active become inactive
        /// again.
        /// </summary>
        public void UpdateDrives()
        {
            DriveList.Clear();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                DriveList.Add(new DriveStatus(drive.Name, false));
            }
        }
        /// <summary>
        /// Returns names in list order. For example, C:\ active and D:\ inactive give just C:\.
        /// </summary>
        public List<string> getActiveDrives()  // skal returnere drev. baseret på settings
        {
            List<string> activeDrives=new List<string>();
            foreach (DriveStatus ds in DriveList)
            {
                if (ds.Status)
                    activeDrives.Add(ds.Drive);
            }
            return activeDrives;
        }

    }

    [Serializable]
    public class DriveStatus
    {
        public DriveStatus(string drive, bool status)
        {
            Drive = drive;
            Status = status;
        }

        /// <summary>
        /// Gives the type a parameterless constructor, which serializers such as XmlSerializer
        /// require.
        /// </summary>
        public DriveStatus()  // default constructor
        {
            Drive = "";
            Status = false;
        }

        public string Drive { get; set; }
        public bool Status { get; set; }
    }
}

namespace Prinonia.Common
{
    /// <summary>
    /// All settings of one AV test: one group per test area, the drives to look for media on,
    /// and which document context the document steps work on.
    /// </summary>
    public class TestSettings
    {
        /// <summary>
        /// DocumentsOrDocumentationContext is not set here and keeps its enum default.
        /// </summary>
        public TestSettings()
        {
            Documents = new DocumentTestSettings();
            Documentation = new DocumentationTestSettings();
            TableTest = new TableTestSettings();
            FileIndex = new FileIndexTestSettings();
            Drives = new DriveSettings();
        }

        public DocumentTestSettings Documents { get; set; }
        public DocumentationTestSettings Documentation { get; set; }
        public TableTestSettings TableTest { get; set; }
        public FileIndexTestSettings FileIndex { get; set; }
        public DriveSettings Drives { get; set; }

        public Prinonia.Test.Documents.ContextFlag DocumentsOrDocumentationContext { get; set; }
    }
}

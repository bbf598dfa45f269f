/*
 * Copies one archive version from the checked source drives into numbered data packs on a
 * network-shared destination drive, checks every copied file against its MD5 in fileIndex.xml, and
 * writes one job file per pack into the DEA job folder. Send_Til_DEA_Start checks the input and
 * passes the third dot-separated part of the folder name to Send_Til_DEA. Send_Til_DEA shares the
 * destination, checks the edition in the database, reads archiveIndex.xml and copies metadata,
 * checks free space, and then calls Skab_datapakker. Skab_datapakker and SplitFile share the open
 * source stream in the input field, and the two byte totals are compared after packing. Every step
 * reports through LOG, and LOGSave writes the log to disk whenever a run ends after the edition
 * check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml;

namespace Prinonia
{
    public partial class UC_DEA3 : UserControl, iDEA
    {
        /// <summary>
        /// Only read here. When true, the edition check, metadata copy and job-file writing are
        /// skipped, but data is still repacked into the shared folder.
        /// </summary>
        private bool debugMode;
        private string connectionString = "";
        private string MetadataDestPath = "";
        private string DEA3_jobFolder = "";
        private string AV_1007_Prefix = "";
        /// <summary>
        /// Source file currently being copied. Skab_datapakker opens it and SplitFile reads from
        /// its current position, so successive SplitFile calls for the fragments of one file
        /// continue where the previous call stopped.
        /// </summary>
        Stream input;
        /// <summary>
        /// Summed from the source folders in Send_Til_DEA and compared at the end of
        /// Skab_datapakker with AV_342_TotalBytesUsed, which counts the bytes read back from the
        /// copied fragments. A mismatch aborts before any job file is written.
        /// </summary>
        long AV_1007_TotalBytesUsed; // The total number of bytes used by AV (1007 struktur)
        long AV_342_TotalBytesUsed;  // The total number of bytes used by AV (342 struktur)
        /// <summary>
        /// Largest fragment and pack size in bytes. It is exactly 350 reads of the 2 MB buffer used
        /// in SplitFile (350 × 2,097,152 = 734,003,200), so a full fragment ends on a buffer
        /// boundary.
        /// </summary>
        long maxDPSize = 734003200;

        /// <summary>
        /// Prefix of every pack name and of the metadata folder name. It is the version number
        /// without padding; the pack number follows it as three digits.
        /// </summary>
        string DP_Head; // f.eks. 1043335
        string udgave; // f.eks "A"
        string udgaveDato; // f.eks. 20101105
        string AV_342 = "";
        /// <summary>
        /// Rebuilt by each Skab_datapakker run: one entry per finished pack, in creation order. The
        /// MD5 of each entry is filled in only after all copying and checks have succeeded.
        /// </summary>
        List<DP_info> DP_Info_List = new List<DP_info>();
        /// <summary>
        /// UNC root of the share made in Send_Til_DEA. All pack folders are created directly under
        /// it, so the copied data reaches the DEA side through the share.
        /// </summary>
        string sharedFolderUNCPath;
        string systemNavn;
        string periodeStart;
        string periodeSlut;
        string tidligereAfl;

        /// <summary>
        /// InitializeComponent must run first because the drive lists and the combo box are created
        /// there.
        /// </summary>
        public UC_DEA3()
        {
            InitializeComponent();
                        
            // Preselects the first edition letter so udgave is never empty when a run starts.
            PRINONIAUdgaveComboBox.SelectedIndex = 0;
            // Udfyld drev lister

            foreach (string drv in getDrives())
            {
                DEA_DriveCheckedListBox.Items.Add(drv);
                Dest_DriveCheckedListBox.Items.Add(drv);
            }
            
            // Kryds ud i kbox - fjerner samtidigt highlight
            for (int i=0;i<DEA_DriveCheckedListBox.Items.Count;i++)
            {
                // Adding items leaves them unchecked. Calling SetItemChecked here also clears the
                // highlight left by adding items, as the comment above says.
                DEA_DriveCheckedListBox.SetItemChecked(i, false);
            }

            // Kryds ud i kbox - fjerner samtidigt highlight
            for (int i = 0; i < Dest_DriveCheckedListBox.Items.Count; i++)
            {
                Dest_DriveCheckedListBox.SetItemChecked(i, false);
            }
            
            // Connection string, metadata root, job folder and archive prefix are read once. A
            // change in the settings only takes effect for a new instance of the control.
            connectionString = Prinonia.Properties.Settings.Default.DEA_MaryConnectionsString;
            MetadataDestPath = Prinonia.Properties.Settings.Default.DEA_MetadataPath;
            DEA3_jobFolder = Prinonia.Properties.Settings.Default.DEA_JobPath;
            AV_1007_Prefix = Prinonia.Properties.Settings.Default.AViD_Prefix;
        }
        /// <summary>
        /// Lists the root names, such as "C:\", of all logical drives except CD-ROM drives and
        /// drives of unknown type. These names are added unchanged to both checked lists and are
        /// later used as search roots and as the destination.
        /// </summary>
        private List<string> getDrives()
        {
            List<string> drives = new List<string>();
            string[] drv = System.IO.Directory.GetLogicalDrives();
            foreach (string drive in drv)
            {
                DriveInfo di = new DriveInfo(drive);
                // A drive that is not ready still passes this filter, because only the drive type
                // is read here.
                if (di.DriveType != DriveType.Unknown && di.DriveType != DriveType.CDRom)
                    drives.Add(di.Name);
            }
            return drives;
        }
        /// <summary>
        /// Queries WMI Win32_LogicalDisk by the device id built from the first character of the
        /// path, for example "E:" for "E:\data". Any failure, including an invalid letter, returns
        /// an empty string instead of throwing.
        /// </summary>
        private string getDriveSerialNumber(string drive)
        {
            string result = "";
            string sDrive = drive.Substring(0, 1);
            try
            {
                ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + sDrive + ":\"");
                disk.Get();
                result = disk["VolumeSerialNumber"].ToString();
            }
            catch
            {
                return "";
            }
            return result;
        }
        /// <summary>
        /// Always shares the root of the drive holding folderPath, not folderPath itself. The share
        /// name ends with the volume serial number, so each drive gets its own share name. For
        /// example, "E:\" with share name "DEA_mappe" becomes "DEA_mappe_" followed by the serial.
        /// If the serial lookup fails, the name ends in a bare underscore.
        /// </summary>
        private string ShareDrive(string folderPath, string shareName, string shareDescription, string kontoNavn)
        {
            string drevetsRod = folderPath.Substring(0,1) + @":\";
            string shareNavn = shareName + "_" + getDriveSerialNumber(folderPath);
            return ShareFolder(drevetsRod, shareNavn, shareDescription, kontoNavn);
        }
        /// <summary>
        /// Takes three steps: it adds an inherited NTFS full-control rule for kontoNavn, creates
        /// the share through WMI Win32_Share, and then replaces the share permissions with a single
        /// allow entry for that account. Any exception returns an empty string. Otherwise the
        /// result is the UNC path, returned only if it can be reached as a directory.
        /// </summary>
        private string ShareFolder(string folderPath, string shareName, string shareDescription, string kontoNavn)
        {
            string result;
            try
            {
                DirectoryInfo di = new DirectoryInfo(folderPath);
                // The new rule is added to the existing ACL rather than replacing it, so entries
                // already on the drive root are kept.
                DirectorySecurity PSDirectorySecurity = di.GetAccessControl();
                PSDirectorySecurity.AddAccessRule(new FileSystemAccessRule(kontoNavn, FileSystemRights.FullControl,
                   InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit,
                   AccessControlType.Allow));
                di.SetAccessControl(PSDirectorySecurity);

                ManagementClass mc = new ManagementClass("win32_share");
                ManagementBaseObject parm = mc.GetMethodParameters("Create");
                parm["Description"] = shareDescription;
                parm["Name"] = shareName;
                parm["Path"] = folderPath;
                parm["Type"] = 0x0;
                parm["MaximumAllowed"] = null;
                parm["Password"] = null;
                parm["Access"] = null;
                // WMI reports the result of Create as a return value, not as an exception, and
                // that value is not read. Whether the share works is decided by the
                // Directory.Exists check at the end.
                mc.InvokeMethod("Create", parm, null);

                // Translate throws if kontoNavn does not resolve to an account on this machine or
                // domain. The catch below then turns that into an empty result.
                SecurityIdentifier sid = (SecurityIdentifier)new NTAccount(kontoNavn).Translate(typeof(SecurityIdentifier));
                byte[] sidArray = new byte[sid.BinaryLength];
                sid.GetBinaryForm(sidArray, 0);
                ManagementObject trustee = new ManagementClass(new ManagementPath("Win32_Trustee"), null);
                trustee["Name"] = kontoNavn;
                trustee["SID"] = sidArray;
                ManagementObject ace = new ManagementClass(new ManagementPath("Win32_Ace"), null);
                ace["AccessMask"] = 2032127; //2032127 = Full control  //1245631 = Change  //1179817 = Read
                ace["AceFlags"] = AceFlags.ObjectInherit | AceFlags.ContainerInherit;
                ace["AceType"] = AceType.AccessAllowed;
                ace["Trustee"] = trustee;
                ManagementObject securityDescriptor = new ManagementClass(new ManagementPath("Win32_SecurityDescriptor"), null);
                securityDescriptor["ControlFlags"] = 4; //SE_DACL_PRESENT 
                securityDescriptor["DACL"] = new object[] { ace };
                // Looks up the share just created by name, so the share permissions are applied to
                // it even if it already existed before this call.
                ManagementObject objShare = new ManagementObject(mc.Path + ".Name='" + shareName + "'");
                objShare.InvokeMethod("SetShareInfo", new object[] { Int32.MaxValue, shareDescription, securityDescriptor });
            }
            catch
            {
                return "";
            }
            // For example, with share name "DEA_mappe_X" on machine PC1 the result is
            // \\PC1\DEA_mappe_X. Callers treat an empty string as failure.
            result = @"\\" + System.Environment.MachineName.ToString() + @"\" + shareName ;
            if (Directory.Exists(result))
                return result;
            else
                return "";
        }

        /// <summary>
        /// One piece of a source file as planned by Skab_datapakker. filename is the source path,
        /// with ".000", ".001" or ".end" appended when the file is split. newFilename is filled
        /// when the piece is copied, and MD5TestSplitFiles then reads that copy back.
        /// </summary>
        public class fragment_info
        {
            public string filename;
            public string newFilename;
            public long fileLength;
        }
        /// <summary>
        /// State of one data pack while it is filled and after it is closed. DP is the pack name,
        /// DP_FullPath its folder under the share, and iniFileName the name of its job file.
        /// </summary>
        public class DP_info
        {
            public string DP;
            public string DP_FullPath;
            public string iniFileName;
            public string MD5;
            /// <summary>
            /// count is the number of data bytes in the pack. slack grows by 2 KB for every
            /// fragment placed in it, and both are used by the rollover test in Skab_datapakker.
            /// </summary>
            public long count;
            public long slack;
        }
       
        /// <summary>
        /// Writes the INI-style job file for one pack. The AV and UDGAVE sections come from the
        /// fields set in Send_Til_DEA, UdgaveInfo is read directly from the comment box, and the
        /// DATAPAKKE section comes from dp_info. The file is written to destFileName as plain text,
        /// overwriting any file already there.
        /// </summary>
        private void SkabJobfil(DP_info dp_info, string destFileName)
        {
            // The hidden RichTextBox is only a text buffer. SaveFile with PlainText writes its
            // lines to the file.
            RichTextBox myTextBox = new RichTextBox { Visible = false, WordWrap = false };
            myTextBox.AppendText("[STATUS]\n");
            myTextBox.AppendText("DEA_STATUS=\n");
            myTextBox.AppendText("DEA_Fejlmelding=\n");
            myTextBox.AppendText("\n");
            myTextBox.AppendText("[AV]\n");
            myTextBox.AppendText("AV_NR=" + AV_342 + "\n");
            myTextBox.AppendText("Systemnavn=" + systemNavn + "\n");
            myTextBox.AppendText("AVStartDato=" + periodeStart + "\n");
            myTextBox.AppendText("AVSlutDato=" + periodeSlut + "\n");
            myTextBox.AppendText("AflType=Ukendt\n");
            myTextBox.AppendText("TidligereAfl=" + "\n");
            myTextBox.AppendText("RegelsaetNr=11\n");
            myTextBox.AppendText("\n");
            myTextBox.AppendText("[UDGAVE]\n");
            myTextBox.AppendText("Udgave=" + udgave + "\n");
            myTextBox.AppendText("UdgaveDato=" + udgaveDato + "\n");
            myTextBox.AppendText("UdgaveFormaal=1\n");
            myTextBox.AppendText("UdgaveType=0\n");
            myTextBox.AppendText("UdgaveInfo=" + UdgaveTextBox.Text + "\n");
            myTextBox.AppendText("UdgaveBaseretPaa=" + "\n");
            myTextBox.AppendText("\n");
            myTextBox.AppendText("[DATAPAKKE]\n");
            myTextBox.AppendText("InifilNavn=" + dp_info.iniFileName + "\n");
            myTextBox.AppendText("Datapakke_Sti=" + dp_info.DP_FullPath + "\n");
            myTextBox.AppendText("MedieID=" + dp_info.DP + "\n");
            // Sizes are written in whole MB, rounded up. For example, count 734,003,200 gives 700,
            // and a slack of 20,480 bytes gives 0.0195, which is written as 1.
            myTextBox.AppendText("Datapakke_Str=" + Math.Ceiling(dp_info.count / (1024.0 * 1024.0)).ToString() + "\n");
            myTextBox.AppendText("Datapakke_Slack=" + Math.Ceiling(dp_info.slack / (1024.0 * 1024.0)).ToString() + "\n");
            myTextBox.AppendText("Datapakke_STATUS=3\n");
            myTextBox.AppendText("MD5=" + dp_info.MD5 + "\n");
            myTextBox.AppendText("MD5_STATUS=3\n");
            myTextBox.AppendText("ISO9660_STATUS=3\n");
            myTextBox.AppendText("METADATA_STATUS=3\n");
            myTextBox.AppendText("Sti_STATUS=" + "\n");
            myTextBox.AppendText("\n");
            myTextBox.AppendText("[MEDIE]\n");
            myTextBox.AppendText("ISO_IMG_FYSMID=" + "\n");
            myTextBox.AppendText("ISO_IMG_STATUS=" + "\n");
            myTextBox.AppendText("DVD1_Fejlmelding=" + "\n");
            myTextBox.AppendText("DVD1_STATUS=" + "\n");
            myTextBox.AppendText("DVD1_FYSMID=" + "\n");
            myTextBox.AppendText("DVD1_MAGASIN_STATUS=" + "\n");
            myTextBox.AppendText("DVD2_Fejlmelding=" + "\n");
            myTextBox.AppendText("DVD2_STATUS=" + "\n");
            myTextBox.AppendText("DVD2_FYSMID=" + "\n");
            myTextBox.AppendText("DVD2_MAGASIN_STATUS=" + "\n");
            myTextBox.AppendText("KRYPTERINGS_STATUS=" + "\n");
            myTextBox.SaveFile(destFileName, RichTextBoxStreamType.PlainText);
        }
        /// <summary>
        /// Returns the top-level folders on the checked source drives whose names are the given
        /// prefix and number, a dot, and an integer. For example, "AVID.SA.18000" becomes
        /// "AVID.SA.18000.", and the folder "AVID.SA.18000.1" is kept because the rest of its name,
        /// "1", parses as an integer. Only the roots of the checked drives are searched, and no
        /// subfolders.
        /// </summary>
        private List<string> get_1007_DPList(string AVID_SA)
        {
            //Finder 1007 DP mappelister (kun rene/egentlige DP mapper) på alle checked drive og returnerer i en liste.
            AVID_SA += ".";
            // Returns an empty list if no match is found. Send_Til_DEA then stops because it finds
            // no first medium.
            List<string> DPList = new List<string>();
            foreach (object aktivtDrev in DEA_DriveCheckedListBox.CheckedItems)
            {
                string[] mapperKnytTilAVID = System.IO.Directory.GetDirectories((string)aktivtDrev);
                foreach (string s in mapperKnytTilAVID)
                {
                    int resultForParseFunctionen;
                    // The length test comes before Substring, so a folder named exactly
                    // "AVID.SA.18000." is skipped instead of throwing. The Substring starts at the
                    // prefix length of the bare folder name, so the name is expected to begin with
                    // the prefix.
                    if (s.Contains(AVID_SA) && 
                        System.IO.Path.GetFileName(s).Length - AVID_SA.Length > 0 && 
                        Int32.TryParse(System.IO.Path.GetFileName(s).Substring(AVID_SA.Length, System.IO.Path.GetFileName(s).Length - AVID_SA.Length), out resultForParseFunctionen))
                        DPList.Add(s);
                }
            }
            return DPList;
        }
        #region CopyMetadata
        /// <summary>
        /// Copies the Indices, ContextDocumentation and Schemas subtrees of the first media folder
        /// into the metadata root, under the version number, edition and first pack name. It
        /// returns false when the user declines to overwrite, when a folder is missing, or when any
        /// copy throws. Each failure shows its own message, which is why the caller only logs.
        /// </summary>
        private bool CopyMetadata(string firstMediaPath)
        {
            //Check to see if the folder exists, copy metadata.
            if (!System.IO.Directory.Exists(MetadataDestPath))
            {
                MessageBox.Show("Sti til metadata '" + MetadataDestPath + "' ikke fundet!");
                return false;
            }
            string metadata_destination_folder;
            // For example, version "00018000", edition "A" and pack head "18000" give
            // <MetadataDestPath>\00018000\A\18000001.
            metadata_destination_folder = Path.Combine(MetadataDestPath, AV_342 + "\\" + udgave + "\\" + DP_Head + "001");
            if (Directory.Exists(metadata_destination_folder))
            {
                // Answering Yes deletes the existing folder and everything under it before copying
                // starts, so an earlier metadata copy for the same edition cannot be mixed with
                // this one.
                if (MessageBox.Show("Metadata eksisterer for " + metadata_destination_folder + "!\nSkal metadata slettes og kørsel herefter fortsætte?", "Information", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    MessageBox.Show("Sletter metadatamappen " + metadata_destination_folder + " og fortsætter kørsel");
                    Directory.Delete(metadata_destination_folder, true);
                }
                else
                {
                    return false;
                }

            }
            // All three folders must exist under the first media folder, otherwise nothing is
            // copied.
            if (Directory.Exists(Path.Combine(firstMediaPath, "Indices")) && Directory.Exists(Path.Combine(firstMediaPath, "ContextDocumentation")) && Directory.Exists(Path.Combine(firstMediaPath, "Schemas")))
            {
                try
                {
                    // Bruger foreach pga at directories nok indeholder en mind sub. directories som skal bevares.

                    // Files inde i Indices folderen og subfoldere
                    foreach (string dirPath in Directory.GetDirectories(firstMediaPath, "Indices.*", SearchOption.AllDirectories))
                    {
                        foreach (string filePath in Directory.GetFiles(dirPath))
                        {
                            // Substring(3) drops a three-character drive root such as "E:\". The
                            // copy therefore keeps the full folder path from the media folder
                            // down. For example, E:\AVID.SA.18000.1\Schemas\localShared becomes
                            // <destination>\AVID.SA.18000.1\Schemas\localShared.
                            string s = Path.Combine(metadata_destination_folder, dirPath.Substring(3, dirPath.Length - 3));
                            Directory.CreateDirectory(s);
                            File.Copy(filePath, Path.Combine(s, Path.GetFileName(filePath)));
                        }
                    }

                    // Files inde i ContextDocumentation og subfoldere
                    foreach (string dirPath in Directory.GetDirectories(Path.Combine(firstMediaPath, "ContextDocumentation"), "*.*", SearchOption.AllDirectories))
                    {
                        foreach (string filePath in Directory.GetFiles(dirPath))
                        {
                            string s = Path.Combine(metadata_destination_folder, dirPath.Substring(3, dirPath.Length - 3));
                            Directory.CreateDirectory(s);
                            File.Copy(filePath, Path.Combine(s, Path.GetFileName(filePath)));
                        }
                    }

                    // Files inde i Schemas folder og subfoldere
                    foreach (string dirPath in Directory.GetDirectories(Path.Combine(firstMediaPath, "Schemas"), "*.*", SearchOption.AllDirectories))
                    {
                        foreach (string filePath in Directory.GetFiles(dirPath))
                        {
                            string s = Path.Combine(metadata_destination_folder, dirPath.Substring(3, dirPath.Length - 3));
                            Directory.CreateDirectory(s);
                            File.Copy(filePath, Path.Combine(s, Path.GetFileName(filePath)));
                        }
                    }

                }
                catch (Exception ex)
                {
                    // File.Copy without overwrite throws if a target file already exists. Any copy
                    // error ends here, and files copied before the error stay in place.
                    MessageBox.Show(ex.Message);
                    return false;
                }
            }
            else
            {
                MessageBox.Show("En eller flere manglende 1007 mapper!");
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Sends the current log text to SA_Print for printing.
        /// </summary>
        private void log_print_button_Click(object sender, EventArgs e)
        {

            SA_Print.SA_DocumentPrint SA_DocumentPrint = new SA_Print.SA_DocumentPrint();
            SA_DocumentPrint.PrintTekst(DEA_LOG_REdit);
        }
        /// <summary>
        /// The suggested file name includes the version number once a run has set AV_342. Month and
        /// day are not zero-padded. The log is saved as RTF, so its formatting is kept.
        /// </summary>
        private void log_save_as_button_Click(object sender, EventArgs e)
        {
            //Gem LOG fil
            if (AV_342 == "")
                saveFileDialog1.FileName = "DEA Log_" + System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + ".rtf";
            else
                saveFileDialog1.FileName = "DEA Log for " + AV_342 + "_" + System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + ".rtf";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                DEA_LOG_REdit.SaveFile(saveFileDialog1.FileName, RichTextBoxStreamType.RichText);
                MessageBox.Show("Gemt som: " + saveFileDialog1.FileName);
            }
        }
        /// <summary>
        /// Toggles the check of the clicked item, so one click checks or unchecks a source drive.
        /// Several source drives may be checked at once.
        /// </summary>
        private void DEA_DriveCheckedListBox_Click(object sender, EventArgs e)
        {
            if (DEA_DriveCheckedListBox.SelectedIndex > -1)
            {
                bool result = DEA_DriveCheckedListBox.GetItemChecked(DEA_DriveCheckedListBox.SelectedIndex);
                DEA_DriveCheckedListBox.SetItemChecked(DEA_DriveCheckedListBox.SelectedIndex, !result);
            }
        }
        /// <summary>
        /// Writes one line to the on-screen log.
        /// </summary>
        private void LOG(string MSG)
        {
            //UI interne LOG metode
            DEA_LOG_REdit.AppendText(MSG + "\n");
            // The whole transfer runs on the UI thread, so pumping messages here lets the log and
            // the progress bar repaint during long copies.
            Application.DoEvents();
        }
        /// <summary>
        /// Builds a map from each file path in fileIndex.xml to its MD5. The path is foN and fiN
        /// joined and upper-cased, for example "AVID.SA.18000.1\TABLES\TABLE1\TABLE1.XML". It
        /// returns null on a missing file, on a duplicate path, which makes Add throw, or on an md5
        /// value that comes before its foN and fiN.
        /// </summary>
        private SortedList<string, string> ReadFileIndex(string fileIndexSti)
        {
            // Returnerer en liste med alle AV 1007 filliste indgange - læs fra indices\fileIndex.xml
            // F.eks. hvis der specificeres ...\2013\2013.12_ReleaseA...\AVID.DGI.00148130\AVID.SA.00148130.10\indices\fileIndex.xml vil der blive udfyldt med alle filer der står listet i m filen og dermed results i at der kan kontrolleres om alle filer inkluderes.
            // Returnerer null ved fejl.
            string ElementNavn = null;
            // These three hold the text of the current entry. They are cleared after each md5, so
            // every entry must list its foN and fiN before its md5.
            string fons = null;
            string fins = null;
            string md5s = null;

            if (!File.Exists(fileIndexSti))
            {
                MessageBox.Show("fileIndex.xml ikke fundet: " + fileIndexSti);
                return null;
            }

            SortedList<string, string> DpFilListe = new SortedList<string, string>();
            // The stream is opened outside the try block and closed only on the success path.
            FileStream MyFileStream = new FileStream(fileIndexSti, FileMode.Open, FileAccess.Read);
            XmlReader reader = new XmlTextReader(MyFileStream) { XmlResolver = null };
            
            try
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // The names are matched case-sensitively. Other elements do not change
                            // ElementNavn, so their text is compared against the last name seen.
                            if (reader.Name.Equals("foN"))
                                ElementNavn = "fon";
                            else if (reader.Name.Equals("fiN"))
                                ElementNavn = "fin";
                            else if (reader.Name.Equals("md5"))
                                ElementNavn = "md5";
                            break;
                        case XmlNodeType.Text:
                            // A text node that comes before any of the three elements leaves
                            // ElementNavn null. The Equals call then throws, and the catch below
                            // returns null.
                            if (ElementNavn.Equals("fon"))
                                fons = reader.Value;
                            else if (ElementNavn.Equals("fin"))
                                fins = reader.Value;
                            else if (ElementNavn.Equals("md5"))
                            {
                                md5s = reader.Value;
                                if (fons != null && fins != null && md5s != null)
                                {
                                    // Keys are upper-cased so they match the upper-cased source
                                    // paths built in Skab_datapakker for the MD5 lookup.
                                    DpFilListe.Add((Path.Combine(fons, fins)).ToUpper(), md5s);
                                    fons = null;
                                    fins = null;
                                    md5s = null;
                                    ElementNavn = null;
                                }
                                else
                                {
                                    MessageBox.Show("Fejl i forb. med indlæsning af elementer fra fileIndex - foN != null && fiN != null && md5  - Element:" + reader.Value.ToString());
                                    return null;
                                }
                            }
                            break;
                    }
                }
            }
            catch
            {
                MessageBox.Show("Fejl i forb. med indlæsning af elementer fra fileIndex - Element:" + reader.Value.ToString());
                return null;
            }
            MyFileStream.Close();
            return DpFilListe;
        }

        /// <summary>
        /// Checks that a source drive is checked, that the selected destination exists, and that
        /// the job folder exists and is writable. It then checks that the folder name in AV has at
        /// least three dot-separated parts, the first being "AVID" in any case. For example,
        /// "...\AVID.SA.18000" passes "18000" on to Send_Til_DEA.
        /// </summary>
        public void Send_Til_DEA_Start(string AV)
        {
            // Checker data og kalder Send_Til_DEA(..)

            if (this.DEA_DriveCheckedListBox.CheckedItems.Count == 0)
            {
                MessageBox.Show("Vælg et eller flere drev hvorpå de(n) ønskede AV mappe(r) ligger på!");
                return;
            }

            // The destination is the selected item, not the checked one.
            // Dest_DriveCheckedListBox1_Click keeps the two the same when the user clicks.
            if (!Directory.Exists(Dest_DriveCheckedListBox.GetItemText(Dest_DriveCheckedListBox.SelectedItem)))
            {
                MessageBox.Show("Manglende angivelse af valid destination!");
                return;
            }

            // Creating and deleting a test file proves write access before any share or data is
            // made, so a run does not fail only when it reaches the job files.
            if (!Directory.Exists(DEA3_jobFolder))
            {
                MessageBox.Show("Kunne ikke finde DEA Jobmappe: " + DEA3_jobFolder);
                return;
            }
            try
            {
                // Check for whether the user have access to DEA folder and write rights.
                using (StreamWriter w = File.CreateText(Path.Combine(DEA3_jobFolder, "inifiltest.txt")))
                {
                    w.Close();
                }
                File.Delete(Path.Combine(DEA3_jobFolder, "inifiltest.txt"));

            }
            catch(Exception ex)
            {
                MessageBox.Show("Kunne ikke tilgå DEA Jobmappe: " + DEA3_jobFolder + "\n" + ex.Message);
                return;
            }

            string originalAVSti = Path.GetFileName(AV);
            string[] opdeltMappe = originalAVSti.Split('.');
            if (opdeltMappe.Length == 0)
            {
                MessageBox.Show("Manglende angivelse af AV mappe!");
                return;
            }
            if (opdeltMappe.Length < 3)
            {
                MessageBox.Show("'" + originalAVSti + "' er ikke en valid AV jvf Bekendtgørelse 1007!");
                return;
            }
            if (opdeltMappe[0].ToUpper() != "AVID")
            {
                MessageBox.Show("'" + originalAVSti + "' er ikke en valid AV jvf Bekendtgørelse 1007!");
                return;
            }
            // Only the number part is passed on. The prefix comes back from the AViD_Prefix
            // setting, so the middle part of the folder name is not used.
            string AV_som_nr = opdeltMappe[2];
            Send_Til_DEA(AV_som_nr, Dest_DriveCheckedListBox.GetItemText(Dest_DriveCheckedListBox.SelectedItem));
        }
        /// <summary>
        /// Copies every file under the subfolders of the media folders into packs of at most
        /// maxDPSize bytes. Files larger than that are split into fragments. Each copied file is
        /// checked against fileIndex.xml, and then an MD5 and a job file are made for each pack. It
        /// returns false at the first failure. Data and job files written before that point stay in
        /// place, as the caller's message states.
        /// </summary>
        public bool Skab_datapakker(List<string> dp_1007_List, string firstMediaPath)
        {
            //Læs archiveindex og find listen med filer
            string p = Path.Combine("Indices", "fileIndex.xml");
            string fileIndexSti = Path.Combine(firstMediaPath, p);
            SortedList<string, string> fileIndexList = ReadFileIndex(fileIndexSti);
            if (fileIndexList == null)
                return false;
            // A working copy of the index. Each verified file is removed from it, so anything left
            // over at the end was listed in the index but never found on disk.
            SortedList<string, string> fileIndexMD5List = new SortedList<string, string>(fileIndexList);

            //for overskuelighed skabes tom liste til at holde DP tilhørende fileIndex listen med filer.
            DP_Info_List.Clear();

            DP_info dp_info = new DP_info();
            // Number of the pack being filled. It starts at 1, and the first pack name is padded
            // directly to three digits.
            int lastDPnrDone = 1;
            
            // For example, DP_Head "18000" gives the first pack "18000001".
            dp_info.DP = DP_Head + lastDPnrDone.ToString().PadLeft(3, '0'); // Forste med udfyldning
            dp_info.DP_FullPath = System.IO.Path.Combine(sharedFolderUNCPath, dp_info.DP);
            // For the first pack, version "00018000" and edition "A" give "00018000A18000001.ini".
            // The pack name is longer than three characters, so the padding changes nothing.
            dp_info.iniFileName = AV_342 + udgave + dp_info.DP.PadLeft(3, '0') + ".ini"; 
            dp_info.count = 0;
            dp_info.slack = 0;

            // Used only for numbering the packs after the first one.
            SA_NummerKonvertering SA_NummerKonvertering = new SA_NummerKonvertering();


            // Læs DP mappe listen 
            for (int i = 0; i < dp_1007_List.Count; i++)
            {
                // AllDirectories returns every folder below the media folder but not the media
                // folder itself. The files of each folder are handled in one pass.
                foreach (string dirPath in System.IO.Directory.GetDirectories(dp_1007_List[i], "*.*", SearchOption.AllDirectories))
                {
                    // Progress advances once per media folder. For example, with 4 folders it
                    // shows 0, 25, 50 and 75 while copying, and Send_Til_DEA sets 100 at the end.
                    progressBar1.Value = (int)(((double)i / (double)dp_1007_List.Count) * 100);
                    //Opbyg DP mapper og overfør datafilerne til hvert DP
                    string[] fileList = System.IO.Directory.GetFiles(dirPath);

                    // If empty folder, skip to next folder ...
                    if (fileList.Length == 0)
                    {
                        // An empty source folder is recreated inside the current pack with its
                        // path below the drive root, so the empty folder is kept in the copy.
                        DirectoryInfo directoryInfo = new DirectoryInfo(dirPath);
                        DriveInfo MyDriveInfo = new DriveInfo(directoryInfo.Root.FullName);
                        System.IO.Directory.CreateDirectory(Path.Combine(dp_info.DP_FullPath, dirPath.Substring(MyDriveInfo.Name.Length)));
                        continue;
                    }

                    foreach (string fileName in fileList)
                    {
                        List<fragment_info> fileFragmentList = new List<fragment_info>();
                        FileInfo fi = new FileInfo(fileName);
                        // A zero-byte file ends the whole run.
                        if (fi.Length == 0)
                        {
                            MessageBox.Show("Tom fil (0 bytes) fundet: " + fileName + "\nAfslutter kørsel!");
                            return false;
                        }
                        // Number of pieces, rounded up. For example, a 1,600,000,000-byte file
                        // gives 1.6e9 / 734,003,200 ≈ 2.18, so 3 pieces: ".000" and ".001" of
                        // 734,003,200 bytes each, and ".end" of 131,993,600 bytes.
                        int splitsIAlt = Convert.ToInt32(Math.Ceiling((decimal)fi.Length / (decimal)maxDPSize));
                        if (splitsIAlt == 1)
                        {
                            // File shall not/will not be split - add original filepath/-name and file length to liste 
                            fragment_info fragment = new fragment_info();
                            fragment.filename = fileName;
                            fragment.fileLength = fi.Length;
                            fileFragmentList.Add(fragment);
                        }
                        else
                        {
                            //File shall be split - add each fragment filepath/-name and file length to liste 
                            for (int j = 0; j < splitsIAlt; j++)
                            {
                                fragment_info fragment = new fragment_info();
                                // Every piece except the last has exactly maxDPSize bytes. The
                                // last piece gets the remainder and the suffix ".end", so a split
                                // file always ends with that name.
                                if (j < splitsIAlt - 1)
                                {
                                    fragment.filename = fileName + "." + j.ToString().PadLeft(3, '0');
                                    fragment.fileLength = maxDPSize;
                                }
                                else
                                {
                                    //last fragment
                                    fragment.filename = fileName + ".end";
                                    fragment.fileLength = fi.Length - (maxDPSize * (splitsIAlt - 1));
                                }
                                fileFragmentList.Add(fragment);
                            }
                        }

                        // One stream per source file is shared by all its pieces. SplitFile reads
                        // on from where the previous piece ended, so the pieces must be copied in
                        // list order.
                        input = File.OpenRead(fileName);

                        //Kør igennem fragment listen og kopiér hver del eller hele filen til DP mapper
                        for (int k = 0; k < fileFragmentList.Count; k++)
                        {
                            //Check om der skal skiftes DP
                            if (dp_info.count > 0 && dp_info.count + dp_info.slack + fileFragmentList[k].fileLength + (2 * 1024) > maxDPSize)
                            {
                                // Reached when the pack already holds data and adding this piece,
                                // its 2 KB slack and 2 KB more would pass maxDPSize. For example,
                                // count 700,000,000, slack 20,480 and a 40,000,000-byte piece give
                                // 740,022,528, which is more than 734,003,200, so a new pack is
                                // started. The count > 0 test keeps a full-size piece from opening
                                // another empty pack.
                                DP_Info_List.Add(dp_info);
                                LOG("Datapakke " + dp_info.DP + " skabt");
                                dp_info = new DP_info();
                                lastDPnrDone += 1;
                                string restartet = SA_NummerKonvertering.NR_til_SANR(lastDPnrDone.ToString()).PadLeft(3, '0');
                                dp_info.DP = DP_Head + restartet; // f.eks. 1043335 001
                                dp_info.DP_FullPath = System.IO.Path.Combine(sharedFolderUNCPath, dp_info.DP);
                                dp_info.iniFileName = AV_342 + udgave + dp_info.DP +".ini";
                                dp_info.count = 0;
                                dp_info.slack = 0;
                            }

                            // Each piece adds 2 KB of slack. This is counted in the rollover test
                            // and written to the job file as Datapakke_Slack.
                            dp_info.slack += 2 * 1024;
                            dp_info.count += fileFragmentList[k].fileLength;


                            //Lav destination mappe (drevetsrod + øvrige drev mappesøgestreng
                            DriveInfo infoOnDrive = new DriveInfo(fi.Directory.Root.FullName);
                            // The path below the drive root is kept inside the pack. For example,
                            // E:\AVID.SA.18000.1\Tables\t1\t1.xml.000 becomes
                            // <share>\18000001\AVID.SA.18000.1\Tables\t1\t1.xml.000. Pieces of one
                            // file can end up in different packs.
                            string destFileName = Path.Combine(dp_info.DP_FullPath, fileFragmentList[k].filename.Substring(infoOnDrive.Name.Length));
                            fileFragmentList[k].newFilename = destFileName;
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(destFileName));
                            // Split - copy file
                            if (!SplitFile(destFileName))
                            {
                                MessageBox.Show("Fejl i forbindelse med opsplitning/kopiering af fil: " + fileName + "\nAfslutter kørsel!");
                                
                                input.Close();
                                return false;
                            }
                        }
                        input.Close();

                        // Reads all copied pieces back in order as one MD5 stream, so the result
                        // is compared with the MD5 of the whole original file. It also adds the
                        // bytes read to AV_342_TotalBytesUsed.
                        string sourceMD5 = MD5TestSplitFiles(fileFragmentList);

                        /* fileIndexMD5List indeholder MD5 værdien fra fileIndex.xml - den sammenlignes, og filen slettes derefter fra listen 
                         * - til sidst tjekkes at listen er tom
                        */
                        DriveInfo MyDriveInfo = new DriveInfo(fileName);
                        string newFileName;
                        // The lookup key is the source path without its drive root, upper-cased,
                        // the same form ReadFileIndex builds from foN and fiN.
                        newFileName = fileName.Substring(MyDriveInfo.Name.Length).ToUpper();
                        string fileIndexMD5Value = ""; // if not found in the following, null is returned
                        // For a missing key, TryGetValue sets the string to null, which the test
                        // below relies on.
                        fileIndexMD5List.TryGetValue(newFileName, out fileIndexMD5Value);
                        // fileIndex.xml is the only file allowed to be missing from its own index.
                        // Any other unlisted file stops the run.
                        if (fileIndexMD5Value == null)
                        {
                            // Fil findes ikke i fil listen som del af aflevering. Afbryd hele kørsel?
                            if (Path.GetFileName(fileName) != "fileIndex.xml")
                            {
                                MessageBox.Show("MD5 værdier for " + fileName + " ikke fundet i fileIndex.xml!\nOverførsel afbrudt.");
                                return false;
                            }

                        }
                        else
                            if (fileIndexMD5Value.ToLower() != sourceMD5.ToLower())
                        {
                            MessageBox.Show("MD5 værdier for " + fileName + " stemmer ikke overens!");
                            return false;
                        }       
                        
                        //all rigth, let us remove this one from the list of files from fileindex
                        if (Path.GetFileName(fileName) != "fileIndex.xml")
                            fileIndexMD5List.Remove(newFileName);
                    }
                }
            }
            #region lastDP
            // If last DP is non-empy - add to list
            if (dp_info.count > 0)
            {
                // The pack still being filled when the loops end is added only if it holds data.
                DP_Info_List.Add(dp_info);
                LOG("Datapakke " + dp_info.DP + " skabt");
            }
            #endregion
            LOG("");
            // The bytes read back from the copies must equal the bytes counted in the source
            // folders before copying.
            if(AV_342_TotalBytesUsed != AV_1007_TotalBytesUsed)
            {
            MessageBox.Show("Sammenligning fejler ... overførsel afbrudt!");
            return false;
            }
            
            // if non-empty list, then at least one file has not been transferred!
            if (fileIndexMD5List.Count != 0)
            {
                // Entries left here were listed in fileIndex.xml but were not found under the
                // copied folders.
                MessageBox.Show("Der findes " + fileIndexMD5List.Count + " fil(er) listet i fileIndex.xml som ikke findes fysisk! ... overførsel afbrudt!");
                return false;
            }

            for (int i = 0; i < DP_Info_List.Count; i++)
            {
                #region oldJob med MD5 formel
                SA_Fingeraftryk SAFinger = new SA_Fingeraftryk();
                LOG("Skaber MD5 værdi og OldJob for datapakke " + DP_Info_List[i].DP + " " + System.DateTime.Now.ToString());
                // The pack MD5 is taken over the finished pack folder by SA_Fingeraftryk, only
                // after all packs are written and checked.
                DP_Info_List[i].MD5 = SAFinger.HentFingeraftryk(DP_Info_List[i].DP_FullPath.ToString());
                LOG("MD5 værdi " + DP_Info_List[i].MD5);
                LOG("Sender OldJob til DEA server");
                LOG("");

                if (!debugMode)
                {
                    // Job files are written pack by pack. If one fails, the job files already
                    // written for earlier packs stay in the job folder.
                    SkabJobfil(DP_Info_List[i], Path.Combine(DEA3_jobFolder, DP_Info_List[i].iniFileName));
                    // The file's existence is the only check that SkabJobfil worked.
                    if (!File.Exists(Path.Combine(DEA3_jobFolder, DP_Info_List[i].iniFileName)))
                    {
                        LOG("Manglende jobfil (fejl ved skrivning) " + Path.Combine(DEA3_jobFolder, DP_Info_List[i].iniFileName) + System.DateTime.Now.ToString());
                        MessageBox.Show("Manglende jobfil (fejl ved skrivning) " + Path.Combine(DEA3_jobFolder, DP_Info_List[i].iniFileName) + " ... overførsel afbrudt!");
                        return false;
                    }
                }
                #endregion
            }
            LOG("");
            LOG("Jobs sendt til DEA - afsluttet " + System.DateTime.Now.ToString());
            return true;
        }

        /// <summary>
        /// Saves the log as plain text in a DEA_LOGS folder next to the program's own folder (the
        /// parent of the executable's directory), creating the folder if needed. The name holds
        /// version, edition, date and hour-minute, so two runs within the same minute share one
        /// file name.
        /// </summary>
        private void LOGSave()
        {
            // Gem altid et LOGWrite

            // Læg mappen DEA_LOGS i en mappe over programmet
            string savePath = System.IO.Path.Combine(Directory.GetParent(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location)).FullName, "DEA_LOGS");
            if (!System.IO.Directory.Exists(savePath))
                System.IO.Directory.CreateDirectory(savePath);

            //save
            string savedFileName = "AV " + AV_342 + udgave + " " + System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + " " + System.DateTime.Now.Hour + "-" + System.DateTime.Now.Minute + " .txt";
            DEA_LOG_REdit.SaveFile(Path.Combine(savePath,savedFileName), RichTextBoxStreamType.PlainText);
        }
        /// <summary>
        /// Runs one transfer in a fixed order. Each step must succeed before the next: share the
        /// destination drive, set the run fields, check the edition against the database, find the
        /// first medium, read archiveIndex.xml and copy metadata, check free space, and then build
        /// the packs. Every early return after the share step saves the log first.
        /// </summary>
        private void Send_Til_DEA(string AV_som_nr, string destFullPath)
        {
            if (debugMode)
                MessageBox.Show("PRINONIA er i debug mode. Data vil blive omordnet, men metadata og jobfiler vil IKKE blive kopieret!");
            
            // Both byte totals are reset here, because Skab_datapakker compares them and they
            // would otherwise carry over from an earlier run.
            progressBar1.Value = 0;
            AV_1007_TotalBytesUsed = 0;
            AV_342_TotalBytesUsed = 0;
            DEA_LOG_REdit.Clear();
            LOG("Starter overførsel til DEA " + System.DateTime.Now.ToString());
            LOG("Bruger: " + System.Environment.UserName);
            LOG("Computer ID: " + System.Environment.MachineName);
            LOG("");
            LOG("Skaber Share til  " + destFullPath);

            

            // The account given share rights depends on the configured prefix. For any other
            // prefix, neither branch runs and sharedFolderUNCPath keeps its previous value.
            if(Prinonia.Properties.Settings.Default.AViD_Prefix == "AVID.SA.")
                sharedFolderUNCPath = ShareDrive(destFullPath, "DEA_mappe", "Delt mappe overførsel DEA", "ALLE");
            else if(Prinonia.Properties.Settings.Default.AViD_Prefix == "AVID.THI.")
                sharedFolderUNCPath = ShareDrive(destFullPath, "DEA_mappe", "Delt mappe overførsel DEA", "USERS");

            // ShareFolder returns an empty string on every failure, so this test covers every
            // share error.
            if (string.IsNullOrEmpty(sharedFolderUNCPath))
            {
                LOG("Fejl i forbindelse med setup af share til DEA!");
                MessageBox.Show("Fejl i forbindelse med setup af share til DEA!");
                return;
            }
            LOG("");

            // Prefix and number form the folder name searched for on the source drives, for
            // example "AVID.SA." and "18000" give "AVID.SA.18000".
            string AV_som_Nr_preceded_with_0000 = AV_1007_Prefix + AV_som_nr;
            // The version number padded to 8 digits, for example "18000" becomes "00018000". It is
            // used in job file names, the metadata path and the database lookup.
            AV_342 = AV_som_nr.PadLeft(8, '0');
            DP_Head = AV_som_nr;
            // The edition is read as the combo box text, so a value typed by the user is also
            // accepted.
            udgave = PRINONIAUdgaveComboBox.Text;
            // Today's date as yyyyMMdd, with month and day zero-padded.
            udgaveDato = DateTime.Today.Year.ToString() + DateTime.Today.Month.ToString().PadLeft(2, '0') + DateTime.Today.Day.ToString().PadLeft(2, '0');

            // Tjek om udgaven findes i marydb
            try
            {
                LOG("Tjekker om AV udgave allerede findes.");
                MARYUpdateDB MARY = new MARYUpdateDB();
                // The returned latest edition is compared with the chosen one, and "-1" is treated
                // as a failed lookup. Both checks, and the abort they cause, are skipped in debug
                // mode.
                string result = MARY.MaryHentSenesteUdgave(connectionString, AV_342);
                // Stop hvis skal tjekkes (i debug generes der altid forkerte ting ved disse test)
                if (!debugMode)
                {
                    if (udgave == result)
                    {
                        LOG("Udgave " + udgave + " findes allerede i MaryDB! - afbryder overførsel");
                        LOGSave();
                        MessageBox.Show("Udgave " + udgave + " findes allerede i MaryDB!\n\rAfbryder programkørsel!");
                        return;
                    }
                    if (result == "-1")
                    {
                        LOG("Ukendt fejl forespørgsel efter seneste udgave i MaryDB! - afbryder overførsel");
                        LOGSave();
                        MessageBox.Show("Ukendt fejl forespørgsel efter seneste udgave i MaryDB!\nAfbryder programkørsel!");
                        return;
                    }
                }
                else
                    MessageBox.Show("Debug mode - antager at udgave er OK og fortsætter kørsel");
            }
            catch
            {
                LOG("Ukendt fejl opslag i MaryDB! - afbryder overførsel");
                LOGSave();
                MessageBox.Show("Ukendt fejl opslag i MaryDB!\nAfbryder programkørsel!");
                return;
            }
            LOG("");
            // Get 1007 DP list based on given AV - checked the drives input combobox.
            List<string> AVDpList = new List<string>();
            // The list of media folders found for this version on the checked source drives.
            AVDpList = get_1007_DPList(AV_som_Nr_preceded_with_0000);
            string firstMediaPath="";
            foreach (string dpPath in AVDpList)
            {
                string[] opdeltMappe = dpPath.Split('.');
                // The first medium is the folder whose last dot-separated part is "1". Its Indices
                // folder supplies archiveIndex.xml, fileIndex.xml and the metadata.
                if (opdeltMappe[opdeltMappe.Length-1] == "1")
                {
                    firstMediaPath = dpPath;
                    break;
                }
            }
            if (firstMediaPath == "")
            {
                LOG("Kunne ikke finde første medieID! - afbryder overførsel");
                LOGSave();
                MessageBox.Show("Kunne ikke finde første medieID!");
                return;
            }
            LOG("");

            //læs metadata
            try
            {
                // The first medium's archiveIndex.xml supplies the system name, the archive period
                // and the previous version for the job file.
                string archiveIndexFile = Path.Combine(firstMediaPath, "Indices", "archiveIndex.xml");
                if (!File.Exists(archiveIndexFile))
                {
                    System.Windows.Forms.MessageBox.Show("Kunne ikke finde " + firstMediaPath, @"Indices\archiveIndex.xml");
                    LOG("Kunne ikke finde " + archiveIndexFile + "!");
                    LOGSave();
                    return;
                }
                XmlDocument Xmlfile = new XmlDocument();
                Xmlfile.XmlResolver = null;
                // With no resolver set, no external DTDs or entities are fetched while loading.
                Xmlfile.Load(archiveIndexFile);
                XmlNodeList elemList;
                elemList = Xmlfile.GetElementsByTagName("SystemName");
                // A missing tag makes elemList[0] null and throws. The catch below reports this as
                // a metadata error.
                systemNavn = elemList[0].InnerText;
                elemList = Xmlfile.GetElementsByTagName("archivePeriodStart");
                periodeStart = elemList[0].InnerText.Replace("-", "");
                elemList = Xmlfile.GetElementsByTagName("archivePeriodEnd");
                periodeSlut = elemList[0].InnerText.Replace("-", "");
                elemList = Xmlfile.GetElementsByTagName("archiveInformationPackageIDPrevious");
                tidligereAfl = "";
                if (elemList.Count > 0)
                {
                    // For example, "AVID.SA.18005" has 13 characters, so characters 8 to 12
                    // ("18005") get "000" in front and give "00018005". A value shorter than 13
                    // characters throws in Substring and ends in the metadata catch.
                    tidligereAfl = elemList[0].InnerText.Replace("-", "");
                    if (tidligereAfl.Length != 8)
                    {
                        string tempstr = "000" + tidligereAfl.Substring(8, 5);
                        tidligereAfl = tempstr;
                    }
                    if (tidligereAfl.Length != 8)
                    {
                        MessageBox.Show("AV nummer for tidligere afleveret AV " + tidligereAfl + " er ikke korrekt! Afslutter.");
                        LOG("AV nummer for tidligere afleveret AV " + tidligereAfl + " er ikke korrekt! Afslutter.");
                        LOGSave();
                        return;
                    }
                }
                // Metadata for AV 1007
                if (!debugMode)
                {
                    LOG("Overfører metadata til server");
                    // CopyMetadata shows its own messages, so only the log is written here.
                    if (!CopyMetadata(firstMediaPath))
                    {
                        LOG("Overførsel af metadata afbrudt af bruger, eller pga. fejl!");
                        LOGSave();
                        return;
                    }
                    LOG("Overførsel af metadata afsluttet.");
                    //CopyMetadata er herefter sin egen egen fejl håndtering/besked
                }

                LOG("");
            }
            catch
            {
                MessageBox.Show("Ukendt fejl iforb. med overførsel af METADATA ...");
                LOG("Ukendt fejl iforb. med overførsel af METADATA ...");
                LOGSave();
                return;
            }

            // Check størrelsen af det 1007 set up som angives til 342 én(!) gang - hvis mindre end anfordret plads så er overførsel ikke tilladt.
            LOG("Søger efter AV i søgbare/aktive drev og optæller størrelse på den samlede AV");
            // Counted once over all media folders, because this total is both the space check and
            // the reference compared again after copying.
            AV_1007_TotalBytesUsed = 0;

            foreach (string dpPath in AVDpList)
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dpPath);
                // Sums every file at any depth, including files directly in the media folder.
                long size = dirInfo.EnumerateFiles("*.*", SearchOption.AllDirectories).Sum(fi => fi.Length);
                AV_1007_TotalBytesUsed += size;
                LOG(dpPath + " (" + (size / (1024 * 1024)).ToString() + " MB)");
            }

            long destFreeSpace = 0;
            // The root of the selected destination, for example "E:\", is matched against the
            // ready drives. If none matches, the free space stays 0 and the check below stops any
            // non-empty transfer.
            string destRootName = System.IO.Path.GetPathRoot(Dest_DriveCheckedListBox.GetItemText(Dest_DriveCheckedListBox.SelectedItem));
            DriveInfo[] allDrives = DriveInfo.GetDrives();
            foreach (DriveInfo d in allDrives)
            {
                if (d.IsReady == true & d.Name == destRootName)
                {
                    destFreeSpace = d.AvailableFreeSpace;
                    break;
                }
            }
            LOG("");
            LOG("Anvendt diskplads AV: " + (AV_1007_TotalBytesUsed / (1024 * 1024)).ToString() + " MB");
            LOG("Ledig plads på destination: " + (destFreeSpace / (1024 * 1024)).ToString() + " MB");
            // Compares data bytes only. The 2 KB slack per piece and the file-system overhead are
            // not counted.
            if (AV_1007_TotalBytesUsed > destFreeSpace)
            {
                MessageBox.Show("Ikke tilstrækkelig plads på destinations drevet: " + destRootName + " !");
                LOG("Ikke tilstrækkelig plads på destinations drevet: " + destRootName + " !");
                LOGSave();
                return;
            }
            LOG("");

            // Skab datapakker og kopiér data til disse
            bool success = Skab_datapakker(AVDpList, firstMediaPath);
            // Set to 100 whether the packing succeeded or failed.
            progressBar1.Value = 100;

            if (success)
            {
                LOG("Jobs sendt til DEA");
                MessageBox.Show("Jobs sendt til DEA");
            }
            else
            {
                LOG("Overførsel fejlede. Data samt jobs sendt til DEA skal slettes manuelt!");
                MessageBox.Show("Overførsel fejlede. Data samt jobs sendt til DEA skal slettes manuelt!");
            }
            LOG("");
            LOG("Afsluttet " + System.DateTime.Now.ToString());
            LOGSave();
        }
        /// <summary>
        /// Copies the next piece of the shared input stream into outputFile. Reading stops once at
        /// least maxDPSize bytes are written or the source ends. Because maxDPSize is 350 whole
        /// buffers, a full piece is exactly maxDPSize bytes when each read fills the buffer. Any
        /// exception shows the target and source position and returns false.
        /// </summary>
        private bool SplitFile(string outputFile)
        {
            byte[] buffer = new byte[2 * 1024 * 1024]; // 2 MB buffer
            try
            {
                Stream output = File.Create(outputFile);
                int bytesRead = 0;
                // Counts down from maxDPSize, so the loop ends after one piece. The name holds the
                // bytes still to write, not the bytes written.
                long bytesWritten = maxDPSize;

                while (bytesWritten > 0 && input.Position < input.Length)
                {
                    // Read may return fewer bytes than asked for. Only the returned count is
                    // written and subtracted.
                    bytesRead = input.Read(buffer, 0, 2 * 1024 * 1024);
                    output.Write(buffer, 0, bytesRead);
                    bytesWritten -= bytesRead;
                }
                output.Flush();
                output.Close();
            }
            catch
            {
                MessageBox.Show(outputFile + "    " + input.Position.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Hashes all pieces as one continuous stream, in list order, by reading back the copies
        /// named in newFilename. The hash is closed on the last read of the last piece, so the
        /// result matches the MD5 of the unsplit source. It returns upper-case hex without dashes,
        /// or an empty string if a piece cannot be read.
        /// </summary>
        private string MD5TestSplitFiles(List<fragment_info> fileFragmentList)
        {
            string result = "";
            byte[] buffer = new byte[2 * 1024 * 1024]; // 2 MB buffer
            byte[] dumpBuffer = new byte[2 * 1024 * 1024];

            // One hash object is used for all pieces, so the pieces are joined into a single
            // digest rather than hashed one by one.
            System.Security.Cryptography.MD5CryptoServiceProvider csp = new System.Security.Cryptography.MD5CryptoServiceProvider();
            csp.Initialize();

            // For each datacpakkematchende fragmenter ...
            for (int i = 0; i < fileFragmentList.Count; i++)
            {
                //Læs hver data fragment og accumulér på en MD5 værdi.
                string fragmentFilename = fileFragmentList[i].newFilename;

                try
                {
                    Stream fragmentInput = File.OpenRead(fragmentFilename);

                    // Adds each piece's size to the copy-side total that Skab_datapakker compares
                    // with the source total.
                    AV_342_TotalBytesUsed += fragmentInput.Length;

                    fragmentInput.Position = 0;
                    int count = 0;
                    while (fragmentInput.Position < fragmentInput.Length)
                    {
                        count = fragmentInput.Read(buffer, 0, 2 * 1024 * 1024);
                        // Only the last read of the last piece closes the hash. All earlier reads
                        // go through TransformBlock, so the digest spans every piece.
                        if (fragmentInput.Position == fragmentInput.Length && i == fileFragmentList.Count - 1)
                        {
                            csp.TransformFinalBlock(buffer, 0, count);
                            result = BitConverter.ToString(csp.Hash).Replace("-", ""); //toks fra http://msdn.microsoft.com/en-us/library/system.security.cryptography.md5cryptoserviceprovider.hash.aspx
                        }
                        else
                            csp.TransformBlock(buffer, 0, count, dumpBuffer, 0);
                    }
                    fragmentInput.Close();
                }
                catch
                {
                    MessageBox.Show("Fejl i forbindelse med MD5 test af " + fragmentFilename + "!");
                    return "";
                }
            }
            return result;
        }

        /// <summary>
        /// Unchecks every drive and then flips the clicked one. Since it is always unchecked at
        /// that point, it ends up checked, so at most one destination is checked at a time. The
        /// label shows the selected drive, which Send_Til_DEA_Start uses as the destination.
        /// </summary>
        private void Dest_DriveCheckedListBox1_Click(object sender, EventArgs e)
        {
            //isolerer til kun én indgang i systemet
            for (int i = 0; i < Dest_DriveCheckedListBox.Items.Count; i++)
            {
                Dest_DriveCheckedListBox.SetItemChecked(i, false);
            }
               
            // SelectedIndex is -1 when the click does not land on an item. The label then shows
            // that no destination is chosen.
            if (Dest_DriveCheckedListBox.SelectedIndex > -1)
            {
                bool result = Dest_DriveCheckedListBox.GetItemChecked(Dest_DriveCheckedListBox.SelectedIndex);
                Dest_DriveCheckedListBox.SetItemChecked(Dest_DriveCheckedListBox.SelectedIndex, !result);
                DestinationLabel.Text = "Destination: " + Dest_DriveCheckedListBox.Items[Dest_DriveCheckedListBox.SelectedIndex];
            }
            else
                DestinationLabel.Text = "Destination: <ikke valgt>";
        }

        /// <summary>
        /// Rebuilds both drive lists from the current drives, for example after a drive is
        /// attached. All checks are cleared, so source and destination must be chosen again.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            DEA_DriveCheckedListBox.Items.Clear();
            Dest_DriveCheckedListBox.Items.Clear();
            //Refresh the drive lists
            foreach (string drv in getDrives())
            {
                DEA_DriveCheckedListBox.Items.Add(drv);
                Dest_DriveCheckedListBox.Items.Add(drv);
            }

            // Kryds ud i kbox - fjerner samtidigt highlight
            for (int i = 0; i < DEA_DriveCheckedListBox.Items.Count; i++)
            {
                DEA_DriveCheckedListBox.SetItemChecked(i, false);
            }

            // Kryds ud i kbox - fjerner samtidigt highlight
            for (int i = 0; i < Dest_DriveCheckedListBox.Items.Count; i++)
            {
                Dest_DriveCheckedListBox.SetItemChecked(i, false);
            }

        }

    }
}

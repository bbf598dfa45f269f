/*
 * Packs archive folders found on user-chosen drives into ZIP files on a chosen destination drive
 * and writes one INI-style job file beside each ZIP. Send_Til_DEA_Start checks the selections and
 * the folder name, then hands the number part to Send_Til_DEA. Send_Til_DEA sets the shared fields
 * (AV_342, DP_Head, udgave, udgaveDato and the values read from archiveIndex.xml), checks the
 * edition, collects package folders with get_1007_DPList, copies metadata when not in debug mode,
 * checks free space, and finally calls Skab_ZIPfiler, which zips, verifies and writes each job
 * file through SkabJobfil. SkabJobfil, CopyMetadata and LOGSave read those shared fields, so they
 * only give meaningful output after Send_Til_DEA has filled them. Progress and messages go to the
 * log box through LOG and WriteEvent, and LOGSave writes that box to disk.
 */
using System;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Management;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Xml;


namespace Prinonia
{
    public partial class UC_DEA4 : UserControl, iDEA
    {
        /// <summary>
        /// Filled by Send_Til_DEA during a run and read later by SkabJobfil, CopyMetadata and
        /// LOGSave. Before the first run they are null. The date fields hold digits only, e.g. an
        /// archive start written with dashes has them removed.
        /// </summary>
        private string DP_Head;
        private string udgave;
        private string udgaveDato;
        private string systemNavn;
        private string periodeStart;
        private string periodeSlut;
        private string tidligereAfl;

        /// <summary>
        /// While true, Send_Til_DEA ignores the result of the edition lookup and skips
        /// CopyMetadata, but still builds the ZIP and job files.
        /// </summary>
        private bool debugMode = true;
        /// <summary>
        /// Passed unchanged to the edition lookup in Send_Til_DEA.
        /// </summary>
        private string connectionString = "";
        private string MetadataDestPath = "";
        /// <summary>
        /// Put in front of the bare number to form the folder-name prefix that get_1007_DPList
        /// searches for. Send_Til_DEA_Start also rejects an AV value equal to this prefix alone.
        /// </summary>
        private string AV_1007_Prefix = "";
        /// <summary>
        /// Zero-padded to eight characters by Send_Til_DEA. It stays empty until a run starts,
        /// which log_save_as_button_Click uses to choose the default file name.
        /// </summary>
        private string AV_342 = "";

        public UC_DEA4()
        {
            InitializeComponent();

            // Preselects the first edition letter, so udgave is not empty when the user never
            // touches the combo box.
            PRINONIAUdgaveComboBox.SelectedIndex = 0;

            // Both lists receive the same drives in the same order, so a given index means the
            // same drive in either list.
            foreach (string drive in getDrives())
            {
                DEA_DriveCheckedListBox.Items.Add(drive);
                Dest_DriveCheckedListBox.Items.Add(drive);
            }

            // Starts with nothing checked, so the user must pick source drives before
            // Send_Til_DEA_Start will run.
            for (int i = 0; i < DEA_DriveCheckedListBox.Items.Count; i++)
            {
                DEA_DriveCheckedListBox.SetItemChecked(i, false);
            }

            for (int i = 0; i < Dest_DriveCheckedListBox.Items.Count; i++)
            {
                Dest_DriveCheckedListBox.SetItemChecked(i, false);
            }

            // Settings are read once here. A later change to them only takes effect in a newly
            // created control.
            connectionString = Prinonia.Properties.Settings.Default.DEA_MaryConnectionsString;
            MetadataDestPath = Prinonia.Properties.Settings.Default.DEA_MetadataPath;
            AV_1007_Prefix = Prinonia.Properties.Settings.Default.AViD_Prefix;
        }

        #region Drivstyring
        /// <summary>
        /// Returns root names in the "C:\" form for every logical drive whose type is neither
        /// Unknown nor CDRom. Readiness is not checked, so an empty removable drive is still
        /// listed.
        /// </summary>
        private List<string> getDrives()
        {
            List<string> driveList = new List<string>();

            string[] drives = Directory.GetLogicalDrives();

            foreach (string drive in drives)
            {
                DriveInfo di = new DriveInfo(drive);
                
                // vælg kun drev der ikke er ukendte eller cd-rom
                if (di.DriveType != DriveType.Unknown && di.DriveType != DriveType.CDRom)
                {
                    driveList.Add(di.Name);
                }
            }

            return driveList;
        }

        // WMI metoder til at sikre sti fra fjernmaskine til lokalmaskine.
        #region FileSharing
        // metoder til hentning af drevserienummer og delning af drev samt foldere

        private string getDriveSerialNumber(string drive)
        {
            // Only the first character of the argument is used, e.g. "D:\Data" becomes "D" and the
            // WMI path becomes win32_logicaldisk.deviceid="D:". Any failure in the query or the
            // property read returns "".
            string serial = "";

            // fjerne evt, ":", "\" på "drive"
            string driveStr = drive.Substring(0, 1);

            // hent serienr på uidentificeret diskdrev
            try
            {
                ManagementObject disk =
                    new ManagementObject(@"win32_logicaldisk.deviceid=""" + driveStr + @":""");
                disk.Get();

                serial = disk["VolumeSerialNumber"].ToString();
            }
            catch
            {
                return "";
            }

            return serial;
        }

        private string ShareDrive(string folderPath, string shareName, string shareDescription, string kontoNavn)
        {
            // assumes that first char in dest is a drive letter and the rest is a klassifikation - i.e. P[ AV 12.34....]
            string driveOnly = folderPath.Substring(0, 1) + @":\";
            // The share is always the whole drive root. The serial number makes the name unique
            // per volume, e.g. "Share" becomes "Share_" followed by the serial, or just "Share_"
            // if the serial lookup failed.
            string shareNameOnly = shareName + "_" + getDriveSerialNumber(folderPath);

            return ShareFolder(driveOnly, shareNameOnly, shareDescription, kontoNavn);
        }

        /// <summary>
        /// Works in three steps: grant NTFS rights on the folder, create the share through
        /// Win32_Share.Create, then replace the share's access list through SetShareInfo. Any
        /// exception returns "". Success is judged only by whether the UNC path exists at the end.
        /// </summary>
        private string ShareFolder(string folderPath, string shareName, string shareDescription, string kontoNavn)
        {
            string sharePath;

            try
            {
                // "kør" Iagttagelse
                DirectoryInfo dInfo = new DirectoryInfo(folderPath);

                DirectorySecurity dSecurity = dInfo.GetAccessControl();

                // The rule is inherited by child folders and files. NoPropagateInherit stops it
                // one level below the folder.
                dSecurity.AddAccessRule(new FileSystemAccessRule(kontoNavn,
                    FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.NoPropagateInherit, AccessControlType.Allow));

                dInfo.SetAccessControl(dSecurity);


                ManagementClass share = new ManagementClass("win32_share");
                ManagementBaseObject inParams = share.GetMethodParameters("Create");

                inParams["Description"] = shareDescription;
                inParams["Name"] = shareName;
                inParams["Path"] = folderPath;
                inParams["Type"] = 0x0; // disk drive
                // REQUIRED: -- Leave these values null
                inParams["MaximumAllowed"] = null;
                inParams["Password"] = null;
                // REQUIRED: -- Set permissions next
                inParams["Access"] = null;

                //Invoke the "create" static method on the ManagementClass object
                share.InvokeMethod("Create", inParams, null);

                // Set NTFS Permissions on network share (giver fuld adgang til the "PRINONIAOverfoer" account
                SecurityIdentifier sid = (SecurityIdentifier) new NTAccount(kontoNavn).Translate(typeof(SecurityIdentifier));

                // Win32_Trustee takes the SID as a byte array, so the account's SID is serialised
                // into its binary form here.
                Byte[] sidArray = new Byte[sid.BinaryLength];
                sid.GetBinaryForm(sidArray, 0);

                ManagementObject trustee = new ManagementClass(
                    new ManagementPath("Win32_Trustee"), null);
                trustee["Name"] = kontoNavn;
                trustee["SID"] = sidArray;

                ManagementObject ace = new ManagementClass(
                    new ManagementPath("Win32_Ace"), null);

                // nye muligheder med object inherit og container inherit
                ace["AccessMask"] = 2032127;
                ace["AceFlags"] = AceFlags.ObjectInherit | AceFlags.ContainerInherit;
                ace["AceType"] = AceType.AccessAllowed;
                ace["Trustee"] = trustee;
                ManagementObject securityDescriptor = new ManagementClass(
                    new ManagementPath("Win32_SecurityDescriptor"), null);

                securityDescriptor["ControlFlags"] =
                    4; //SE_DACL_PRESENT
                securityDescriptor["DACL"] = new object[] {ace};

                // Set NTFS Permissions on network share
                ManagementObject setter = new ManagementObject(
                    share.Path + ".Name='" + shareName + "'");
                setter.InvokeMethod("SetShareInfo",
                    new Object[] {Int32.MaxValue, shareDescription, securityDescriptor});
            }
            catch
            {
                return "";
            }

            // checkl om shares er oprettet
            sharePath = @"\\" + System.Environment.MachineName.ToString() + @"\" + shareName;

            if (Directory.Exists(sharePath))
            {
                return sharePath;
            }
            else
            {
                return "";
            }
        }
        #endregion

        /// <summary>
        /// Builds the job file as INI-style text with STATUS, AV, UDGAVE, DATAPAKKE and MEDIE
        /// sections. Values come from the fields set in Send_Til_DEA and from dp_info, and keys
        /// with no value are written as "KEY=". A hidden RichTextBox serves only as a text buffer,
        /// and the result is saved as plain text at destFileName.
        /// </summary>
        private void SkabJobfil(DP_info dp_info, string destFileName)
        {
            RichTextBox jobfilTeksten = new RichTextBox();
            jobfilTeksten.Visible = false;
            jobfilTeksten.WordWrap = false;

            jobfilTeksten.AppendText("[STATUS]\n");
            jobfilTeksten.AppendText("DEA_STATUS=\n");
            jobfilTeksten.AppendText("DEA_Fejlmelding=\n");
            jobfilTeksten.AppendText("\n");
            jobfilTeksten.AppendText("[AV]\n");
            // AV_342 is the eight-character padded number, e.g. "03500201".
            jobfilTeksten.AppendText("AV_NR=" + AV_342 + "\n");
            // The same count goes into every job file of a run: the number of ZIP files found by
            // Skab_ZIPfiler.
            jobfilTeksten.AppendText("Datapakke_Antal=" + dp_info.datapakkeAntal + "\n");
            jobfilTeksten.AppendText("Systemnavn=" + systemNavn + "\n");
            jobfilTeksten.AppendText("AVStartDato=" + periodeStart + "\n");
            jobfilTeksten.AppendText("AVSlutDato=" + periodeSlut + "\n");
            jobfilTeksten.AppendText("AflType=Ukendt\n");
            jobfilTeksten.AppendText("TidligereAfl=" + tidligereAfl + "\n");
            jobfilTeksten.AppendText("RegelsaetNr=11\n");
            jobfilTeksten.AppendText("\n");
            jobfilTeksten.AppendText("[UDGAVE]\n");
            jobfilTeksten.AppendText("Udgave=" + udgave + "\n");
            // The udgaveDato format is four-digit year, then two-digit month, then two-digit day,
            // with no separators.
            jobfilTeksten.AppendText("UdgaveDato=" + udgaveDato + "\n");
            jobfilTeksten.AppendText("UdgaveFormaal=1\n");
            jobfilTeksten.AppendText("UdgaveType=0\n");
            // Read from the text box at the moment the file is written, not when the run started.
            jobfilTeksten.AppendText("UdgaveInfo=" + UdgaveTextBox.Text + "\n");
            jobfilTeksten.AppendText("UdgaveBaseretPaa=\n");
            jobfilTeksten.AppendText("\n");
            jobfilTeksten.AppendText("[DATAPAKKE]\n");
            jobfilTeksten.AppendText("InifilNavn=" + dp_info.iniFileName + "\n");
            jobfilTeksten.AppendText("MedieID=" + dp_info.DP + "\n");
            // Size in whole megabytes, rounded up by Skab_ZIPfiler.
            jobfilTeksten.AppendText("Datapakke_Str=" + dp_info.datapakke_Str + "\n");
            jobfilTeksten.AppendText("Datapakke_STATUS=\n");
            jobfilTeksten.AppendText("MD5=" + dp_info.MD5 + "\n");
            jobfilTeksten.AppendText("MD5_STATUS=\n");
            jobfilTeksten.AppendText("ISO9660_STATUS=3\n");
            jobfilTeksten.AppendText("METADATA_STATUS=3\n");
            jobfilTeksten.AppendText("Sti_STATUS=\n");
            jobfilTeksten.AppendText("\n");
            jobfilTeksten.AppendText("[MEDIE]\n");
            jobfilTeksten.AppendText("ISO_IMG_FYSMID=\n");
            jobfilTeksten.AppendText("ISO_IMG_STATUS=\n");
            jobfilTeksten.AppendText("DVD1_Fejlmelding=\n");
            jobfilTeksten.AppendText("DVD1_STATUS=\n");
            jobfilTeksten.AppendText("DVD1_FYSMID=\n");
            jobfilTeksten.AppendText("DVD1_MAGASIN_STATUS=\n");
            jobfilTeksten.AppendText("DVD2_Fejlmelding=\n");
            jobfilTeksten.AppendText("DVD2_STATUS=\n");
            jobfilTeksten.AppendText("DVD2_FYSMID=\n");
            jobfilTeksten.AppendText("DVD2_MAGASIN_STATUS=\n");
            jobfilTeksten.AppendText("KRYPTERINGS_STATUS=\n");

            jobfilTeksten.SaveFile(destFileName, RichTextBoxStreamType.PlainText);
        }

        /// <summary>
        /// Returns full paths of top-level folders on each checked source drive whose name is the
        /// prefix plus "." plus an integer suffix. For example, with AVID_SA "AVID.SA.3500201" the
        /// prefix becomes "AVID.SA.3500201." (16 characters). "D:\AVID.SA.3500201.1" has the
        /// 17-character name with suffix "1", so it is kept. "AVID.SA.3500201.x" fails TryParse,
        /// and "AVID.SA.3500201." alone has no suffix.
        /// </summary>
        private List<string> get_1007_DPList(string AVID_SA)
        {
            // læg punktum til sidst i AV nummer
            AVID_SA = AVID_SA + ".";

            List<string> dpList = new List<string>();
            
            // Drives are visited in the order they are checked in the list. Within a drive, the
            // order is whatever GetDirectories returns, so the result is not sorted by suffix.
            foreach (var item in DEA_DriveCheckedListBox.CheckedItems)
            {
                string driveSti = item.ToString();

                foreach (string folderName in Directory.GetDirectories(driveSti))  // fat kun folders fra første niveau
                {
                    int lastAVID;

                    if (folderName.Contains(AVID_SA) )
                    {
                        // The suffix is cut by position right after the prefix length, so the
                        // prefix is expected at the start of the folder name.
                        if ((Path.GetFileName(folderName).Length-AVID_SA.Length) > 0 )
                        {
                            if (Int32.TryParse(Path.GetFileName(folderName).Substring(AVID_SA.Length, (Path.GetFileName(folderName).Length-AVID_SA.Length)) , out lastAVID))
                                dpList.Add(folderName);
                        }
                    }
                }
            }

            return dpList;
        }

        /// <summary>
        /// Copies the Indices.*, ContextDocumentation and Schemas folder trees from the first media
        /// folder into the metadata store. It returns false, after showing a message, when the
        /// store root is missing, when the user declines to overwrite, when a required folder is
        /// absent, or on any copy error.
        /// </summary>
        private bool CopyMetadata(string firstMediaPath)
        {
            /*
             * dirs to copy
             * - Indices.*
             * - ContextDocumentation
             * - Schemas
             * */

            if (!Directory.Exists(MetadataDestPath))
            {
                MessageBox.Show("Sti til metadata '" + MetadataDestPath + "' ikke fundet!");
                return false;
            }

            // Example: with MetadataDestPath "M:\Meta", AV_342 "03500201", udgave "A" and DP_Head
            // "3500201", the target is M:\Meta\03500201\A\3500201001.
            string aviPath = Path.Combine(MetadataDestPath, AV_342 + @"\" + udgave + @"\" + DP_Head + "001");

            if (Directory.Exists(aviPath))
            {
                // An existing target is deleted recursively only after the user answers Yes.
                // Answering No stops the run before anything is copied.
                if (MessageBox.Show("Metadata eksisterer for " + aviPath + "!\nSkal metadata slettes og kørsel herefter fortsætte?", "Information" , MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    MessageBox.Show("Sletter metadatamappen " + aviPath + " og fortsætter kørsel");
                    Directory.Delete(aviPath, true);
                }
                else
                {
                    return false;
                }
            }

            // All three folders must exist directly under the first media folder. Otherwise
            // nothing is copied.
            if (Directory.Exists(Path.Combine(firstMediaPath, "Indices")) &&
                Directory.Exists(Path.Combine(firstMediaPath, "ContextDocumentation")) &&
                Directory.Exists(Path.Combine(firstMediaPath, "Schemas")))
            {
                try
                {
                    // kopier indicesFiler
                    foreach (string folderPath in Directory.GetDirectories(firstMediaPath, "Indices.*", SearchOption.AllDirectories))
                    {
                        foreach (string filePath in Directory.GetFiles(folderPath))
                        {
                            // Cutting three characters removes the drive root ("D:\"), which works
                            // because get_1007_DPList only returns top-level folders. For example,
                            // D:\AVID.SA.3500201.1\Indices.x is copied to
                            // aviPath\AVID.SA.3500201.1\Indices.x.
                            string destSti = Path.Combine(aviPath, folderPath.Substring(3, folderPath.Length - 3));

                            Directory.CreateDirectory(destSti);
                            // File.Copy does not overwrite, so a file already at the target
                            // throws. The catch below turns that into false.
                            File.Copy(filePath, Path.Combine(destSti, Path.GetFileName(filePath)));
                        }
                    }

                    foreach (string folderPath in Directory.GetDirectories(Path.Combine(firstMediaPath, "ContextDocumentation"), "*.*", SearchOption.AllDirectories))
                    {
                        foreach (string filePath in Directory.GetFiles(folderPath))
                        {
                            string destSti = Path.Combine(aviPath, folderPath.Substring(3, folderPath.Length - 3));

                            Directory.CreateDirectory(destSti);
                            File.Copy(filePath, Path.Combine(destSti, Path.GetFileName(filePath)));
                        }
                    }

                    foreach (string folderPath in Directory.GetDirectories(Path.Combine(firstMediaPath, "Schemas"), "*.*", SearchOption.AllDirectories))
                    {
                        foreach (string filePath in Directory.GetFiles(folderPath))
                        {
                            string destSti = Path.Combine(aviPath, folderPath.Substring(3, folderPath.Length - 3));

                            Directory.CreateDirectory(destSti);
                            File.Copy(filePath, Path.Combine(destSti, Path.GetFileName(filePath)));
                        }
                    }
                }
                catch (Exception ex)
                {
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

        #region Event metoder
        /// <summary>
        /// Passes the log box to the print service. What it prints is decided by PrintTekst.
        /// </summary>
        private void log_print_button_Click(object sender, EventArgs e)
        {
            SA_Print.SA_DocumentPrint PrintService = new SA_Print.SA_DocumentPrint();

            PrintService.PrintTekst(DEA_LOG_REdit);
        }

        private void log_save_as_button_Click(object sender, EventArgs e)
        {

            if (AV_342 == "")
            {
                // Month and day are not zero-padded, so these names do not sort by date as plain
                // text.
                saveFileDialog1.FileName = "DEA Log_" + DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + ".rtf";
            }
            else
            {
                saveFileDialog1.FileName = "DEA Log for " + AV_342 + "_" + DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + ".rtf";
            }

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Saved as RTF, unlike LOGSave, which writes plain text.
                DEA_LOG_REdit.SaveFile(saveFileDialog1.FileName, RichTextBoxStreamType.RichText);
                MessageBox.Show("Gemt som: " + saveFileDialog1.FileName);
            }
        }

        private void DEA_DriveCheckedListBox_Click(object sender, EventArgs e)
        {
            if (DEA_DriveCheckedListBox.SelectedIndex > -1)
            {
                bool currentValue = DEA_DriveCheckedListBox.GetItemChecked(DEA_DriveCheckedListBox.SelectedIndex);
                DEA_DriveCheckedListBox.SetItemChecked(DEA_DriveCheckedListBox.SelectedIndex, !currentValue);
               }
        }
        #endregion

        #region simpel log metode
        /// <summary>
        /// Every entry ends in "\n", and WriteEvent relies on this to find the last written line.
        /// DoEvents repaints the box during long synchronous work, but it also lets other UI events
        /// run in the middle of a run.
        /// </summary>
        private void LOG(string MSG)
        {
            DEA_LOG_REdit.AppendText(MSG + "\n");
            Application.DoEvents();
        }
        #endregion

        #region Fillister - Medieindeks-Semikolonlister om til sorteret liste

        private SortedList<string, string> ReadFileIndex(string fileIndexSti)
        {
            string ekstraherInfoFor = null;

            string fon = null;
            string fin = null;
            string md5 = null;

            SortedList<string, string> filLister;

            if (!File.Exists(fileIndexSti))
            {
                MessageBox.Show("fileIndex.xml ikke fundet: " + fileIndexSti);
                return null;
            }

            filLister = new SortedList<string, string>();

            FileStream optagelse_fil = new FileStream(fileIndexSti, FileMode.Open, FileAccess.Read);
            XmlReader reader = new XmlTextReader(optagelse_fil);


            try
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name.Equals("foN"))
                            {
                                ekstraherInfoFor = "fon";
                            }
                            else if (reader.Name.Equals("fiN"))
                            {
                                ekstraherInfoFor = "fin";
                            }
                            else if (reader.Name.Equals("md5"))
                            {
                                ekstraherInfoFor = "md5";
                            }

                            break;
                        case XmlNodeType.Text:

                            if (ekstraherInfoFor.Equals("fon"))
                            {
                                fon = reader.Value;
                            }
                            else if (ekstraherInfoFor.Equals("fin"))
                            {
                                fin = reader.Value;

                            }
                            else if (ekstraherInfoFor.Equals("md5"))
                            {
                                md5 = reader.Value;

                                if (fon != null && fin != null && md5 != null)
                                {
                                    filLister.Add(Path.Combine(fon, fin).ToUpper(), md5);
                                    fon = null;
                                    fin = null;
                                    md5 = null;
                                    ekstraherInfoFor = null;
                                }
                                else
                                {
                                    MessageBox.Show("Fejl i forb. med indlæsning af elementer fra fileIndex - foN != null && fiN != null && md5  - Element:" +
                                                    reader.Value.ToString());
                                    return null;
                                }

                            }
                            break;
                    }
                }
            }
            catch
            {
                MessageBox.Show("Fejl i forb. med indlæsning af elementer fra fileIndex - Element:" +
                reader.Value.ToString());
                return null;
            }
            optagelse_fil.Close();

            return filLister;
        }
        #endregion



        //*************************************

        public void Send_Til_DEA_Start(string AV)
        {
            // Checks the source drives, the destination and the folder name before anything is
            // changed. Each failure shows a message and returns without logging.
            if (DEA_DriveCheckedListBox.CheckedItems.Count == 0)
            {
                MessageBox.Show("Vælg et eller flere drev hvorpå de(n) ønskede AV mappe(r) ligger på!");
                return;
            }

            // The destination is the highlighted entry, not the checked one. Because CheckOnClick
            // is on, clicking an entry usually selects and checks it together. With no selection,
            // the text is not an existing directory and the run is refused.
            if (!Directory.Exists(Dest_DriveCheckedListBox.GetItemText(Dest_DriveCheckedListBox.SelectedItem)))
            {
                MessageBox.Show("Manglende angivelse af valid destination!");
                return;
            }

            if (AV == "" || AV == AV_1007_Prefix)
            {
                MessageBox.Show("Manglende angivelse af AV!");
                return;
            }

            // Example: AV "C:\x\AVID.SA.3500201" gives folder name "AVID.SA.3500201" and parts
            // "AVID", "SA", "3500201". Any further parts, as in "AVID.SA.3500201.1", are ignored.
            string AV_foldername = Path.GetFileName(AV);

            // få dp nr og udgave fra
            string[] parts = AV_foldername.Split('.');

            if (parts.Length == 0)
            {
                MessageBox.Show("Manglende angivelse af AV mappe!");
                return;
            }

            if (parts.Length < 3)
            {
                MessageBox.Show("'" + AV_foldername + "' er ikke en valid AV jvf Bekendtgørelse 1007!");
                return;
            }

            // Compared after ToUpper, so "avid" and "AViD" are accepted as well.
            if (parts[0].ToUpper() != "AVID")
            {
                MessageBox.Show("'" + AV_foldername + "' er ikke en valid AV jvf Bekendtgørelse 1007!");
                return;
            }

            if (parts[1].ToUpper() != "SA")
            {
                MessageBox.Show("'" + AV_foldername + "' er ikke en SyroVels AV!");
                return;
            }

            // Only the number part goes on, e.g. "3500201". Send_Til_DEA adds the prefix back.
            string AV_som_nr = parts[2];
            Send_Til_DEA(AV_som_nr, Dest_DriveCheckedListBox.GetItemText(Dest_DriveCheckedListBox.SelectedItem));
        }

        /// <summary>
        /// Rewrites the last log line in place on each progress event. Before the first event, a
        /// placeholder line must already exist, and Skab_ZIPfiler writes one with LOG("Behandlet:
        /// ").
        /// </summary>
        private void WriteEvent(ObtaLin.ProgressInfoEvent e)
        {
            // Every entry ends in "\n", so the last element of Lines is empty. The index Length-2
            // therefore points to the last real line, e.g. 5 elements give index 3.
            int lastLine = DEA_LOG_REdit.Lines.Length-2;    
            int lastLineLength = DEA_LOG_REdit.Lines[lastLine].Length;

            int removeCharsFrom = DEA_LOG_REdit.GetFirstCharIndexFromLine(lastLine);

            // sidste skriv tømmes
            DEA_LOG_REdit.Text = DEA_LOG_REdit.Text.Remove(removeCharsFrom, DEA_LOG_REdit.Text.Length - removeCharsFrom);

            // skriv nu
            LOG("Behandlet: " +  e.NumberDone + " ud af " + e.Total +  " (" + e.Percent + "%)");

            // Percent must stay within 0..100, the range set at the start of Skab_ZIPfiler, or the
            // assignment throws.
            progressBar1.Value = e.Percent;
            
            Application.DoEvents();

        }

        //*************************************
        public bool Skab_ZIPfiler(List<string> dp_1007_List, string ZIPPath, string ZIPName)
        {
            progressBar1.Value = 0;
            progressBar1.Maximum = 100;

            List<DP_info> zipInfoList;

            try
            {
                LOG("Påbegynder generering af ZIP filer " + DateTime.Now.ToString());

                // The temp folder sits on the same drive as the output.
                string zipTempPath = Path.Combine(ZIPPath, @"ZIP_TEMP");
                // The log folder is created next to the executable's folder, e.g. an executable in
                // C:\Apps\Prinonia\bin gives C:\Apps\Prinonia\ZIP_LOGS.
                string zipLogPath = Path.Combine(Directory.GetParent(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)).FullName, "ZIP_LOGS");

                if (!Directory.Exists(zipLogPath))
                    Directory.CreateDirectory(zipLogPath);

                ObtaLin.XCeedPack compr = new ObtaLin.XCeedPack(
                    new ObtaLin.Inputdata(
                        dp_1007_List,
                        ZIPPath,
                        ZIPName,
                        zipTempPath, //temp path (should be on drive to be copied from and with three times storage of source)
                        zipLogPath,  //log file

                        1000,     //mb 
                        ObtaLin.SplitningsMethod.LogiskOgKomponent,
                        ObtaLin.CompressionLevel.None,
                        0,         //media Overhead size in mb (set to 0 if no overhandtering)
                        0,			//skip backup of source file tree
                        "",
                        false,		//skip writing to file log
                        false,		//skip writing to detail log
                        true,    //skip creation of "pakket" for files not to be zipped
                        ObtaLin.SplitNameformat.WinZip //keep default for file name structure
                    )
                );

                // Subscribed before Zip and Md5Check, so both report through WriteEvent.
                compr.OnProgress += new ObtaLin.ProgressEventHandler(WriteEvent);

                LOG("Behandlet: ");
                
                // Zip
                ObtaLin.StateObject zipResult = compr.Zip();

                LOG(zipResult.StateText);
                LOG("");
                //********************

                // undersøg resultatet af zipningen inden vi fortsætter med anden behandling - ellers slettes zip-filer inden de evt kan anvendes til test.
                if (!zipResult.State)
                {
                    MessageBox.Show("ZIP fejlede: " + zipResult.StateText);
                    return false;
                }

                //************************************
                //MD5 Test outfiler vs "source"

                if (zipResult.State)
                {
                    progressBar1.Value = 0;

                    LOG("Påbegynder MD5 test af ZIP filer op mod originalfiler " + DateTime.Now.ToString());
                    // Writes a fresh placeholder line for WriteEvent to overwrite during the MD5
                    // check.
                    LOG("Behandlet: ");
                    Application.DoEvents();

                    zipResult = compr.Md5Check();

                    if (!zipResult.State)
                    {
                        MessageBox.Show("Fejl iforb. med MD5 test af pakkede filer: " + zipResult.StateText);
                        return false;
                    }

                }

                LOG(zipResult.StateText);
                LOG("");

                // hvis fejlfri overforsel skab hver DP's job-fil
                Directory.Delete(zipTempPath, true);

                LOG("Påbegynder generering af MD5 og jobfiler " + DateTime.Now.ToString());
                LOG("");

                // hent alle zip filerne og beregn hver enkelts md5
                List<string> zipFilenames = new List<string>();

                // Only the top level of ZIPPath is scanned. A file is taken if its full path
                // contains ZIPName and is not a job file, e.g. ZIPName "03500201A". Job files
                // written in this or earlier runs are excluded by the ".ini" test.
                foreach (string fullFilename in Directory.GetFiles(ZIPPath, "*.*", SearchOption.TopDirectoryOnly))
                {
                    if (fullFilename.Contains(ZIPName) && !(fullFilename.Contains(".ini")))
                        zipFilenames.Add(fullFilename);
                }

                // læg dp_info i en liste - derfra skal det kunne skrives til hver jobfil
                zipInfoList = new List<DP_info>();
                // One instance is reused for all ZIP files. Its fields are overwritten each time,
                // which works because SkabJobfil writes the file before the next iteration.
                DP_info dp_Info = new DP_info();
                dp_Info.datapakkeAntal = zipFilenames.Count;

                progressBar1.Value = 0;
                // Maximum equals the file count, and the loop adds one per file, so the bar ends
                // exactly full.
                progressBar1.Maximum = zipFilenames.Count;

                foreach (string zipFileNamePlusPath in zipFilenames)
                {
                    dp_Info.DP = Path.GetFileName(zipFileNamePlusPath);
                    dp_Info.iniFileName = dp_Info.DP + ".ini";

                    FileInfo ZipFileInfo = new FileInfo(zipFileNamePlusPath);
                    FileInfo zipFile = new FileInfo(zipFileNamePlusPath);
                    // Whole megabytes are computed by integer division and then one is added. For
                    // example, 1,572,864,000 bytes gives 1500 + 1 = "1501", and exactly 1,048,576
                    // bytes gives "2", so the value is at least 1.
                    dp_Info.datapakke_Str = ((Int32)((zipFile.Length) / 1024 / 1024) + 1).ToString();

                    MD5 md5 = MD5.Create();
                    using (FileStream stream = File.OpenRead(zipFileNamePlusPath))
                        md5.ComputeHash(stream);

                    // The 16-byte hash becomes 32 uppercase hex characters once the dashes are
                    // removed.
                    dp_Info.MD5 = BitConverter.ToString(md5.Hash).Replace("-", "");
                    md5.Clear();

                    // The job file is the ZIP's full name plus ".ini", which matches the
                    // InifilNavn written inside it.
                    SkabJobfil(dp_Info, zipFileNamePlusPath + ".ini");

                    progressBar1.Value += 1;
                    progressBar1.Refresh();
                }
            }
            catch
            {
                return false;
            }

            LOG("Generering af MD5 og jobfiler udført " + DateTime.Now.ToString());
            LOG("");

            return true;
        }

        /// <summary>
        /// Runs the whole transfer. Each failing step logs, saves the log with LOGSave and returns.
        /// Only after Skab_ZIPfiler is called is success or failure reported with "Jobs sendt til
        /// DEA" or the manual-cleanup message.
        /// </summary>
        private void Send_Til_DEA(string AV_som_nr, string destFullPath)
        {// AV_som_nr = 3500201 ...
            
            
            if (debugMode)
                MessageBox.Show("PRINONIA er i debug mode. ZIP og OldJob filer vil blive skabt, men metadata vil IKKE blive kopieret!");


            progressBar1.Value = 0;

            // The log is cleared first, so each saved log covers a single run.
            DEA_LOG_REdit.Clear();

            LOG("Starter overførsel til DEA " + DateTime.Now.ToString() );
            LOG("Bruger: " + Environment.UserName);
            LOG("Computer ID: " + Environment.MachineName);
            LOG("");

            // {{ forbered overførsel af datapakkemetadata
            // {{ generer dp_id , dp_uid
            string AV = AV_1007_Prefix + AV_som_nr; // f.eks AVID.SA.3500201
            // Pads with leading zeros to eight characters, e.g. "3500201" becomes "03500201".
            // Longer numbers are left unchanged.
            AV_342 = AV_som_nr.PadLeft(8, '0');
            //******

            //global variabel bruges andetsteds til datoberegning m.m.
            DP_Head = AV_som_nr; // //3222123

            // The combo box is editable, so udgave can be any typed text, not only A, B or C.
            udgave = PRINONIAUdgaveComboBox.Text;

            // Today's date as eight digits, with month and day padded to two digits.
            udgaveDato = DateTime.Today.Year.ToString() + DateTime.Today.Month.ToString().PadLeft(2, '0') + DateTime.Today.Day.ToString().PadLeft(2, '0');

            try
            {
                LOG("Tjekker om AV udgave allerede findes.");
                MARYUpdateDB checkJobService = new MARYUpdateDB();
                // The lookup runs in debug mode too, so an exception here aborts the run in either
                // mode. Outside debug mode, a result equal to udgave, or "-1", also aborts it.
                string mary_senesteudgave = checkJobService.MaryHentSenesteUdgave(connectionString, AV_342);

                if (!debugMode)
                {
                    if (udgave == mary_senesteudgave)
                    {
                        LOG("Udgave " + udgave + " findes allerede i MaryDB! - afbryder overførsel");
                        LOGSave();
                        MessageBox.Show("Udgave " + udgave + " findes allerede i MaryDB!\n\rAfbryder programkørsel!");
                        return;
                    }
                    else if (mary_senesteudgave == "-1")
                    {
                        LOG("Ukendt fejl forespørgsel efter seneste udgave i MaryDB! - afbryder overførsel");
                        LOGSave();
                        MessageBox.Show("Ukendt fejl forespørgsel efter seneste udgave i MaryDB!\nAfbryder programkørsel!");
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Debug mode - antager at udgave er OK og fortsætter kørsel");
                }

            }
            catch
            {
                LOG("Ukendt fejl opslag i MaryDB! - afbryder overførsel");
                LOGSave();
                MessageBox.Show("Ukendt fejl opslag i MaryDB!\nAfbryder programkørsel!");
                return;
            }

            LOG("");

            // {{ fremskaf liste med fundne datapakker 
            List<string> DPList = new List<string>();
            // Searches for folders named AV_1007_Prefix + number + "." + integer on the checked
            // source drives.
            DPList = get_1007_DPList(AV);

            //}}

            //{{ find 1. medie

            string firstMediaPath = "";

            foreach (string dpPath in DPList)
            {
                // The first listed folder ending in ".1" is taken as the first media. A name
                // ending in ".11" does not match.
                if (dpPath.Substring((dpPath.Length - 2), 2) == ".1")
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


            try
            {

                // archiveIndex.xml is read from the first media only, and its values apply to
                // every job file of the run.
                string fil2Find = Path.Combine(firstMediaPath, "Indices", "archiveIndex.xml");

                if (!File.Exists(fil2Find))
                {
                    MessageBox.Show("Kunne ikke finde " + fil2Find + "!");
                    LOG("Kunne ikke finde " + fil2Find + "!");
                    LOGSave();
                    return;
                }

                XmlDocument archiveXml = new XmlDocument();

                archiveXml.Load(fil2Find);

                //{{ læs informationer om afleveringen
                XmlNodeList xnList = archiveXml.GetElementsByTagName("SystemName");
                // A missing element makes the index throw. The catch below then reports it as a
                // metadata error.
                systemNavn = xnList[0].InnerText;

                xnList = archiveXml.GetElementsByTagName("archivePeriodStart");
                periodeStart = xnList[0].InnerText.Replace("-", "");

                xnList = archiveXml.GetElementsByTagName("archivePeriodEnd");
                periodeSlut = xnList[0].InnerText.Replace("-", "");

                // hent tidligere afleveret afId , hvis der er så læg den ind med de for gælden normeret format AViD.SA.???????
                xnList = archiveXml.GetElementsByTagName("archiveInformationPackageIDPrevious");

                // Reset on every run, so a missing element gives an empty TidligereAfl in the job
                // file.
                tidligereAfl = "";

                if (xnList.Count > 0)
                {
                    tidligereAfl = xnList[0].InnerText.Replace("-", "");

                    // A value that is not eight characters after dash removal is rebuilt from the
                    // five characters starting at index 8. For example, "AVID.SA.12345" gives
                    // "12345" and then "00012345". A value shorter than 13 characters throws and
                    // is caught below.
                    if (tidligereAfl.Length != 8)
                    {
                        string tempAfl;
                        tempAfl = "000" + tidligereAfl.Substring(8, 5);
                        tidligereAfl = tempAfl;
                    }

                    if (tidligereAfl.Length != 8)
                    {
                        MessageBox.Show("AV nummer for tidligere afleveret AV " + tidligereAfl + " er ikke korrekt! Afslutter.");
                        LOG("AV nummer for tidligere afleveret AV " + tidligereAfl + " er ikke korrekt! Afslutter.");
                        LOGSave();
                        return;
                    }
                }

                //}}

                if (!debugMode) // hvis ikke testkørsel med normale 1007 data
                {
                    LOG("Overfører metadata til server");
                    if (!CopyMetadata(firstMediaPath))
                    {
                        MessageBox.Show("Fejl iforb. med overførsel af METADATA ...");
                        LOG("Fejl iforb. med overførsel af METADATA ...");
                        LOGSave();
                        return;
                    }

                    LOG("Overførsel af metadata afsluttet.");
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

            LOG("Søger efter AV i søgbare/aktive drev og optæller størrelse på den samlede AV");

            //{{ hent størrelse på overførende source
            long source_size = 0; 

            // Adds up the length of every file under each package folder, recursively. The
            // per-package figure is logged in whole megabytes, rounded down.
            foreach (string dpPath in DPList)
            {
                DirectoryInfo thisDir = new DirectoryInfo(dpPath);
                long dpsize = thisDir.EnumerateFiles("*.*", SearchOption.AllDirectories).Sum(fi => fi.Length);

                source_size += dpsize;

                LOG(dpPath + " (" + (dpsize / 1024 / 1024).ToString() + " MB)");
            }
            // }}

            // {{ hent ledig diskplads på destination
            long dest_ledig_size = 0;

            // The list entries are already drive roots such as "E:\", which is the same form as
            // DriveInfo.Name below.
            string destDrive = Path.GetPathRoot(Dest_DriveCheckedListBox.GetItemText(Dest_DriveCheckedListBox.SelectedItem));

            // hent ledig diskplads på destination
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // If no ready drive matches, free space stays 0, so any non-empty source fails the
                // check below.
                if (drive.IsReady && drive.Name == destDrive)
                {
                    dest_ledig_size = drive.AvailableFreeSpace;
                    break;
                }
            }
            // }}

            LOG("");
            LOG("Anvendt diskplads AV: " + (source_size / 1024 / 1024).ToString() + " MB");
            LOG("Ledig plads på destination: " + (dest_ledig_size / 1024 / 1024).ToString() + " MB");

            // Compares raw source size against free space on the destination drive.
            if (source_size > dest_ledig_size)
            {
                MessageBox.Show("Ikke tilstrækkelig plads på destinations drevet: " + destDrive + " !");
                LOG("Ikke tilstrækkelig plads på destinations drevet: " + destDrive + " !");
                LOGSave();
                return;
            }

            // overfør data til zip filer og job/ini
            if (Skab_ZIPfiler(DPList, destDrive, AV_342 + udgave ))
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
            LOG("Afsluttet " + DateTime.Now.ToString() );

            LOGSave();
        }

        /// <summary>
        /// Writes the log as plain text into a DEA_LOGS folder next to the executable's folder. The
        /// folder is created if missing.
        /// </summary>
        private void LOGSave()
        {
            string LOGPath = System.IO.Path.Combine(Directory.GetParent(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)).FullName, "DEA_LOGS");

            if (!Directory.Exists(LOGPath))
                Directory.CreateDirectory(LOGPath);

            // The name combines AV_342, udgave, the date and hour-minute, with no zero padding.
            // Two saves within the same minute therefore map to the same file name.
            string fileName = "AV " + AV_342 + udgave + " " + DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + " " + DateTime.Now.Hour + "-" + DateTime.Now.Minute + " " + ".txt";

            DEA_LOG_REdit.SaveFile(Path.Combine(LOGPath, fileName), RichTextBoxStreamType.PlainText);
        }

        private void Dest_DriveCheckedListBox1_Click(object sender, EventArgs e)
        {
            // unøgl checkbokse
            for (int i = 0; i < Dest_DriveCheckedListBox.Items.Count; i++)
            {
                Dest_DriveCheckedListBox.SetItemChecked(i, false);
            }

            if (Dest_DriveCheckedListBox.SelectedIndex > -1)
            {
                bool currentValue = Dest_DriveCheckedListBox.GetItemChecked(Dest_DriveCheckedListBox.SelectedIndex);
                Dest_DriveCheckedListBox.SetItemChecked(Dest_DriveCheckedListBox.SelectedIndex, !currentValue);

                DestinationLabel.Text = "Destination: " + Dest_DriveCheckedListBox.Items[Dest_DriveCheckedListBox.SelectedIndex];
            }
            else
            {
                DestinationLabel.Text = "Destination: <ikke valgt>";
            }

        }

        /// <summary>
        /// Unchecks every other entry when one is checked, so at most one destination appears
        /// checked. Send_Til_DEA_Start still reads the selected entry rather than the checked one.
        /// </summary>
        private void Dest_DriveCheckedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            for (int i = 0; i < Dest_DriveCheckedListBox.Items.Count; i++)
            {
                if (i != e.Index)
                {
                    Dest_DriveCheckedListBox.SetItemChecked(i, false);
                }
            }
        }

        /// <summary>
        /// Holds the per-ZIP values that SkabJobfil writes. DP is the ZIP file name, iniFileName is
        /// that name plus ".ini", MD5 is the hex hash and datapakke_Str is the rounded-up size in
        /// megabytes. datapakkeAntal is the ZIP count of the whole run.
        /// </summary>
        public class DP_info
        {
            public string DP;
            public long datapakkeAntal;
            public string iniFileName;
            public string MD5;
            public string datapakke_Str;
        }
    }
}

namespace Prinonia
{
    using System;
    using System.IO;
    using System.Management;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Builds one fingerprint for a folder tree by adding the MD5 of every folder name, file name
    /// and file content as hexadecimal numbers.
    /// </summary>
    internal class SA_Fingeraftryk
    {
        private static MD5 md5 = MD5.Create();
        private int HeadLen;
        private string MD5Value = "";

        public string FileToMD5(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                // Produces 32 uppercase hex digits with no dashes, the same form HEX_SUM emits.
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }

        private string StringToMD5(string Value)
        {
            // Encoding.Default depends on the machine's code page, so names with non-ASCII letters
            // can hash differently on other systems.
            byte[] buffer = Encoding.Default.GetBytes(Value);
            return BitConverter.ToString(md5.ComputeHash(buffer)).Replace("-", string.Empty);
        }

        /// <summary>
        /// Adds two hex strings digit by digit, with the shorter one padded with leading zeros. For
        /// example, "F" + "1" gives "10". Since addition is commutative, the order of the files
        /// does not change the sum.
        /// </summary>
        private string HEX_SUM(string Hex1, string Hex2)
        {
            int num2;
            string str = "";
            byte num = 0;
            string str2 = "";
            string str3 = "";
            if (Hex1.Length > Hex2.Length)
            {
                string str4 = new string('0', Hex1.Length - Hex2.Length);
                str2 = Hex1;
                str3 = str4 + Hex2;
            }
            else
            {
                string str5 = new string('0', Hex2.Length - Hex1.Length);
                str2 = Hex2;
                str3 = str5 + Hex1;
            }
            for (int i = str2.Length - 1; i > -1; i--)
            {
                num2 = (Convert.ToInt32(str2[i].ToString(), 16) + Convert.ToInt32(str3[i].ToString(), 16)) + num;
                if (num2 > 15)
                {
                    num2 -= 16;
                    num = 1;
                }
                else
                {
                    num = 0;
                }
                str = num2.ToString("X") + str;
            }
            if (num > 0)
            {
                // A final carry grows the result by one digit.
                str = "1" + str;
            }
            return str;
        }

        public string HentFingeraftryk(string strDir)
        {
            this.MD5Value = "";
            int startLevel = 0;
            // Drops a trailing backslash so that HeadLen counts from the folder name itself.
            if (strDir[strDir.Length - 1].ToString() == @"\")
            {
                strDir = strDir.Substring(0, strDir.Length - 1);
            }
            // Names are hashed from 8 characters before the end of the root path, so the location
            // of the root above that does not change the fingerprint. A root shorter than 8
            // characters makes Substring throw, and the method returns "".
            this.HeadLen = (strDir.Length - 8);
            try
            {
                // Names are uppercased so that differences in letter case do not change the
                // fingerprint.
                string dir = (strDir.ToUpper() + @"\");
                this.MD5Value = this.HEX_SUM(this.MD5Value, this.StringToMD5(dir.Substring(this.HeadLen)));
                foreach (string str3 in Directory.GetFiles(strDir))
                {
                    this.MD5Value = this.HEX_SUM(this.MD5Value, this.StringToMD5(str3.Substring(this.HeadLen).ToUpper()));
                    this.MD5Value = this.HEX_SUM(this.MD5Value, this.FileToMD5(str3));
                }
                this.ExamineDir(strDir, startLevel);
            }
            catch
            {
                this.MD5Value = "";
                return this.MD5Value;
            }
            return this.MD5Value;
        }

        private void ExamineDir(string strDir, int StartLevel)
        {
            try
            {
                foreach (string str in Directory.GetDirectories(strDir))
                {
                    string dir = (str.ToUpper() + @"\");
                    this.MD5Value = this.HEX_SUM(this.MD5Value, this.StringToMD5(dir.Substring(this.HeadLen)));
                    foreach (string str3 in Directory.GetFiles(str))
                    {
                        this.MD5Value = this.HEX_SUM(this.MD5Value, this.StringToMD5(str3.Substring(this.HeadLen).ToUpper()));
                        this.MD5Value = this.HEX_SUM(this.MD5Value, this.FileToMD5(str3));
                    }
                    this.ExamineDir(str, StartLevel + 1);
                }
            }
            catch
            {
                // A failure below the root ends the whole fingerprint in "" (HentFingeraftryk).
                this.MD5Value = "";
                throw;
            }
        }
    }
}

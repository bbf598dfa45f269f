/*
 * Computes a fingerprint of a directory tree as the hexadecimal sum of MD5 hashes.
 * HentFingeraftryk resets the running sum in MD5Value and adds the root folder's name and each of
 * its files' names and contents. ExamineDir then recurses depth-first through the subfolders and
 * does the same. Because HEX_SUM is plain addition, the order in which folders and files are
 * listed does not change the result.
 */
namespace Prinonia
{
    using System;
    using System.IO;
    using System.Management;
    using System.Security.Cryptography;
    using System.Text;

    internal class SA_Fingeraftryk
    {
        private static MD5 md5 = MD5.Create();
        private int HeadLen;
        private string MD5Value = "";

        public string FileToMD5(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                // Yields 32 uppercase hex digits, with BitConverter's dashes removed.
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }

        private string StringToMD5(string Value)
        {
            // Bytes come from Encoding.Default, so names are hashed in the system's default
            // encoding.
            byte[] buffer = Encoding.Default.GetBytes(Value);
            return BitConverter.ToString(md5.ComputeHash(buffer)).Replace("-", string.Empty);
        }

        private string HEX_SUM(string Hex1, string Hex2)
        {
            int digit;
            string sum = "";
            byte carry = 0;
            string longer = "";
            string padded = "";
            // The shorter operand is left-padded with zeros so both can be added digit by digit
            // from the right.
            if (Hex1.Length > Hex2.Length)
            {
                longer = Hex1;
                padded = new string('0', Hex1.Length - Hex2.Length) + Hex2;
            }
            else
            {
                longer = Hex2;
                padded = new string('0', Hex2.Length - Hex1.Length) + Hex1;
            }
            for (int i = longer.Length - 1; i > -1; i--)
            {
                // Example: "F" + "1" gives 15 + 1 = 16, which is over 15, so the digit is 0 and
                // the carry is 1; the final carry prepends "1", giving "10". An empty operand
                // returns the other one in uppercase, which is how the first hash enters the sum.
                digit = (Convert.ToInt32(longer[i].ToString(), 16) + Convert.ToInt32(padded[i].ToString(), 16)) + carry;
                if (digit > 15)
                {
                    digit -= 16;
                    carry = 1;
                }
                else
                {
                    carry = 0;
                }
                sum = digit.ToString("X") + sum;
            }
            if (carry > 0)
            {
                sum = "1" + sum;
            }
            return sum;
        }

        public string HentFingeraftryk(string strDir)
        {
            this.MD5Value = "";
            int startLevel = 0;
            // This index is read outside the try, so an empty path throws instead of returning an
            // empty string.
            if (strDir[strDir.Length - 1].ToString() == @"\")
            {
                strDir = strDir.Substring(0, strDir.Length - 1);
            }
            // Names are hashed from eight characters before the end of the root onward, so only
            // the root's last eight characters and the relative paths count. A root shorter than
            // eight characters makes Substring throw, and the result is then empty.
            this.HeadLen = (strDir.Length - 8);
            try
            {
                // Folders get a trailing backslash and all names are uppercased, so letter case
                // does not change the hash and a folder name differs from a file with the same
                // name.
                string dir = (strDir.ToUpper() + @"\");
                this.MD5Value = this.HEX_SUM(this.MD5Value, this.StringToMD5(dir.Substring(this.HeadLen)));
                foreach (string file in Directory.GetFiles(strDir))
                {
                    this.MD5Value = this.HEX_SUM(this.MD5Value, this.StringToMD5(file.Substring(this.HeadLen).ToUpper()));
                    this.MD5Value = this.HEX_SUM(this.MD5Value, this.FileToMD5(file));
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
                foreach (string subDir in Directory.GetDirectories(strDir))
                {
                    string dir = (subDir.ToUpper() + @"\");
                    this.MD5Value = this.HEX_SUM(this.MD5Value, this.StringToMD5(dir.Substring(this.HeadLen)));
                    foreach (string file in Directory.GetFiles(subDir))
                    {
                        this.MD5Value = this.HEX_SUM(this.MD5Value, this.StringToMD5(file.Substring(this.HeadLen).ToUpper()));
                        this.MD5Value = this.HEX_SUM(this.MD5Value, this.FileToMD5(file));
                    }
                    this.ExamineDir(subDir, StartLevel + 1);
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

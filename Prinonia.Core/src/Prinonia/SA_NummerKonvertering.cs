namespace Prinonia
{
    using System;

    internal class SA_NummerKonvertering
    {
        /// <summary>
        /// Accepts uppercase letters and digits only. An empty string counts as legal.
        /// </summary>
        public bool isCharsLegal(string str)
        {
            bool flag = true;
            string str2 = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            foreach (char ch in str)
            {
                if (str2.IndexOf(ch) == -1)
                {
                    flag = false;
                    break;
                }
            }
            return flag;
        }

        public bool IsStringInteger(string str)
        {
            bool flag = true;
            string str2 = "0123456789";
            if (str.Length == 0)
            {
                flag = false;
            }
            foreach (char ch in str)
            {
                if (str2.IndexOf(ch) == -1)
                {
                    flag = false;
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Turns a number from 0 to 31527 into a three-character code. Numbers below 1000 stay
        /// decimal and are zero-padded, so "5" becomes "005". Any invalid input returns "-1".
        /// </summary>
        public string NR_til_SANR(string str)
        {
            string str2 = "-1";
            try
            {
                str = str.Trim();
                if (!this.IsStringInteger(str))
                {
                    return "-1";
                }
                if (str.Length == 0)
                {
                    return "-1";
                }
                if (Convert.ToInt32(str) > 0x7b27)
                {
                    return "-1";
                }
                if (Convert.ToInt32(str) < 0x3e8)
                {
                    str2 = str;
                }
                else
                {
                    // Larger numbers are offset by 11896 and written in base 36, where digits
                    // above 9 use the characters from '7' + value. For example, 31527 gives 43423
                    // = 33·1296 + 18·36 + 7, which is "XI7".
                    int num = 0x2e78 + Convert.ToInt32(str);
                    int num2 = num / 0x510;
                    int num3 = num - (0x510 * num2);
                    int num4 = num3 / 0x24;
                    int num5 = num3 - (0x24 * num4);
                    str2 = num2 > 9 ? ((char) (0x37 + num2)).ToString() : num2.ToString();
                    if (num4 > 9)
                    {
                        str2 = str2 + ((char) (0x37 + num4)).ToString();
                    }
                    else
                    {
                        str2 = str2 + num4;
                    }
                    if (num5 > 9)
                    {
                        str2 = str2 + ((char) (0x37 + num5)).ToString();
                    }
                    else
                    {
                        str2 = str2 + num5;
                    }
                }
                // Padding applies only to the decimal branch, since the base-36 branch always
                // yields three characters.
                if (str2.Length == 1)
                {
                    str2 = "00" + str2;
                }
                else if (str2.Length == 2)
                {
                    str2 = "0" + str2;
                }
            }
            catch
            {
                return "-1";
            }
            return str2;
        }

        /// <summary>
        /// Reverses NR_til_SANR. The input must be exactly three characters. An all-digit code is
        /// returned unchanged, so "005" stays "005".
        /// </summary>
        public string SANR_til_NR(string str)
        {
            string str2 = "-1";
            try
            {
                str = str.Trim();
                if (str.Length != 3)
                {
                    return "-1";
                }
                if (!this.isCharsLegal(str))
                {
                    return "-1";
                }
                if (this.IsStringInteger(str))
                {
                    str2 = str;
                }
                else
                {
                    int num;
                    int num2;
                    int num3;
                    // A mixed code with a leading digit stands for 1000 to 1063 ("9Y8" to "9ZZ");
                    // any other such code is rejected below.
                    int num4 = (this.IsStringInteger(str[0].ToString()) ? Convert.ToInt32(str[0].ToString()) : str[0] - '7') * 0x510;
                    if (this.IsStringInteger(str[1].ToString()))
                    {
                        num = Convert.ToInt32(str[1].ToString()) * 0x24;
                    }
                    else
                    {
                        num = (str[1] - '7') * 0x24;
                    }
                    if (this.IsStringInteger(str[2].ToString()))
                    {
                        num2 = Convert.ToInt32(str[2].ToString());
                    }
                    else
                    {
                        num2 = str[2] - '7';
                    }
                    // Removes the 11896 offset. For example, "XI7" gives 42768 + 648 + 7 − 11896 =
                    // 31527.
                    num3 = ((num4 + num) + num2) - 0x2e78;
                    if (num3 < 0x3e8)
                    {
                        return "-1";
                    }
                    str2 = num3.ToString();
                }
            }
            catch
            {
                return "-1";
            }
            return str2;
        }
    }
}

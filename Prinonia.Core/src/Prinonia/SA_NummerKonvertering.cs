/*
 * Converts between numbers from 0 to 31527 and three-character codes of digits and uppercase
 * letters. NR_til_SANR keeps numbers below 1000 as padded decimal text and writes larger ones as
 * base-36 digits (0–9, then A–Z) after adding 11896. SANR_til_NR reverses this. Both trim
 * whitespace first and return "-1" for any input they reject, including any that throws.
 */
namespace Prinonia
{
    using System;

    internal class SA_NummerKonvertering
    {
        /// <summary>
        /// Only uppercase A–Z and 0–9 pass; an empty string counts as legal.
        /// </summary>
        public bool isCharsLegal(string str)
        {
            bool legal = true;
            string allowed = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            foreach (char ch in str)
            {
                if (allowed.IndexOf(ch) == -1)
                {
                    legal = false;
                    break;
                }
            }
            return legal;
        }

        /// <summary>
        /// Unlike isCharsLegal, this treats an empty string as not an integer; signs and spaces
        /// fail as well.
        /// </summary>
        public bool IsStringInteger(string str)
        {
            bool isInteger = true;
            string digits = "0123456789";
            if (str.Length == 0)
            {
                isInteger = false;
            }
            foreach (char ch in str)
            {
                if (digits.IndexOf(ch) == -1)
                {
                    isInteger = false;
                    break;
                }
            }
            return isInteger;
        }

        public string NR_til_SANR(string str)
        {
            string code = "-1";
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
                // Numbers above 31527 are rejected; a digit string too long for int makes Convert
                // throw, which also ends in "-1".
                if (Convert.ToInt32(str) > 0x7b27)
                {
                    return "-1";
                }
                if (Convert.ToInt32(str) < 0x3e8)
                {
                    code = str;
                }
                else
                {
                    // Example: 1000 + 11896 = 12896; 12896 / 1296 = 9, leaving 1232; 1232 / 36 =
                    // 34, leaving 8; 34 becomes (char)(55 + 34) = 'Y', giving "9Y8". The largest
                    // input, 31527, gives "XI7".
                    int offsetNumber = 0x2e78 + Convert.ToInt32(str);
                    int first = offsetNumber / 0x510;
                    int rest = offsetNumber - (0x510 * first);
                    int second = rest / 0x24;
                    int third = rest - (0x24 * second);
                    code = first > 9 ? ((char) (0x37 + first)).ToString() : first.ToString();
                    if (second > 9)
                    {
                        code = code + ((char) (0x37 + second)).ToString();
                    }
                    else
                    {
                        code = code + second;
                    }
                    if (third > 9)
                    {
                        code = code + ((char) (0x37 + third)).ToString();
                    }
                    else
                    {
                        code = code + third;
                    }
                }
                // Short results are zero-padded to three characters, so 7 gives "007" and 42 gives
                // "042".
                if (code.Length == 1)
                {
                    code = "00" + code;
                }
                else if (code.Length == 2)
                {
                    code = "0" + code;
                }
            }
            catch
            {
                return "-1";
            }
            return code;
        }

        public string SANR_til_NR(string str)
        {
            string number = "-1";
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
                // An all-digit code is returned as it stands, so "042" gives "042" with its
                // leading zero.
                if (this.IsStringInteger(str))
                {
                    number = str;
                }
                else
                {
                    int secondValue;
                    int thirdValue;
                    int result;
                    // A mixed code with a leading digit stands for 1000 to 1063 ("9Y8" to "9ZZ");
                    // any other such code is rejected below.
                    int firstValue = (this.IsStringInteger(str[0].ToString()) ? Convert.ToInt32(str[0].ToString()) : str[0] - '7') * 0x510;
                    if (this.IsStringInteger(str[1].ToString()))
                    {
                        secondValue = Convert.ToInt32(str[1].ToString()) * 0x24;
                    }
                    else
                    {
                        // Letters map to 10–35 by subtracting '7' (55); for example, 'Y' is 89 −
                        // 55 = 34.
                        secondValue = (str[1] - '7') * 0x24;
                    }
                    if (this.IsStringInteger(str[2].ToString()))
                    {
                        thirdValue = Convert.ToInt32(str[2].ToString());
                    }
                    else
                    {
                        thirdValue = str[2] - '7';
                    }
                    // Example: "9Y8" gives 9·1296 + 34·36 + 8 − 11896 = 1000. Results below 1000
                    // are rejected because those numbers are written as plain digits.
                    result = ((firstValue + secondValue) + thirdValue) - 0x2e78;
                    if (result < 0x3e8)
                    {
                        return "-1";
                    }
                    number = result.ToString();
                }
            }
            catch
            {
                return "-1";
            }
            return number;
        }
    }
}

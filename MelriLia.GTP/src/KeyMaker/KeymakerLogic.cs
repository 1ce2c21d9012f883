using System;
using System.Windows.Forms;
using System.Text;
using System.Security.Cryptography;

namespace KeyMaker
{
    /// <summary>
    /// The class responsible for MD5 intrisinsic knowledge, hex conversions and valid routines.
    /// </summary>
    public class KeymakerLogic
    {
        internal static string PreRedundant  = "PRE_REDUNDANT_PLACEHOLDER";
        internal static string PostRedundant = "POST_REDUNDANT_PLACEHOLDER";

        internal static string CryptString(string s)
        {
            MD5 checksumbuilder = new MD5CryptoServiceProvider();

            // ASCII encoding turns every non-ASCII character into '?', so strings that differ only
            // there hash alike; a null string throws here.
            byte [] asciiversionofs = Encoding.ASCII.GetBytes(s);
            byte [] checksum        = checksumbuilder.ComputeHash(asciiversionofs);

            return ToHex(checksum);
        }

        internal static bool Valid(string data, string md5str)
        {
            // The comparison is ordinal and case-sensitive, so md5str must use uppercase hex
            // digits to match.
            if (CryptString(data) == md5str) return true;
            else return false;
        }

        /// <summary>
        /// For this class the numbers 0-255 will be returnes as hex numbers
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private static string ToHex(byte[] x)
        {
            string retvalue = "";
            for (int i = 0; i < x.Length; i++)
            {
                // Byte 171 gives high 10 and low 11, so it becomes "AB"; each byte always yields
                // two digits, so 16 MD5 bytes make 32 characters.
                int high = (int)Math.Floor((double)(x[i]/16));
                int low  = x[i] % 16;
                retvalue += ToHex(high) + ToHex(low);
            }
            return retvalue;
        }

        /// <summary>
        /// For this class the numbers 0-15 will be returnes as hex numbers
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private static string ToHex(int x)
        {
            // Callers pass only 0 to 15 here.
            switch (x)
            {
                case 0: return "0";
                case 1: return "1";
                case 2: return "2";
                case 3: return "3";
                case 4: return "4";
                case 5: return "5";
                case 6: return "6";
                case 7: return "7";
                case 8: return "8";
                case 9: return "9";
                case 10: return "A";
                case 11: return "B";
                case 12: return "C";
                case 13: return "D";
                case 14: return "E";
                case 15: return "F";
                default: return "error";
            }
        }
    }

}

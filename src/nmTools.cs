using System;
using System.Text;

namespace gandalf
{
    public class nmTools
    {
        #region base64

        /// <summary>
        /// The settings' data encoding: the text's UTF-8 bytes as Base64.
        /// </summary>
        public static string base64_encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Throws a FormatException when the input is not Base64.
        /// </summary>
        public static string base64_decode(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        #endregion

        #region debug

        // Each message is one line on the standard error stream.
        public void _debug(string res)
        {
            Console.Error.WriteLine(res);
        }

        public void _debug(Exception ee)
        {
            _sdebug(ee);
        }

        public static void _sdebug(Exception ee)
        {
            Console.Error.WriteLine(ee.GetType().Name + ": " + ee.Message);
        }

        #endregion
    }
}

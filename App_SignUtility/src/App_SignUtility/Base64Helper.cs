/*
 * Decodes Base64 text to bytes and reads them as UTF-8; invalid Base64 makes Convert throw.
 */
using System;
using System.Text;

namespace App_SignUtility
{
    public static class Base64Helper
    {
        /// <summary>Base64解码为UTF-8文本</summary>
        public static string Base64Decode(string str)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(str));
        }
    }
}

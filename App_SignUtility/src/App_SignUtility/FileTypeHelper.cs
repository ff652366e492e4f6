/*
 * Classifies a file as PDF or ZIP from its first four bytes, and returns an empty string
 * otherwise.
 */
using System.IO;
using System.Text;

namespace App_SignUtility
{
    public static class FileTypeHelper
    {
        /// <summary>按文件头判断类型："PDF"、"ZIP"，其他返回空串</summary>
        public static string GetFileType(string filePath)
        {
            byte[] head = new byte[4];
            int n;
            using (var fs = File.OpenRead(filePath))
            {
                n = fs.Read(head, 0, head.Length);
            }
            // Only the bytes actually read are decoded, so a file shorter than four bytes never
            // matches.
            string s = Encoding.ASCII.GetString(head, 0, n);
            if (s == "%PDF")
            {
                return "PDF";
            }
            // All four bytes of the ZIP local-file-header signature must match, not just "PK".
            if (s == "PK\u0003\u0004")
            {
                return "ZIP";
            }
            return "";
        }
    }
}

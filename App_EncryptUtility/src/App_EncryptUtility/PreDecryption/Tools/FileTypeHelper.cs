/*
 * Classifies a file as PDF or ZIP from its first four bytes, and returns an empty string
 * otherwise.
 */
using System.IO;
using System.Text;

namespace App_EncryptUtility.PreDecryption.Tools
{
    public static class FileTypeHelper
    {
        /// <summary>
        /// 按文件头判断类型："PDF"、"ZIP"，其他返回空串
        /// </summary>
        public static string GetFileType(string path)
        {
            byte[] head = new byte[4];
            using (var fs = File.OpenRead(path))
            {
                fs.Read(head, 0, 4);
            }
            string sign = Encoding.ASCII.GetString(head);
            if (sign == "%PDF")
            {
                return "PDF";
            }
            // Only the first two bytes are tested here, so any file starting with "PK" counts as
            // ZIP.
            if (head[0] == 'P' && head[1] == 'K')
            {
                return "ZIP";
            }
            return "";
        }
    }
}

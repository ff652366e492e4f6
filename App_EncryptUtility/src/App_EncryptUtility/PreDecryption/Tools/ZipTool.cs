/*
 * Extracts a ZIP archive into a folder with DotNetZip, overwriting existing files, and reports
 * success as a bool.
 */
using Ionic.Zip;
using System;
using System.IO;

namespace App_EncryptUtility.PreDecryption.Tools
{
    public static class ZipTool
    {
        /// <summary>
        /// 解压zip到指定文件夹（文件已存在时覆盖），pwd为空表示无密码
        /// </summary>
        public static bool DeCompressFile(string zipPath, string dir, string pwd)
        {
            try
            {
                Directory.CreateDirectory(dir);
                using (var zip = ZipFile.Read(zipPath))
                {
                    // A null or empty pwd leaves the archive's password unset, which suits
                    // unencrypted archives.
                    if (!string.IsNullOrEmpty(pwd))
                    {
                        zip.Password = pwd;
                    }
                    zip.ExtractAll(dir, ExtractExistingFileAction.OverwriteSilently);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a wrong password or a missing file, is logged and turned
                // into false.
                LogAsyncWriter.Default.Error(ex, nameof(DeCompressFile));
                return false;
            }
        }
    }
}

/*
 * Handles ZIP packages of PDFs for signing. GetDownloadZipFileNamesAndDeCompressFile stores the
 * package in the static zipFile and extracts its entries into the Cache folder.
 * CompressFileAndUpload and CompressFileAndExport both call CompressFile first. CompressFile
 * rebuilds that same package from GlobalParams.fileCachePathList plus each PDF's matching .xml.
 * The package is then POSTed to GlobalParams.fileDestPath or copied there. Extraction must run
 * first, because zipFile stays null until it does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace App_SignUtility.Business
{
    /// <summary>
    /// 压缩包：下载后解压到缓存目录；签章后重新压缩（PDF及其签章记录xml）并上传或导出
    /// </summary>
    public static class DownloadUploadMultipleFiles
    {
        /// <summary>
        /// 导入的压缩包（缓存目录中），重新压缩时写回此文件
        /// </summary>
        private static FileInfo zipFile;

        /// <summary>
        /// Ends with a separator, so relative entry names can be appended by plain string
        /// concatenation.
        /// </summary>
        private static string CacheDir => GlobalParams.assemblyDir + "Cache" + Path.DirectorySeparatorChar;

        /// <summary>
        /// 解压压缩包到缓存目录，返回其中的文件名（相对缓存目录）
        /// </summary>
        public static List<string> GetDownloadZipFileNamesAndDeCompressFile(FileInfo fi, out string message)
        {
            message = string.Empty;
            var names = new List<string>();
            // zipFile is set before the try, so the package is remembered even if extraction
            // fails.
            zipFile = fi;
            try
            {
                using (var zip = ZipFile.Open(fi.FullName, ZipArchiveMode.Read, Encoding.UTF8))
                {
                    foreach (var entry in zip.Entries)
                    {
                        // Directory entries have an empty Name, so no file is written for them.
                        if (string.IsNullOrEmpty(entry.Name))
                        {
                            continue;
                        }
                        // Both slash kinds become the platform separator, so "docs/a.pdf" becomes
                        // "docs\a.pdf" on Windows.
                        string name = entry.FullName.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);
                        string path = Path.GetFullPath(CacheDir + name);
                        // GetFullPath resolves "..", so an entry such as "../x.pdf" that would
                        // land outside the cache folder fails this prefix test and is skipped.
                        if (!path.StartsWith(Path.GetFullPath(CacheDir), StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        entry.ExtractToFile(path, true);
                        // Names are relative to the cache folder; after an exception the list
                        // holds only the entries extracted before it, and message is set.
                        names.Add(name);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                message = "解压文件出错：" + ex.Message;
            }
            return names;
        }

        /// <summary>
        /// 重新压缩并上传到 GlobalParams.fileDestPath
        /// </summary>
        public static bool CompressFileAndUpload(out string message)
        {
            if (!CompressFile(out message))
            {
                return false;
            }
            try
            {
                using (var client = new WebClient())
                {
                    // The rebuilt package is sent as a multipart file upload, and the response
                    // bytes are logged as UTF-8 text.
                    byte[] result = client.UploadFile(new Uri(GlobalParams.fileDestPath), "POST", zipFile.FullName);
                    LogHelper.LogMessage("文件上传请求响应..." + Encoding.UTF8.GetString(result));
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LogMessage("上传文件异常，URL：" + GlobalParams.fileDestPath);
                LogHelper.LogException(ex);
                message = "上传文件异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 重新压缩并导出到 GlobalParams.fileDestPath（文件夹时以压缩包原名保存其中）
        /// </summary>
        public static bool CompressFileAndExport(out string message)
        {
            if (!CompressFile(out message))
            {
                return false;
            }
            try
            {
                // If fileDestPath is an existing folder, the package keeps its own name inside it
                // (folder out plus pack.zip gives out\pack.zip); otherwise fileDestPath is taken
                // as the target file path.
                string dest = Directory.Exists(GlobalParams.fileDestPath) ? Path.Combine(GlobalParams.fileDestPath, zipFile.Name) : GlobalParams.fileDestPath;
                // The parent folder is created so that copying to a new path works, and the copy
                // overwrites an existing file.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dest)));
                File.Copy(zipFile.FullName, dest, true);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                message = "导出文件异常：" + ex.Message;
                return false;
            }
        }

        private static bool CompressFile(out string message)
        {
            message = string.Empty;
            try
            {
                // This check comes before the delete, so the existing package is kept when there
                // is nothing to rebuild it from.
                if (zipFile == null || GlobalParams.fileCachePathList == null)
                {
                    message = "没有可压缩的文件";
                    return false;
                }
                string cacheDir = Path.GetFullPath(CacheDir);
                // Create mode fails on an existing file, so the old package is deleted to let the
                // new archive take its path.
                File.Delete(zipFile.FullName);
                using (var zip = ZipFile.Open(zipFile.FullName, ZipArchiveMode.Create, Encoding.UTF8))
                {
                    foreach (string pdf in GlobalParams.fileCachePathList)
                    {
                        // Each PDF is paired with a same-named .xml (a.pdf with a.xml), and any of
                        // these files that does not exist is skipped.
                        foreach (string file in new[] { pdf, Path.ChangeExtension(pdf, ".xml") })
                        {
                            if (File.Exists(file))
                            {
                                // Entry names are the path relative to the cache folder with
                                // forward slashes, so Cache\docs\a.pdf becomes docs/a.pdf, the
                                // same layout that extraction produced.
                                string name = Path.GetFullPath(file).Substring(cacheDir.Length).Replace(Path.DirectorySeparatorChar, '/');
                                zip.CreateEntryFromFile(file, name);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                message = "压缩文件出错：" + ex.Message;
                return false;
            }
        }
    }
}

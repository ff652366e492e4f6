/*
 * Base class that turns a request object into either a URL with a query string or a multipart
 * form, using reflection over the subclass's public fields and its url property. A subclass
 * supplies its path through a property named exactly url and its parameters as public fields. Each
 * field name becomes the key, so renaming a field changes what is sent. Null values are left out
 * of both forms, while empty strings are still sent.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace alnedor.Business.Dto
{
    /**
    * HTTP接口使用对象的基类
    */
    public class HttpBaseModelDto
    {
        /**
       * 将属性与属性值拼接为 QueryString
       */
        public string GetUrlWithQuery()
        {
            //获取类型
            Type type = this.GetType();
            // GetProperty returns null when the subclass has no url property, and this line then
            // throws NullReferenceException.
            string u = type.GetProperty("url").GetValue(this).ToString();
            // Only one leading slash is removed: "/a/b" becomes "a/b", while "//a" keeps one
            // slash.
            if (u.StartsWith("/"))
            {
                u = u.Substring(1);
            }
            StringBuilder url = new StringBuilder(u);
            if (!u.EndsWith("?"))
            {
                url.Append("?");
            }
            //获取所有属性信息
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo fi in fields)
            {
                if (fi.Name == "url")
                {
                    continue;
                }
                //获取对象属性值
                object val = fi.GetValue(this);
                //判断是否 有值
                if (val != null)
                {
                    url.Append(fi.Name);
                    url.Append("=");
                    url.Append(val);
                    url.Append("&");
                }
            }
            // Dropping the last character removes the trailing "&", or the "?" when no pair was
            // added. Example: tid "abc" on BuyerScanStatusDto gives
            // "wellavioBuyerController/getQRCodeIsScaned?tid=abc", and tid null gives
            // "wellavioBuyerController/getQRCodeIsScaned". Values are appended as their ToString
            // text, unescaped.
            return url.ToString().Substring(0, url.Length - 1);
        }

        /**
        * 将属性与属性值拼接为 QueryString
        */
        public string GetUrlWithQueryProperty()
        {
            //获取类型
            Type type = this.GetType();
            // Same steps as GetUrlWithQuery, but over public properties. For subclasses whose only
            // property is url, the result is the bare path with no query.
            string u = type.GetProperty("url").GetValue(this).ToString();
            if (u.StartsWith("/"))
            {
                u = u.Substring(1);
            }
            StringBuilder url = new StringBuilder(u);
            if (!u.EndsWith("?"))
            {
                url.Append("?");
            }
            //获取所有属性信息
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (property.Name == "url")
                {
                    continue;
                }
                //获取对象属性值
                object val = property.GetValue(this);
                //判断是否 有值
                if (val != null)
                {
                    url.Append(property.Name);
                    url.Append("=");
                    url.Append(val);
                    url.Append("&");
                }
            }
            return url.ToString().Substring(0, url.Length - 1);
        }

        /**
        * 返回 MultipartFormDataContent
        */
        public MultipartFormDataContent GetFormDataContent()
        {
            // Each non-null string field becomes a UTF-8 text part named after the field. Each
            // non-null FileInfo field becomes a part with the file's bytes and its file name.
            // Fields of any other type, such as a list, are skipped.
            MultipartFormDataContent content = new MultipartFormDataContent();
            //对 contentType 标准化赋值
            content.Headers.Add("ContentType", "multipart/form-data");

            //反射获取对象内所有属性
            FieldInfo[] fields = this.GetType().GetFields();
            foreach (FieldInfo fi in fields)
            {
                //获取属性的属性值
                object val = fi.GetValue(this);
                if (val == null)
                {
                    continue;
                }
                // 属性为 字符串类型
                if (fi.FieldType == typeof(string))
                {
                    content.Add(new StringContent(val.ToString(), Encoding.UTF8), fi.Name);
                }
                else if (fi.FieldType == typeof(FileInfo))
                {
                    //属性类型为 图片文件（文件路径）
                    FileInfo fileInfo = (FileInfo)val;
                    // File.ReadAllBytes loads the whole file into memory and throws if the file
                    // cannot be read.
                    content.Add(new ByteArrayContent(File.ReadAllBytes(fileInfo.FullName)), fi.Name, fileInfo.Name);
                }
            }
            return content;
        }
    }
}

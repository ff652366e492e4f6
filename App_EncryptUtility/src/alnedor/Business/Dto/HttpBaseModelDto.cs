/*
 * Builds HTTP request data from model objects by reflection. A derived model gives its endpoint
 * path through a public url property and its parameters as public members, and the base methods
 * read these back by name. Query strings take every non-null member as a name=value pair, and
 * multipart form data takes string and FileInfo fields. HttpSvcUrl holds the paths that the
 * derived models return from url.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace alnedor.Business.Dto
{
    /// <summary>
    /// Every derived type must declare a public property named url. Without it, GetProperty returns
    /// null and the call to GetValue on that result throws.
    /// </summary>
    public class HttpBaseModelDto
    {
        /// <summary>
        /// Appends each public field that has a non-null value, in the order reflection returns the
        /// fields, using the value's ToString text with no escaping. Example: on LoginQRCodeDto,
        /// setting platformCode to "pc" gives loginController/getQRCodeContent?platformCode=pc.
        /// </summary>
        public string GetUrlWithQuery()
        {
            var modelType = this.GetType();

            string url = modelType.GetProperty("url").GetValue(this).ToString();

            // The string starts with "/", so IndexOf returns 0 and only the first character is
            // dropped, which leaves a relative path.
            if (url.StartsWith("/"))
            {
                url = url.Substring(url.IndexOf("/") + 1);
            }

            
            StringBuilder query = new StringBuilder(url);
            // A url that already ends in "?" is kept as it is, so no second separator is added.
            if(!url.EndsWith("?"))
            {
                query.Append("?");
            }

            // GetFields returns only fields, so the url property never appears here. The name
            // check covers a derived type that adds a field named url.
            var paramFields = modelType.GetFields();
            foreach (var f in paramFields)
            {
                if (f.Name == "url")
                {
                    continue;
                }
                var value = f.GetValue(this);
                if (value != null)
                {
                    query.Append(f.Name);
                    query.Append("=");
                    query.Append(value);
                    query.Append("&");
                }
            }

            // Removes the last character, which is the "&" after the final pair, or the "?" itself
            // when no member had a value. So a model whose fields are all null yields the bare
            // path.
            return query.ToString().Substring(0, query.Length - 1);
        }

        /// <summary>
        /// Reads public properties instead of fields. The url property is skipped by its name, so
        /// the models here, which keep their parameters in fields, get back only the path.
        /// </summary>
        public string GetUrlWithQueryProperty()
        {
            var modelType = this.GetType();

            string url = modelType.GetProperty("url").GetValue(this).ToString();

            if (url.StartsWith("/"))
            {
                url = url.Substring(url.IndexOf("/") + 1);
            }

            
            StringBuilder query = new StringBuilder(url);
            if(!url.EndsWith("?"))
            {
                query.Append("?");
            }

            var paramFields = modelType.GetProperties();
            foreach (var f in paramFields)
            {
                if (f.Name == "url")
                {
                    continue;
                }
                var value = f.GetValue(this);
                if (value != null)
                {
                    query.Append(f.Name);
                    query.Append("=");
                    query.Append(value);
                    query.Append("&");
                }
            }

            return query.ToString().Substring(0, query.Length - 1);
        }

        /// <summary>
        /// Each string field becomes a UTF-8 text part named after the field, and each FileInfo
        /// field becomes a file part carrying the file's name. Fields of other types are skipped,
        /// and url is left out because it is a property.
        /// </summary>
        public MultipartFormDataContent GetFormDataContent()
        {
            var modelType = this.GetType();

            var formData = new MultipartFormDataContent();

            formData.Headers.Add("ContentType", "multipart/form-data");

            var paramFields = modelType.GetFields();
            foreach (var f in paramFields)
            {
                var value = f.GetValue(this);
                if (f.FieldType == typeof(string))
                {
                    // A null string field throws here, because ToString is called on the null
                    // value.
                    formData.Add(new StringContent(value.ToString(), Encoding.UTF8), f.Name);
                }
                else if (f.FieldType == typeof(System.IO.FileInfo))
                {
                    var file = (System.IO.FileInfo)value;
                    // Reads the whole file into memory when the form is built, so the file must
                    // exist at this point rather than at send time.
                    var byteContent = new ByteArrayContent(System.IO.File.ReadAllBytes(file.FullName));
                    formData.Add(byteContent, f.Name, file.Name);

                }
            }

            return formData;
        }
    }

    /// <summary>
    /// Each path starts with the slash that GetUrlWithQuery strips. The fields are static and not
    /// readonly, so assigning one changes it for every model that returns it.
    /// </summary>
    public class HttpSvcUrl
    {
        /// <summary>
        /// 获取授权通与密码二维情况
        /// </summary>
        public static string GetAuthorEncryptQRCode = "/sweepcodeController/getAuthorizationEncryptionQRCode";

        public static string GetAuthorEncCertInfo = "/sweepcodeController/getEncryptUserAndCertInfo";

        /// <summary>
        /// 获取扫码登录二维码
        /// </summary>
        public static string GetLoginQRCode = "/loginController/getQRCodeContent";

        /// <summary>
        /// 获取扫码登录状态地址
        /// </summary>
        public static string GetQRCodeIsScanned = "/loginController/getQRCodeIsScaned";

        /// <summary>
        /// 获取用户信息地址 
        /// </summary>
        public static string GetUserInfo = "/loginController/getQRCodeLoginInfo";

        public static string SetBindingInfo = "/loginController/setBindingInfoToAppService";

        /// <summary>
        /// 获取签署二维码
        /// </summary>
        public static string GetSignQRCode = "/noIdentitySignatureController/getNoIdentitySignatureQRCodeContent";

        /// <summary>
        /// 获取撤销签署二维码
        /// </summary>
        public static string GetRemoveSignQRCode = "/sweepcodeSignController/getWithdrawSignatureORCodeContent";

        /// <summary>
        /// 获取授权印文列表
        /// </summary>
        public static string GetSealImageListInfo = "/sweepcodeSignController/getSealImageListInfo";

        /// <summary>
        /// 获取签名二维码
        /// </summary>
        [Obsolete]
        public static string GetQRCodeInfoSignRSA = "/sweepcodeSignController/getSignatureQRCodeContent";

        /// <summary>
        /// 新版获取签名二维码
        /// </summary>
        [Obsolete]
        public static string GetQRCodeInfoSignSM2 = "/sweepcodeSignController/getSignatureQRCodeContentSM2";

        [Obsolete]
        public static string GetSignPubCert = "/sweepcodeSignController/getSignCertInfo";

        /// <summary>
        /// 获取签名证书
        /// </summary>
        [Obsolete]
        public static string GetSignCertInfoOrSet = "/sweepcodeSignController/getSignCertInfoOrSet";


        /// <summary>
        /// 提交签名hash值
        /// </summary>
        public static string SetSignHashListToAppService = "/sweepcodeSignController/setSignHashListToAppService";

        /// <summary>
        /// 获取签名状态
        /// </summary>
        public static string GetSignValue = "/sweepcodeSignController/getSignatureValue";

        /// <summary>
        /// 获取连续签署状态
        /// </summary>
        public static string GetIsExitSignCntn = "/sweepcodeSignController/getExitContinuitySignByApp";

        /// <summary>
        /// 退出连续签署
        /// </summary>
        public static string SetExitSignCntn = "/sweepcodeSignController/exitContinuitySign";

        /// <summary>
        /// 获取加密通与密文二维码
        /// </summary>
        public static string GetEncryptQRCode = "/encryptionController/getEncryptionQRCodeContent";

        /// <summary>
        /// 获取加密通接收证书
        /// </summary>
        public static string GetEncryptCert = "/encryptionController/getEncSignInfo";

        /// <summary>
        /// 获取解密二维码
        /// </summary>
        public static string GetDecryptQRCode = "/decryptController/getDecryptQRCodeContent";

        /// <summary>
        /// 提交非对称加密数据密文
        /// </summary>
        public static string SetEncryptEnvelope = "/decryptController/setEncryptionStrToAppService";

        /// <summary>
        /// 获取文件解密数据
        /// </summary>
        public static string GetDecryptData = "/decryptController/getDecryptInfo";

        /// <summary>
        /// 获取对称解密通信
        /// </summary>
        public static string GetSymDecryptInfo = "/decryptController/getSymDecryptInfo";

        
    }
}

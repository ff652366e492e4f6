/*
 * Wraps a remote service's QR-code, user, seal, signing, exit, certificate and decryption requests
 * as blocking static calls that return true or false plus a text in strDesc. The thin overloads at
 * the end take plain values, fill a dto and call a mid-level method. Each mid-level method builds
 * the URL from serviceUrl and the dto, logs it, sends it through RequestString, treats a non-empty
 * status string as an HTTP failure, then parses the JSON envelope with ParseHeader and checks the
 * fields it needs. Every mid-level method catches exceptions and reports them through strDesc
 * instead of throwing. A QR-code request fills the QRCodeVo whose tid and pid later wrappers send
 * back, and SetSignHashListToAppService replaces that tid in place.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;
using alnedor.Business.Dto;
using alnedor.Business.Vo;

namespace alnedor.Business
{
    /// <summary>
    /// Holds only static members, and each request builds its own HttpClient, so no connection or
    /// session survives between calls; the only shared state is the public settings field at the
    /// end.
    /// </summary>
    public class HttpRequestManager
    {
        /// <summary>
        /// Sends a request with an empty body and blocks on .Result until the body is read as text.
        /// statusCode stays "" only for 200 OK; any other code, including other 2xx codes, fills it
        /// while the body is still returned, so callers judge success by statusCode rather than by
        /// the returned text.
        /// </summary>
        public static string RequestString(string url, out string statusCode, string httpMethod = "POST")
        {
            statusCode = "";
            string mediaType = "application/json";

            using HttpClient httpClient = new HttpClient();
            // Thirty-second limit; a timeout surfaces as an exception through .Result, which the
            // mid-level methods catch and turn into strDesc.
            httpClient.Timeout = new TimeSpan(0, 0, 30);
            // The POST carries no payload: every parameter travels in the URL, and the JSON
            // content type is set only on this empty body.
            HttpContent httpContent = new StringContent("");
            httpContent.Headers.ContentType = new MediaTypeHeaderValue(mediaType);
            HttpResponseMessage response;
            // Any method other than GET, in any letter case, falls through to POST, which is also
            // the default argument.
            if (httpMethod.ToUpper() == "GET")
            {
                // new Uri needs an absolute URL and throws on a relative or malformed one;
                // AbsoluteUri is the escaped form that is actually sent.
                response = httpClient.GetAsync(new Uri(url).AbsoluteUri).Result;
            }
            else {
                response = httpClient.PostAsync(new Uri(url).AbsoluteUri, httpContent).Result;
            }
            if (response.StatusCode != HttpStatusCode.OK)
            {
                // Joins the numeric code and the enum name, e.g. 500 gives
                // "500-InternalServerError"; the text being non-empty is what marks the call as
                // failed for callers.
                statusCode = ((int)response.StatusCode) + "-" + response.StatusCode.ToString();
            }
            // The body is returned whether or not the status was OK, so callers can still log a
            // failure response; the response is disposed after reading.
            using (response) return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Reads a body shaped as {header:{returnCode,msg}, data:...} and returns true when
        /// returnCode is "0", "1", "-1", null or empty, handing data back in vo. Any other code
        /// returns false with strDesc holding code and message, e.g. returnCode "2" with msg "x"
        /// gives "2 x", and vo stays at default(T).
        /// </summary>
        public static bool ParseHeader<T>(string response, out T vo , out string strDesc)
        {
            strDesc = "";
            // vo is assigned before parsing, so if deserializing throws, a caller passing its own
            // variable finds it at default(T), null for classes, rather than at the object it held
            // before.
            vo = default(T);
            // Malformed JSON throws here, and a body that parses to null or has no header throws
            // on the next line; callers rely on their own catch blocks for these cases.
            HeaderDataVo<T> resp = JsonConvert.DeserializeObject<HeaderDataVo<T>>(response);
            if (resp.header.returnCode == "0" || resp.header.returnCode == "1" || String.IsNullOrEmpty(resp.header.returnCode) || resp.header.returnCode == "-1")
            {
                vo = resp.data;
                // On success a missing data field is replaced by a new T from its parameterless
                // constructor, e.g. an empty list for List<SignImageVo>, so callers can read vo
                // members without a null check; for string no default is made and vo can stay
                // null.
                if (vo == null && typeof(T) != typeof(String))
                {
                    vo = Activator.CreateInstance<T>();
                }
                return true;
            }
            else
            {
                // The code and message become the caller's error text and are also logged here.
                strDesc = resp.header.returnCode + " " + resp.header.msg;
                LogInternal.AddLog(strDesc);
                return false;
            }
        }

        /// <summary>
        /// Deserializes the whole body straight into T without any header check, then replaces a
        /// null result with a new T unless T is string.
        /// </summary>
        public static void ParseData<T>(string response, out T vo)
        {
            // A null body is handled as empty text before deserializing.
            if (response == null) { response = ""; }
            vo = JsonConvert.DeserializeObject<T>(response);
            if (vo == null&& typeof(T) != typeof(String))
            {
                vo = Activator.CreateInstance<T>();
            }
        }

        /// <summary>
        /// Multipart variant that posts formDataContent in the body instead of an empty one. It
        /// treats every 2xx code as success, so 201 leaves statusCode empty here while the other
        /// overload would fill it with "201-Created".
        /// </summary>
        public static string RequestString(string url, MultipartFormDataContent formDataContent, out string statusCode)
        {
            statusCode = "";

            using HttpClient httpClient = new HttpClient();
            httpClient.Timeout = new TimeSpan(0, 0, 30);
            using HttpResponseMessage response= httpClient.PostAsync(new Uri(url).AbsoluteUri, formDataContent).Result;
            if (!response.IsSuccessStatusCode)
            {
                statusCode = ((int)response.StatusCode) + "-" + response.StatusCode.ToString();
            }
            // The body is read while the using declaration still holds the response; disposal
            // happens when the method returns.
            return response.Content.ReadAsStringAsync().Result;
        }


        /// <summary>
        /// Requests a login QR code. Follows the steps shared by the mid-level methods: URL from
        /// serviceUrl plus the dto's query text, log, POST, stop if strDesc is non-empty,
        /// ParseHeader, then check the fields the caller needs. It returns false with strDesc set
        /// by whichever step failed.
        /// </summary>
        public static bool GetLoginQRCode(string serviceUrl, LoginQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            // Pre-set so vo has a value when the request fails; ParseHeader overwrites it and
            // leaves it null when the header is rejected.
            vo = new QRCodeVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                // strDesc doubles as the status output: "" here means HTTP 200, and ParseHeader
                // may overwrite it below.
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<QRCodeVo>(strRet, out vo, out strDesc))
                    {
                        // An accepted header with no tid still returns false, with a fixed
                        // message.
                        if (String.IsNullOrWhiteSpace(vo.tid))
                        {
                            strDesc = "return QRCode,tid is null";
                            LogInternal.AddLog(strDesc);
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                }
                else
                {
                    // A non-OK body is logged next to its status but not parsed.
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                // Any exception from URL building, the request, a timeout or parsing ends here:
                // ret stays false, strDesc gets the message and the full trace goes to the log.
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Fetches the QR image for qrcodeContent and hands back the raw body in vo without
        /// ParseHeader, so any body sent with a 200 counts as success.
        /// </summary>
        public static bool GetQRCodeImage(string serviceUrl, string qrcodeContent, out string vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                // qrcodeContent is appended exactly as passed; no encoding is applied here.
                string url = serviceUrl + "/loginController/getQRCode?content=" + qrcodeContent;
                LogInternal.AddLog("request:" + serviceUrl + "/loginController/getQRCode?content=" + qrcodeContent);

                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    vo = strRet;
                    ret = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Polls the scan state for a QR code; success needs only an accepted header, and the state
        /// itself stays inside vo.
        /// </summary>
        public static bool GetQRCodeIsScanned(string serviceUrl, ScanStatusDto dto, out ScanStatusVo vo, out string strDesc)
        {
            bool ret = false;
            vo =  new ScanStatusVo();
            strDesc = "";
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();

                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<ScanStatusVo>(strRet, out vo, out strDesc))
                    {
                        ret = true;
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Fetches the user record for a code; no field is checked, so an accepted header with no
        /// data yields the empty UserInfoVo that ParseHeader creates.
        /// </summary>
        public static bool GetUserInfo(string serviceUrl, UserInfoDto dto, out UserInfoVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new UserInfoVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<UserInfoVo>(strRet, out vo, out strDesc))
                    {
                        ret = true;
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Requests a signing QR code, with the same tid requirement as the login code.
        /// </summary>
        public static bool GetSignQRCode(string serviceUrl, SignQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<QRCodeVo>(strRet, out vo,out strDesc))
                    {
                        if (String.IsNullOrWhiteSpace(vo.tid))
                        {
                            strDesc = "return QRCode,tid is null";
                            LogInternal.AddLog(strDesc);
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Lists the seal images available to the user; success needs at least one entry with a
        /// sealBelong value.
        /// </summary>
        public static bool GetSealImageListInfo(string serviceUrl, SignImageListDto dto, out List<SignImageVo> vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new List<SignImageVo>();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<List<SignImageVo>>(strRet, out vo, out strDesc))
                    {
                        // Only the first entry's sealBelong is checked; an empty list or a blank
                        // first sealBelong returns false with the fixed message below even though
                        // the header was accepted.
                        if (vo != null && vo.Count>0 && !String.IsNullOrWhiteSpace(vo[0].sealBelong))
                        {
                            ret = true;
                        }
                        else
                        {
                            strDesc = "证书未查到印章，请在CA共享互认APP中设置个人签名或申请单位印章授权后，再进行扫码签章操作。";
                            LogInternal.AddLog(strDesc);
                        }
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Sends the hash list for signing and returns the tid from the response in vo.
        /// </summary>
        public static bool SetSignHashListToAppService(string serviceUrl, SetSignHashDto dto, out string vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                // Encoded in place and, unlike the envelope JSON further down, not put back, so
                // the caller's dto keeps the encoded text; e.g. "a b" becomes "a+b", and sending
                // the same dto again would encode it a second time.
                dto.hashCodeList = HttpUtility.UrlEncode(dto.hashCodeList, Encoding.UTF8);
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    // The object made here is replaced through the out argument; only the tid of
                    // the parsed result is used.
                    QRCodeVo o = new QRCodeVo();
                    if (ParseHeader<QRCodeVo>(strRet, out o, out strDesc))
                    {
                        vo = o.tid;
                        // A blank tid fails with its own message, since the tid is the whole
                        // result of this call.
                        if (String.IsNullOrWhiteSpace(vo))
                        {
                            strDesc = "new tid is null";
                            LogInternal.AddLog(strDesc);
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Collects signature values into vo.signValueResults from either of the two response
        /// shapes handled at the branch below.
        /// </summary>
        public static bool GetSignValue(string serviceUrl, SignValueDto dto, out SignValueListVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new SignValueListVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<SignValueListVo>(strRet, out vo, out strDesc))
                    {
                        if (vo != null)
                        {
                            // Without signatureValueList the single signatureValue, if non-empty,
                            // is the only result; otherwise signatureValueList is a JSON string
                            // holding an array that is parsed on its own. E.g.
                            // "[{\"signatureValue\":\"A\"},{\"signatureValue\":\"\"}]" adds just
                            // "A".
                            if (vo.signatureValueList == null)
                            {
                                if (!String.IsNullOrEmpty(vo.signatureValue))
                                {
                                    vo.signValueResults.Add(vo.signatureValue);
                                }
                            }
                            else
                            {
                                foreach (SignValueVo v in JsonConvert.DeserializeObject<List<SignValueVo>>(vo.signatureValueList))
                                {
                                    if (!String.IsNullOrEmpty(v.signatureValue))
                                    {
                                        vo.signValueResults.Add(v.signatureValue);
                                    }
                                }
                                
                            }
                        }
                        else
                        {
                            vo = new SignValueListVo();
                        }
                        // Success does not depend on how many values were found; an empty
                        // signValueResults still returns true.
                        ret = true;
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Reads the exit state for a pid; vo is replaced by a new object if null so the wrapper
        /// can read exitType from it.
        /// </summary>
        public static bool GetIsExitSignCntn(string serviceUrl, ExitSignStatusDto dto, out ExitSignStatusVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new ExitSignStatusVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<ExitSignStatusVo>(strRet, out vo, out strDesc))
                    {
                        if (vo == null)
                        {
                            vo = new ExitSignStatusVo();
                        }
                        ret = true;
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Sets the exit state; the response data goes to vo but is not checked.
        /// </summary>
        public static bool SetExitSignCntn(string serviceUrl, SetExitSignStatusDto dto, out string vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    // With T as string ParseHeader creates no default, so vo may be null even on
                    // success.
                    if (!ParseHeader<String>(strRet, out vo, out strDesc))
                    {
                        // Returns from inside the try; the result is the same false the shared
                        // return below would give.
                        return false;
                    }
                    ret = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Requests a QR code for removing a signing certificate, which the wrapper identifies by
        /// certSn; the same tid check applies.
        /// </summary>
        public static bool GetRemoveSignQRCode(string serviceUrl, RemoveSignQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<QRCodeVo>(strRet, out vo, out strDesc))
                    {
                        if (String.IsNullOrWhiteSpace(vo.tid))
                        {
                            strDesc = "return QRCode,tid is null";
                            LogInternal.AddLog(strDesc);
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Requests an encryption QR code, with the same tid check as the other QR code requests.
        /// </summary>
        public static bool GetEncryptQRCode(string serviceUrl, EncryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<QRCodeVo>(strRet, out vo, out strDesc))
                    {
                        if (String.IsNullOrWhiteSpace(vo.tid))
                        {
                            strDesc = "return QRCode,tid is null";
                            LogInternal.AddLog(strDesc);
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Fetches encryption certificate details for a tid; none of its fields are checked here.
        /// </summary>
        public static bool GetEncCertInfo(string serviceUrl, EncryptCertDto dto, out EncryptCertVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new EncryptCertVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<EncryptCertVo>(strRet, out vo, out strDesc))
                    {
                        ret = true;
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Requests a decryption QR code, with the same tid check.
        /// </summary>
        public static bool GetDecryptQRCode(string serviceUrl, DecryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<QRCodeVo>(strRet, out vo, out strDesc))
                    {
                        if (String.IsNullOrWhiteSpace(vo.tid))
                        {
                            strDesc = "return QRCode,tid is null";
                            LogInternal.AddLog(strDesc);
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Submits the envelope JSON for a tid; success needs a non-empty body and an accepted
        /// header.
        /// </summary>
        public static bool SetEncryptEnvelopeInfo(string serviceUrl, SetEncryptEnvelopeDto dto, out string vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                // Encoded in place before the query is built, like the hash list above, because
                // the envelope JSON holds characters that would break the query string; then put
                // back, so a dto sent again (after a refresh) is not encoded twice.
                string json = dto.encryptInfoJson;
                dto.encryptInfoJson = HttpUtility.UrlEncode(dto.encryptInfoJson, Encoding.UTF8);
                string url = serviceUrl + dto.GetUrlWithQuery();
                dto.encryptInfoJson = json;
                // The logged URL shows the envelope in its encoded form, exactly as sent.
                LogInternal.AddLog("request:" + url);
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    // A 200 response with an empty body is reported as a failure with a fixed
                    // message before ParseHeader is reached.
                    if (strRet == "")
                    {
                        strDesc = "重复提交";
                        return false;
                    }
                    
                    if (!ParseHeader<string>(strRet, out vo, out strDesc))
                    {
                        return false;
                    }
                    ret = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Fetches decrypted results for a tid as a list; the per-entry status is judged in the
        /// wrapper further down.
        /// </summary>
        public static bool GetDecryptedData(string serviceUrl, DecryptDataDto dto, out List<DecryptDataVo> vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new List<DecryptDataVo>();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<List<DecryptDataVo>>(strRet, out vo, out strDesc))
                    {
                        ret = true;
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Same steps and tid check as GetEncryptQRCode, using the Author dto and its query.
        /// </summary>
        public static bool GetAuthorEncryptQRCode(string serviceUrl, AuthorEncryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<QRCodeVo>(strRet, out vo, out strDesc))
                    {
                        if (String.IsNullOrWhiteSpace(vo.tid))
                        {
                            strDesc = "return QRCode,tid is null";
                            LogInternal.AddLog(strDesc);
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Same steps as GetEncCertInfo, using the Author dto; the result fields are not checked.
        /// </summary>
        public static bool GetAuthorEncCertInfo(string serviceUrl, AuthorEncryptCertDto dto, out AuthorEncryptCertVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new AuthorEncryptCertVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<AuthorEncryptCertVo>(strRet, out vo, out strDesc))
                    {
                        ret = true;
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Same steps and tid check as GetDecryptQRCode, using the Author dto.
        /// </summary>
        public static bool GetAuthorDecryptQRCode(string serviceUrl, AuthorDecryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                string url = serviceUrl + dto.GetUrlWithQuery();
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                string strRet = RequestString(url, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    if (ParseHeader<QRCodeVo>(strRet, out vo, out strDesc))
                    {
                        if (String.IsNullOrWhiteSpace(vo.tid))
                        {
                            strDesc = "return QRCode,tid is null";
                            LogInternal.AddLog(strDesc);
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Asks the service to decrypt encryptedFile into decryptedFile with symAlg and symKey; the
        /// path comes from HttpSvcUrl instead of a dto, and only whether the header is accepted
        /// matters.
        /// </summary>
        public static bool GetSymDecryptInfo(string serviceUrl, string encryptedFile, string symAlg,string symKey, string decryptedFile,out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            try
            {
                string url = serviceUrl;
                // The values go into the request URL URL-encoded. Only the logged copy below
                // replaces the key with "***", so the logged request differs from the one sent.
                string query = String.Format(HttpSvcUrl.GetSymDecryptInfo+ "?encryptedFile={0}&symAlg={1}&symKey={2}&decryptedFile={3}", HttpUtility.UrlEncode(encryptedFile, Encoding.UTF8), HttpUtility.UrlEncode(symAlg, Encoding.UTF8), HttpUtility.UrlEncode(symKey, Encoding.UTF8), HttpUtility.UrlEncode(decryptedFile, Encoding.UTF8));
                string logQuery = String.Format(HttpSvcUrl.GetSymDecryptInfo + "?encryptedFile={0}&symAlg={1}&symKey={2}&decryptedFile={3}", encryptedFile, symAlg, "***", decryptedFile);
                LogInternal.AddLog("request:" + serviceUrl + logQuery);
                string strRet = RequestString(url + query, out strDesc, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + strRet);
                    String vo;
                    // The data string is discarded; true only means the service accepted the
                    // request.
                    if (ParseHeader<String>(strRet, out vo, out strDesc))
                    {
                        ret = true;
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + strRet);
                }
            }
            catch (Exception e)
            {
                strDesc = e.Message;
                LogInternal.AddLog(e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Wrappers from here on fill a dto from plain arguments and unwrap the fields the caller
        /// needs. The dto is built outside any try, so a null argument object such as userInfo or
        /// qRCodeInfo throws to the caller instead of returning false.
        /// </summary>
        public static bool GetQRCodeInfoLogin(string serviceUrl,string platformCode, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            return GetLoginQRCode(serviceUrl, new LoginQRCodeDto { platformCode = platformCode }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// On success strDesc holds the isScaned value rather than an error, so callers read the
        /// scan state from strDesc; on failure it holds the error text.
        /// </summary>
        public static bool GetQRCodeIsScanned(string serviceUrl, string tid, out string strDesc)
        {
            ScanStatusVo scanStatus = new ScanStatusVo();
            bool bRet = GetQRCodeIsScanned(serviceUrl, new ScanStatusDto { tId = tid }, out scanStatus, out strDesc);
            if (bRet)
            {
                strDesc = scanStatus.isScaned;
            }
            return bRet;
        }

        /// <summary>
        /// Fetches the user record for tid; userInfo is whatever GetUserInfo left in its out
        /// argument.
        /// </summary>
        public static bool GetLoginInfo(string serviceUrl, string tid, out UserInfoVo userInfo, out string strDesc)
        {
            return GetUserInfo(serviceUrl, new UserInfoDto { tId = tid }, out userInfo, out strDesc);
        }

        public static bool GetQRCodeInfoUnlimitedSign(string serviceUrl, string platformCode, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            return GetSignQRCode(serviceUrl, new SignQRCodeDto { platformCode = platformCode }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// Copies the user's token, both transaction codes and certBelongType into the seal list
        /// request.
        /// </summary>
        public static bool GetSealImageListInfo(string serviceUrl, UserInfoVo userInfo, out List<SignImageVo> signImages, out string strDesc)
        {
            return GetSealImageListInfo(serviceUrl, new SignImageListDto() { accessToken = userInfo.accessToken, personalTransactionCode = userInfo.personalTransactionCode, unifiedTransactionCode = userInfo.unifiedTransactionCode,certBelongType = userInfo.certBelongType }, out signImages, out strDesc);
        }

        /// <summary>
        /// Sends hashCodeList to sign under qRCodeInfo's pid, the chosen seal and the user's token.
        /// On success the returned tid is written into qRCodeInfo, so the caller's object then
        /// carries the new tid; on failure qRCodeInfo is left as it was.
        /// </summary>
        public static bool SetSignHashListToAppService(string serviceUrl, string platformCode, string hashCodeList, string continueSign, QRCodeVo qRCodeInfo,SignImageVo signImage,UserInfoVo userInfo, out string strDesc)
        {
            string tid = "";
            // hashCodeList goes in raw; the inner call encodes the dto's copy. sealId takes the
            // seal's sealToOrgId.
            bool bRet= SetSignHashListToAppService(serviceUrl, 
                new SetSignHashDto
                { 
                    platformCode = platformCode,
                    hashCodeList = hashCodeList, 
                    signContinued = continueSign, 
                    PId = qRCodeInfo.pid, 
                    accessToken = userInfo.accessToken, 
                    personalTransactionCode = userInfo.personalTransactionCode, 
                    unifiedTransactionCode = userInfo.unifiedTransactionCode, 
                    userType = userInfo.userType, 
                    sealBelong = signImage.sealBelong,
                    sealId = signImage.sealToOrgId,
                    sealImageType = signImage.sealImageType
                },out tid,out strDesc);
            if(bRet)
            {
                qRCodeInfo.tid = tid;
            }
            return bRet;
        }

        /// <summary>
        /// Returns only the signature values; on failure signValueList is the empty list made here.
        /// </summary>
        public static bool GetSignValue(string serviceUrl, string tid, out List<string> signValueList, out string strDesc)
        {
            SignValueListVo signValue = new SignValueListVo();
            signValueList = new List<string>();
            bool bRet  =  GetSignValue(serviceUrl, new SignValueDto { tId = tid }, out signValue, out strDesc);
            if(bRet)
            {
                // The returned list is the same object as the response's signValueResults, not a
                // copy.
                signValueList = signValue.signValueResults; 
            }
            return bRet;
        }

        /// <summary>
        /// Same as the overload above, also returning pubCert from the response, left "" on
        /// failure.
        /// </summary>
        public static bool GetSignValue(string serviceUrl, string tid, out List<string> signValueList, out string pubCert, out string strDesc)
        {
            SignValueListVo signValue = new SignValueListVo();
            signValueList = new List<string>();
            pubCert = "";
            bool bRet = GetSignValue(serviceUrl, new SignValueDto { tId = tid }, out signValue, out strDesc);
            if (bRet)
            {
                signValueList = signValue.signValueResults;
                pubCert = signValue.pubCert;
            }
            return bRet;
        }

        /// <summary>
        /// Returns exitType for pid on success and "" otherwise.
        /// </summary>
        public static bool GetIsExitSignCntn(string serviceUrl, string pid, out string exitType, out string strDesc)
        {
            ExitSignStatusVo exit = new ExitSignStatusVo();
            exitType = "";
            bool bRet = GetIsExitSignCntn(serviceUrl, new ExitSignStatusDto { PId = pid }, out exit, out strDesc);
            if (bRet){
                exitType = exit.exitType;
            }
            return bRet;
        }

        /// <summary>
        /// The response data is dropped; only the bool and strDesc reach the caller.
        /// </summary>
        public static bool SetExitSignCntn(string serviceUrl,string platformCode, string pid, string accessToken, out string strDesc)
        {
            string vo;
            return SetExitSignCntn(serviceUrl, new SetExitSignStatusDto { accessToken = accessToken,PId = pid,platformCode = platformCode }, out vo, out strDesc);
        }

        /// <summary>
        /// Requests the removal QR code for the certificate with serial certSn under platformCode.
        /// </summary>
        public static bool GetQRCodeInfoCancelSign(string serviceUrl, string platformCode, string certSn, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            return GetRemoveSignQRCode(serviceUrl, new RemoveSignQRCodeDto { platformCode = platformCode ,certSn = certSn}, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// Encryption QR code request carrying the user's transaction codes and userType.
        /// </summary>
        public static bool GetQRCodeInfoEnc(string serviceUrl, string platformCode, UserInfoVo userInfo, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            return GetEncryptQRCode(serviceUrl, new EncryptQRCodeDto { platformCode = platformCode,personalTransactionCode = userInfo.personalTransactionCode
                ,unifiedTransactionCode = userInfo.unifiedTransactionCode,userType = userInfo.userType }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// Reads the encryption certificate fields for qRCodeInfo.tid into three outputs that stay
        /// "" on failure.
        /// </summary>
        public static bool GetEncInfo(string serviceUrl,  QRCodeVo qRCodeInfo, out string encPubCert, out string encCertSn, out string caOrgType,out string strDesc)
        {
            EncryptCertVo vo = new EncryptCertVo();
            encPubCert = "";
            encCertSn = "";
            caOrgType = "";
            bool bRet = GetEncCertInfo(serviceUrl, new EncryptCertDto { tId = qRCodeInfo.tid}, out vo, out strDesc);
            if (bRet) 
            {
                encPubCert = vo.encPubCert;
                encCertSn = vo.encCertSn;
                caOrgType = vo.caOrgType;
                
            }
            return bRet;
        }

        /// <summary>
        /// Decryption QR code request carrying the user's transaction codes and userType.
        /// </summary>
        public static bool GetQRCodeInfoDec(string serviceUrl, string platformCode , UserInfoVo userInfo, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            return GetDecryptQRCode(serviceUrl, new DecryptQRCodeDto
            {
                platformCode = platformCode,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                userType = userInfo.userType
            }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// Submits decInfo as the envelope JSON for qRCodeInfo.tid with the user's codes and token;
        /// the response data is dropped.
        /// </summary>
        public static bool SetDecInfo(string serviceUrl, QRCodeVo qRCodeInfo, UserInfoVo userInfo, string decInfo,out string strDesc)
        {
            string vo;
            return SetEncryptEnvelopeInfo(serviceUrl, new SetEncryptEnvelopeDto
            {
                tId = qRCodeInfo.tid,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                accessToken = userInfo.accessToken,
                encryptInfoJson = decInfo
            }, out vo, out strDesc);
        }

        /// <summary>
        /// Returns decrypted results for qRCodeInfo.tid as JSON text plus the first decrypted
        /// value.
        /// </summary>
        public static bool GetDecryptedData(string serviceUrl, QRCodeVo qRCodeInfo, out string decData, out string decValue, out string strDesc)
        {
            decData = "";
            decValue = "";
            List<DecryptDataVo> vo;
            bool bRet=GetDecryptedData(serviceUrl, new DecryptDataDto { tId = qRCodeInfo.tid}, out vo, out strDesc);
            // Only the first entry's decryptStatus decides the outcome, and "0" means decrypted;
            // any other status returns false. An empty list leaves both outputs empty while
            // keeping the result from the request.
            if (bRet && vo != null && vo.Count > 0)
            {
                if (vo[0].decryptStatus == "0")
                {
                    
                    // decData is the whole list as indented JSON, every entry included, while
                    // decValue is only the first entry's decryptStr.
                    decData = JsonConvert.SerializeObject(vo,Formatting.Indented);
                    decValue = vo[0].decryptStr;
                    bRet = true;
                }
                else
                {
                    // The first entry's status info becomes the error text.
                    strDesc = vo[0].decryptStatusInfo;
                    bRet = false;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Settings that leave out null-valued members when passed to JsonConvert; the field is
        /// public, static and assignable, so a change made anywhere applies to every later use of
        /// it.
        /// </summary>
        public static JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings() 
        { NullValueHandling = NullValueHandling.Ignore };

    }
}

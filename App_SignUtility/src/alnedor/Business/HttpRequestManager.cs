/*
 * Turns a remote signing service's HTTP endpoints into static calls that each return a success
 * flag, with the result and an error text in out parameters. Each request-making business method
 * builds a URL from a service address plus a dto's query string and sends it through
 * RequestString. It treats an empty status text as HTTP success, then unwraps the body either
 * through ParseHeader (a header/data envelope whose return code decides success) or ParseData (a
 * bare object). Exceptions raised while sending or parsing are caught in those methods, logged and
 * returned as strDesc with false. Short overloads build dtos from earlier results (QR code info,
 * user info, a chosen seal), so a tid from a QR-code call feeds scan status, user info, signature
 * values and decryption. Default, buyer and expert variants repeat this pattern, and GetExpertList
 * works locally without a request.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json;
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using App_SignUtility.Business.Vo;
using System.Linq;

namespace alnedor.Business
{
    /// <summary>
    /// Holds no per-call state: every method is static, and each request creates and disposes its
    /// own HttpClient, so the only static member is the serializer settings field.
    /// </summary>
    public class HttpRequestManager
    {
        /// <summary>
        /// Public, static and writable: it omits null-valued members wherever it is passed to a
        /// serializer, and any reassignment or edit is seen by every user of the field.
        /// </summary>
        public static JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };


        #region 请求封装

        /// <summary>
        /// 请求封装
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="statusCode">http状态码</param>
        /// <param name="jsonStr">请求参数</param>
        /// <param name="httpMethod">请求方式 get、post</param>
        /// <returns>应答数据字符串</returns>
        public static string RequestString(string url, out string statusCode, string jsonStr = "", string httpMethod = "POST")
        {
            // Network failures surface from the blocking .Result calls wrapped in
            // AggregateException and are replaced by a fixed user-facing network-error message;
            // any other exception, such as a UriFormatException from a malformed url, is rethrown.
            try
            {
                // An empty statusCode is the success signal callers test. It stays empty for a 200
                // reply, and it is the only output when the call throws before a response arrives.
                statusCode = "";

                string contentType = "application/json";
                using (var httpClient = new HttpClient())
                {
                    // Thirty seconds; a slower server cancels the request, and the cancellation
                    // reaches the AggregateException catch below through .Result.
                    httpClient.Timeout = new TimeSpan(0, 0, 30);
                    // The body is built even for GET, where it is not sent. The wrappers in this
                    // class leave jsonStr empty except CallbackAfterSigning, so most requests go
                    // as POST with an empty JSON body and every parameter in the query string.
                    HttpContent httpContent = new StringContent(jsonStr);
                    // StringContent would otherwise be labelled text/plain; this replaces the
                    // whole header with application/json, with no charset parameter.
                    httpContent.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                    HttpResponseMessage response;
                    // The method name is compared after ToUpper, so "get" and "Get" also mean GET;
                    // anything else, including PUT or DELETE, is sent as POST.
                    if (httpMethod.ToUpper() == "GET")
                    {
                        // new Uri(url).AbsoluteUri normalises the address, escaping characters
                        // such as spaces but leaving & and # as delimiters, and the call blocks
                        // the current thread until the response arrives.
                        response = httpClient.GetAsync(new Uri(url).AbsoluteUri).Result;
                    }
                    else
                    {
                        // Sends httpContent, so jsonStr travels as the request body with the JSON
                        // content type set above.
                        response = httpClient.PostAsync(new Uri(url).AbsoluteUri, httpContent).Result;
                    }
                    // Only exactly 200 counts as success here, so a 201 or 204 reply also fills
                    // statusCode; the multipart overload below accepts any 2xx instead.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        // Joins the numeric code and the enum name, for example 404 gives
                        // "404-NotFound" and 500 gives "500-InternalServerError".
                        statusCode = ((int)response.StatusCode).ToString() + "-" + response.StatusCode.ToString();
                    }
                    // The body is read and returned whatever the status, so callers can log an
                    // error page, but they must check statusCode before trusting the content.
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
            catch (AggregateException aEx)
            {
                // Only this fixed text reaches the caller; the inner exception is not attached, so
                // its details appear neither in strDesc nor in the callers' logs.
                throw new Exception("网络异常，请检查网络后重试。");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unwraps a {header, data} envelope. Return codes "0", "1", "-1", null or empty mean
        /// success and hand back data; any other code returns false with strDesc set to code and
        /// message joined by a space, e.g. code "1001" with msg "x" gives "1001 x". vo is set to
        /// default(T) first, and since an out parameter aliases the caller's variable, a failed or
        /// throwing parse leaves the caller's vo null even when it was pre-filled. Deserialization
        /// errors are not caught here.
        /// </summary>
        public static bool ParseHeader<T>(string response, out T vo, out string strDesc)
        {
            strDesc = "";
            vo = default(T);
            // An empty body deserializes to null, and a body without a header object leaves header
            // null, so the access on the next line throws; the calling business method's catch
            // turns that into strDesc.
            var data = JsonConvert.DeserializeObject<HeaderDataVo<T>>(response);
            if (data.header.returnCode == "0" || data.header.returnCode == "1" || string.IsNullOrEmpty(data.header.returnCode) || data.header.returnCode == "-1")
            {
                vo = data.data;
                // A success with no data still yields a fresh T (an empty list for list types, a
                // default object otherwise), so callers can read members without a null check.
                // string is excluded because it has no parameterless constructor, so it stays
                // null.
                if (vo == null && !(typeof(T) == typeof(string)))
                    vo = Activator.CreateInstance<T>();
                return true;
            }
            else
            {
                strDesc = data.header.returnCode + " " + data.header.msg;
                // Only header failures are logged here; callers log the raw response themselves
                // before calling, so both lines appear in the log.
                LogInternal.AddLog(strDesc);
                return false;
            }
        }


        /// <summary>
        /// Used for replies that are the object itself with no header envelope. No return code is
        /// checked, so an error body parses into an object with empty fields, and callers notice it
        /// only through their own checks such as a blank tid.
        /// </summary>
        public static void ParseData<T>(string response, out T vo)
        {
            // A null body becomes an empty string, which the Newtonsoft.Json library deserializes
            // to null instead of throwing, and the step below then supplies a new instance.
            if (response == null)
            {
                response = "";
            }
            vo = JsonConvert.DeserializeObject<T>(response);
            // Same fallback as ParseHeader: the buyer and expert QR methods read vo.tid right
            // after this call, which relies on vo never being null for class types.
            if (vo == null && !(typeof(T) == typeof(string)))
                vo = Activator.CreateInstance<T>();
        }
        #endregion

        #region 请求封装
        /// <summary>
        /// 请求封装
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="formDataContent">请求参数</param>
        /// <param name="statusCode">http状态码</param>
        /// <returns>应答数据字符串</returns>
        public static string RequestString(string url, MultipartFormDataContent formDataContent, out string statusCode)
        {
            // This multipart overload has no catch, so timeouts and connection errors reach the
            // caller as AggregateException rather than as the network message the JSON overload
            // substitutes.
            statusCode = "";
            using HttpClient httpClient = new HttpClient();
            // Same thirty-second limit as the JSON overload.
            httpClient.Timeout = new TimeSpan(0, 0, 30);
            using HttpResponseMessage response = httpClient.PostAsync(new Uri(url).AbsoluteUri, formDataContent).Result;
            // Any 2xx status counts as success here; other codes are formatted as in the JSON
            // overload, e.g. 503 becomes "503-ServiceUnavailable".
            if (!response.IsSuccessStatusCode)
            {
                statusCode = ((int)response.StatusCode).ToString() + "-" + response.StatusCode.ToString();
            }
            // The body is read before the using declarations dispose the response and the client
            // at the end of the method, so the returned string is complete. This method never
            // disposes formDataContent itself.
            return response.Content.ReadAsStringAsync().Result;
        }
        #endregion

        #region 业务方法

        /// <summary>
        /// 获取第三方用户登录或证书登录二维码信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetLoginQRCode(string serviceUrl, LoginQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            // result becomes true only after a 200 reply, a success header and a non-blank tid;
            // every other path returns false with strDesc saying why.
            var result = false;
            strDesc = "";
            // vo is pre-filled so it is set on HTTP failures and caught exceptions, but a failed
            // ParseHeader overwrites it with null through the aliased out parameter.
            vo = new QRCodeVo();
            try
            {
                // Whatever GetUrlWithQuery returns is appended to serviceUrl with no separator
                // added, so the two must join into a valid address; the same text is built twice,
                // once for the log and once for the call.
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                // strDesc doubles as the statusCode out parameter: it comes back empty on a 200
                // reply and as "code-Name" otherwise, which is why the next line tests for the
                // empty string.
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                // Only a non-empty strDesc from RequestString skips parsing; a 200 reply with an
                // empty body still goes to ParseHeader, which throws, and the catch reports it.
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // A non-success return code leaves strDesc as "code msg" and vo null, and the
                    // early return skips the tid check.
                    if (!ParseHeader<QRCodeVo>(response, out vo, out strDesc))
                        return false;
                    // A success header is not enough: the tid is what the tid-based overloads
                    // below take as input, so a blank tid is turned into a failure with its own
                    // message.
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    // Non-200 replies are logged with their body but not parsed, and strDesc keeps
                    // the "code-Name" text for the caller.
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                // Every exception becomes a false result. This includes a malformed address, the
                // network message from RequestString and a JSON error; the message goes to strDesc
                // and the full exception text, with stack trace, to the log.
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取二维码图片
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="qrcodeContent"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeImage(string serviceUrl, string qrcodeContent, out string vo, out string strDesc)
        {
            // Fetches the QR picture for already known content; unlike the other calls no dto is
            // used, the path and the content parameter are written here.
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                // qrcodeContent is appended without URL encoding, so it must already be safe in a
                // query string: an & or # inside it would split or cut the query.
                LogInternal.AddLog("request:" + serviceUrl + "/loginController/getQRCode?content=" + qrcodeContent);
                var responseImage = HttpRequestManager.RequestString(serviceUrl + "/loginController/getQRCode?content=" + qrcodeContent, out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + responseImage);
                    // The raw body is returned as the image text with no parsing or header check,
                    // so any 200 reply counts as success whatever its content.
                    vo = responseImage;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + responseImage);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }



        /// <summary>
        /// 获取扫码状态
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeIsScanned(string serviceUrl, ScanStatusDto dto, out ScanStatusVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            // Pre-filled status object; it stays in place on HTTP failures and exceptions but
            // becomes null when the header reports a failure.
            vo = new ScanStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Any success header is enough; the scan state itself is read from vo by the
                    // caller or by the tid overload further down.
                    if (!ParseHeader<ScanStatusVo>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 扫码后, 调用第3方系统服务，获取登录用户证书等信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetUserInfo(string serviceUrl, UserInfoDto dto, out UserInfoVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            // Same request pattern as the QR calls, but the result carries the token and
            // transaction codes that later seal and signing requests are built from.
            vo = new UserInfoVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // No field of the user info is validated: a success header with null data
                    // still returns true with an empty UserInfoVo created by ParseHeader.
                    if (!ParseHeader<UserInfoVo>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }
        
        /// <summary>
        /// 信任签调用回调函数
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool CallbackAfterSigning(List<SignFileInfoDto> dto, out string strDesc)
        {
            strDesc = string.Empty;
            try
            {
                // The target comes from App_SignUtility.GlobalParams.callbackrequest, not from a
                // parameter, so it must be set before this runs; the list is serialized twice,
                // once for the log and once for the body.
                LogInternal.AddLog("request:" + App_SignUtility.GlobalParams.callbackrequest + Environment.NewLine + "parameter:" + JsonConvert.SerializeObject(dto));
                // The only call in this class that sends a JSON body: the whole list goes as POST
                // content instead of a query string.
                var response = HttpRequestManager.RequestString(App_SignUtility.GlobalParams.callbackrequest, out strDesc, JsonConvert.SerializeObject(dto), "POST");
                // Success is just HTTP 200: the response body is logged but never parsed, so an
                // error reported inside a 200 body still returns true.
                if (string.IsNullOrEmpty(strDesc))
                {
                    LogInternal.AddLog("response:" + response);
                    return true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, which keep a result flag, each branch returns
                // directly, and any exception yields false with its message.
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 获取印章印模扫码二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignQRCode(string serviceUrl, SignQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            // Pre-filled so callers get an object on HTTP failure or exception; a failed header
            // still nulls it.
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<QRCodeVo>(response, out vo, out strDesc))
                        return false;
                    // Same tid rule as GetLoginQRCode; a signing QR code's tid is later replaced
                    // by the one returned from SetSignHashListToAppService.
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 扫码后获取签章印模数据
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealImageListInfo(string serviceUrl, SignImageListDto dto, out List<SignImageVo> vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            // Starts as an empty list; ParseHeader also turns null data into an empty list, so vo
            // is null here only after a header failure or a thrown parse.
            vo = new List<SignImageVo>();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<List<SignImageVo>>(response, out vo, out strDesc))
                        return false;
                    // Only the first seal is checked: a non-empty list whose first entry has a
                    // non-blank sealBelong succeeds even if later entries are blank, while an
                    // empty list falls to the no-seal message.
                    if (vo != null && vo.Count > 0 && !string.IsNullOrWhiteSpace(vo[0].sealBelong))
                    {
                        result = true;
                    }
                    else
                    {
                        // User-facing message that the certificate has no seal and that a personal
                        // signature or a unit seal authorisation must be set up in the mobile app
                        // before scanning to sign again.
                        strDesc = "证书未查到印章，请在CA共享互认APP中设置个人签名或申请单位印章授权后，再进行扫码签章操作。";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取登录二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="platformCode"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeInfoLogin(string serviceUrl, string platformCode, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            // Builds the login dto from platformCode alone; every check and log entry happens in
            // GetLoginQRCode.
            return GetLoginQRCode(serviceUrl, new LoginQRCodeDto
            {
                platformCode = platformCode
            }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// 获取扫码状态, 成功时strDesc返回扫码状态
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="tid"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeIsScanned(string serviceUrl, string tid, out string strDesc)
        {
            var vo = new ScanStatusVo();
            bool succeeded = GetQRCodeIsScanned(serviceUrl, new ScanStatusDto
            {
                tId = tid
            }, out vo, out strDesc);
            if (succeeded)
            {
                // On success strDesc is reused to carry the scan state (vo.isScaned) instead of an
                // error, so its meaning depends on the return value; on failure it keeps the error
                // text.
                strDesc = vo.isScaned;
            }
            return succeeded;
        }

        /// <summary>
        /// 获取登录用户信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="tid"></param>
        /// <param name="userInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetLoginInfo(string serviceUrl, string tid, out UserInfoVo userInfo, out string strDesc)
        {
            // Takes the tid of a scanned login QR code and returns the matching user; the same
            // rules as GetUserInfo apply.
            return GetUserInfo(serviceUrl, new UserInfoDto
            {
                tId = tid
            }, out userInfo, out strDesc);
        }

        /// <summary>
        /// 获取签章二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="platformCode"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeInfoUnlimitedSign(string serviceUrl, string platformCode, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            // Sign counterpart of GetQRCodeInfoLogin, also built from platformCode only.
            return GetSignQRCode(serviceUrl, new SignQRCodeDto
            {
                platformCode = platformCode
            }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// 根据登录用户信息获取签章印模数据
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="userInfo"></param>
        /// <param name="signImages"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealImageListInfo(string serviceUrl, UserInfoVo userInfo, out List<SignImageVo> signImages, out string strDesc)
        {
            // Copies four fields of an earlier user-info result into the seal-list request; a null
            // userInfo throws here, outside any catch.
            return GetSealImageListInfo(serviceUrl, new SignImageListDto
            {
                accessToken = userInfo.accessToken,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                certBelongType = userInfo.certBelongType
            }, out signImages, out strDesc);
        }

        /// <summary>
        /// 传入待签数据列表, 请求服务
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="platformCode"></param>
        /// <param name="hashCodeList"></param>
        /// <param name="continueSign"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="signImage"></param>
        /// <param name="userInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetSignHashListToAppService(string serviceUrl, string platformCode, string hashCodeList, string continueSign, QRCodeVo qRCodeInfo, SignImageVo signImage, UserInfoVo userInfo, out string strDesc)
        {
            var vo = "";
            // Joins three earlier results into one request: pid from the QR code; token,
            // transaction codes and user type from the user info; owner, id and image type from
            // the chosen seal. sealId comes from signImage.sealToOrgId, and a null qRCodeInfo,
            // signImage or userInfo throws before any catch.
            bool succeeded = SetSignHashListToAppService(serviceUrl, new SetSignHashDto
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
            }, out vo, out strDesc);
            if (succeeded)
            {
                // On success the caller's qRCodeInfo.tid is overwritten with the tid the service
                // returned, so the same QRCodeVo then identifies the signing transaction in later
                // polls, and the previous tid is lost.
                qRCodeInfo.tid = vo;
            }
            return succeeded;
        }


        /// <summary>
        /// 传入待签数据列表, 请求服务
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetSignHashListToAppService(string serviceUrl, SetSignHashDto dto, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                // The hash list is URL-encoded as UTF-8 before the query is built, e.g. "ab+/="
                // becomes "ab%2b%2f%3d". The encoded text stays on the dto after the call, unlike
                // SetEncryptEnvelopeInfo, which restores the original, which matters if the same
                // dto is passed again.
                dto.hashCodeList = System.Web.HttpUtility.UrlEncode(dto.hashCodeList, Encoding.UTF8);
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    var qrCodeVo = new QRCodeVo();
                    // In this flow the new tid arrives inside a QRCodeVo, while the buyer and
                    // expert versions read it as a plain string in the data part.
                    if (!ParseHeader<QRCodeVo>(response, out qrCodeVo, out strDesc))
                        return false;
                    // vo receives the tid before the blank check, so on the blank-tid failure path
                    // the caller still gets whatever blank value came back.
                    vo = qrCodeVo.tid;
                    if (!string.IsNullOrWhiteSpace(qrCodeVo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "new tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 根据交易流水号, 请求服务获取签名数据
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignValue(string serviceUrl, SignValueDto dto, out SignValueListVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            // Pre-filled result; the flattening below fills its signValueResults from whichever
            // signature field the service filled.
            vo = new SignValueListVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<SignValueListVo>(response, out vo, out strDesc))
                        return false;
                    // Signatures arrive either as one signatureValue or as signatureValueList, a
                    // JSON array held inside a string; both forms are flattened into
                    // signValueResults and empty entries are skipped.
                    if (vo != null)
                    {
                        // With signatureValueList empty the single signatureValue is used if
                        // present; with both empty nothing is added and the call still returns
                        // true, so callers see an empty list.
                        if (string.IsNullOrEmpty(vo.signatureValueList))
                        {
                            if (!string.IsNullOrEmpty(vo.signatureValue))
                            {
                                vo.signValueResults.Add(vo.signatureValue);
                            }
                        }
                        else
                        {
                            // The nested string is parsed a second time:
                            // "[{\"signatureValue\":\"A\"},{\"signatureValue\":\"\"}]" adds only
                            // "A", and the single signatureValue is ignored whenever the list is
                            // present.
                            var signValList = JsonConvert.DeserializeObject<List<SignValueVo>>(vo.signatureValueList);
                            foreach (var item in signValList)
                            {
                                if (!string.IsNullOrEmpty(item.signatureValue))
                                {
                                    vo.signValueResults.Add(item.signatureValue);
                                }
                            }
                        }
                    }
                    else
                    {
                        vo = new SignValueListVo();
                    }
                    // Success is reported once the header passes, whether or not any signature
                    // value was found.
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 根据印章编号, 请求服务判断印章是否正在签署
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetIsExitSignCntn(string serviceUrl, ExitSignStatusDto dto, out ExitSignStatusVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new ExitSignStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<ExitSignStatusVo>(response, out vo, out strDesc))
                        return false;
                    // A fallback object for null data, so callers reading exitType never meet a
                    // null vo after a success.
                    if (vo == null)
                    {
                        vo = new ExitSignStatusVo();
                    }
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 根据印章ID, 请求服务设置印章不能签署
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetExitSignCntn(string serviceUrl, SetExitSignStatusDto dto, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // T is string, so a success header with null data leaves vo null instead of
                    // creating an instance; only the header decides the result.
                    if (!ParseHeader<string>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 撤销印章获取二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetRemoveSignQRCode(string serviceUrl, RemoveSignQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<QRCodeVo>(response, out vo, out strDesc))
                        return false;
                    // The cancel-seal QR code follows the same rule as the other QR calls: success
                    // needs a non-blank tid.
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取数据加密二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetEncryptQRCode(string serviceUrl, EncryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<QRCodeVo>(response, out vo, out strDesc))
                        return false;
                    // The encrypt QR code must also come back with a tid, since GetEncInfo and the
                    // decrypt calls look up the transaction by it.
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取加密证书信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetEncCertInfo(string serviceUrl, EncryptCertDto dto, out EncryptCertVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new EncryptCertVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // The certificate fields are not checked here; GetEncInfo copies them out only
                    // when this returns true.
                    if (!ParseHeader<EncryptCertVo>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取数据解密二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetDecryptQRCode(string serviceUrl, DecryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<QRCodeVo>(response, out vo, out strDesc))
                        return false;
                    // The decrypt QR code's tid is what SetDecInfo and GetDecryptedData later
                    // send, so a blank one is reported as failure here.
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 传入数字信封信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetEncryptEnvelopeInfo(string serviceUrl, SetEncryptEnvelopeDto dto, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                // The envelope JSON is URL-encoded on the dto for the query and then put back, so
                // the same dto sent again (after a refresh) is not encoded twice.
                string json = dto.encryptInfoJson;
                dto.encryptInfoJson = System.Web.HttpUtility.UrlEncode(dto.encryptInfoJson, Encoding.UTF8);
                string url = serviceUrl + dto.GetUrlWithQuery();
                dto.encryptInfoJson = json;
                LogInternal.AddLog("request:" + url);
                var response = HttpRequestManager.RequestString(url, out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // A 200 reply with an empty body is treated as a duplicate submission and
                    // returns false with that message. It returns before ParseHeader, which would
                    // throw on an empty body, and the message is not logged.
                    if (response == "")
                    {
                        strDesc = "重复提交";
                        return false;
                    }
                    // The data part is a string handed back in vo; only the header decides
                    // success.
                    if (!ParseHeader<string>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取解密后的数据列表
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetDecryptedData(string serviceUrl, DecryptDataDto dto, out List<DecryptDataVo> vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new List<DecryptDataVo>();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Returns true straight after a success header, with ParseHeader supplying an
                    // empty list for null data; the wrapper below judges the per-entry decrypt
                    // status.
                    if (!ParseHeader<List<DecryptDataVo>>(response, out vo, out strDesc))
                        return false;
                    return true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 请求服务对称解密文件
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="encryptedFile"></param>
        /// <param name="symAlg"></param>
        /// <param name="symKey"></param>
        /// <param name="decryptedFile"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSymDecryptInfo(string serviceUrl, string encryptedFile, string symAlg, string symKey, string decryptedFile, out string strDesc)
        {
            var result = false;
            strDesc = "";
            try
            {
                var url = serviceUrl;
                // The query is assembled by hand after the HttpSvcUrl.GetSymDecryptInfo path; none
                // of the four values is URL-encoded, so each must already be safe in a query
                // string.
                var query = string.Format(HttpSvcUrl.GetSymDecryptInfo + "?encryptedFile={0}&symAlg={1}&symKey={2}&decryptedFile={3}", encryptedFile, symAlg, symKey, decryptedFile);
                // The logged URL repeats the same format with the key replaced by asterisks, so
                // the symmetric key stays out of the log; keep both format strings in step when
                // changing parameters.
                LogInternal.AddLog("request:" + serviceUrl + string.Format(HttpSvcUrl.GetSymDecryptInfo + "?encryptedFile={0}&symAlg={1}&symKey={2}&decryptedFile={3}", encryptedFile, symAlg, "******", decryptedFile));
                var response = HttpRequestManager.RequestString(url + query, out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    string vo;
                    // The data string is discarded: only the header result is returned, and the
                    // output location is whatever decryptedFile named in the request.
                    if (!ParseHeader<string>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 根据交易流水号, 请求服务获取签名数据列表
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="tid"></param>
        /// <param name="signValueList"></param>
        /// <returns></returns>
        public static bool GetSignValue(string serviceUrl, string tid, out List<string> signValueList, out string strDesc)
        {
            var vo = new SignValueListVo();
            // Starts as an empty list so callers get a non-null list when the call fails.
            signValueList = new List<string>();
            bool succeeded = GetSignValue(serviceUrl, new SignValueDto
            {
                tId = tid
            }, out vo, out strDesc);
            if (succeeded)
            {
                // Hands back the vo's own signValueResults list, not a copy.
                signValueList = vo.signValueResults;
            }
            return succeeded;
        }

        /// <summary>
        /// 根据交易流水号, 请求服务获取签名数据列表
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="tid"></param>
        /// <param name="signValueList"></param>
        /// <returns></returns>
        public static bool GetSignValue(string serviceUrl, string tid, out List<string> signValueList, out string pubCert, out string strDesc)
        {
            var vo = new SignValueListVo();
            signValueList = new List<string>();
            // Empty unless the call succeeds; on success it takes vo.pubCert as sent by the
            // service, which may itself be null.
            pubCert = "";
            bool succeeded = GetSignValue(serviceUrl, new SignValueDto
            {
                tId = tid
            }, out vo, out strDesc);
            if (succeeded)
            {
                signValueList = vo.signValueResults;
                pubCert = vo.pubCert;
            }
            return succeeded;
        }

        /// <summary>
        /// 根据印章编号, 请求服务判断印章是否正在签署
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="pid"></param>
        /// <param name="exitType"></param>
        /// <returns></returns>
        public static bool GetIsExitSignCntn(string serviceUrl, string pid, out string exitType, out string strDesc)
        {
            var vo = new ExitSignStatusVo();
            exitType = "";
            bool succeeded = GetIsExitSignCntn(serviceUrl, new ExitSignStatusDto
            {
                PId = pid
            }, out vo, out strDesc);
            if (succeeded)
            {
                // exitType is copied only on success and stays empty otherwise, so callers must
                // check the return value before acting on it.
                exitType = vo.exitType;
            }
            return succeeded;
        }

        /// <summary>
        /// 根据印章ID, 请求服务设置印章不能签署
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="platformCode"></param>
        /// <param name="pid"></param>
        /// <param name="accessToken"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetExitSignCntn(string serviceUrl, string platformCode, string pid, string accessToken, out string strDesc)
        {
            // The service's data string goes to a discard, so only the success flag and strDesc
            // reach the caller.
            return HttpRequestManager.SetExitSignCntn(serviceUrl, new SetExitSignStatusDto
            {
                accessToken = accessToken,
                PId = pid,
                platformCode = platformCode
            }, out _, out strDesc);
        }

        /// <summary>
        /// 撤销印章获取二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="platformCode"></param>
        /// <param name="certSn"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeInfoCancelSign(string serviceUrl, string platformCode, string certSn, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            // platformCode and certSn are passed through unchanged into the cancel-seal QR
            // request.
            return GetRemoveSignQRCode(serviceUrl, new RemoveSignQRCodeDto
            {
                platformCode = platformCode,
                certSn = certSn
            }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// 获取数据加密二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="platformCode"></param>
        /// <param name="userInfo"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeInfoEnc(string serviceUrl, string platformCode, UserInfoVo userInfo, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            // The encrypt QR request carries the user's transaction codes and user type but not
            // the access token; SetDecInfo below is the step that sends accessToken.
            return GetEncryptQRCode(serviceUrl, new EncryptQRCodeDto
            {
                platformCode = platformCode,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                userType = userInfo.userType
            }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// 获取信封加密信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="encPubCert"></param>
        /// <param name="encCertSn"></param>
        /// <param name="caOrgType"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetEncInfo(string serviceUrl, QRCodeVo qRCodeInfo, out string encPubCert, out string encCertSn, out string caOrgType, out string strDesc)
        {
            var vo = new EncryptCertVo();
            encPubCert = "";
            encCertSn = "";
            caOrgType = "";
            // Needs the tid of an encrypt QR code; the three certificate values are copied out
            // only on success and stay empty strings otherwise.
            bool succeeded = GetEncCertInfo(serviceUrl, new EncryptCertDto
            {
                tId = qRCodeInfo.tid
            }, out vo, out strDesc);
            if (succeeded)
            {
                encPubCert = vo.encPubCert;
                encCertSn = vo.encCertSn;
                caOrgType = vo.caOrgType;
            }
            return succeeded;
        }


        /// <summary>
        /// 获取数据解密二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="platformCode"></param>
        /// <param name="userInfo"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeInfoDec(string serviceUrl, string platformCode, UserInfoVo userInfo, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            // Same user fields as GetQRCodeInfoEnc, sent to the decrypt QR endpoint instead.
            return GetDecryptQRCode(serviceUrl, new DecryptQRCodeDto
            {
                platformCode = platformCode,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                userType = userInfo.userType
            }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// 传入解密后的签名数据
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="userInfo"></param>
        /// <param name="decInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetDecInfo(string serviceUrl, QRCodeVo qRCodeInfo, UserInfoVo userInfo, string decInfo, out string strDesc)
        {
            // decInfo becomes the envelope JSON, which SetEncryptEnvelopeInfo URL-encodes only for
            // the request and then restores; a 200 reply with an empty body reports a duplicate
            // submission.
            return HttpRequestManager.SetEncryptEnvelopeInfo(serviceUrl, new SetEncryptEnvelopeDto
            {
                tId = qRCodeInfo.tid,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                accessToken = userInfo.accessToken,
                encryptInfoJson = decInfo
            }, out _, out strDesc);
        }

        /// <summary>
        /// 获取解密后的数据
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="decData"></param>
        /// <param name="decValue"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetDecryptedData(string serviceUrl, QRCodeVo qRCodeInfo, out string decData, out string decValue, out string strDesc)
        {
            decData = "";
            decValue = "";
            List<DecryptDataVo> vo;
            var succeeded = HttpRequestManager.GetDecryptedData(serviceUrl, new DecryptDataDto
            {
                tId = qRCodeInfo.tid
            }, out vo, out strDesc);
            // Only the first entry's decryptStatus decides the outcome; "0" means decrypted. Any
            // other status turns a successful call into a failure carrying that entry's
            // decryptStatusInfo. An empty list still succeeds, with empty decData and decValue.
            if (succeeded && vo != null && vo.Count > 0)
            {
                if (vo[0].decryptStatus == "0")
                {
                    // decData is the whole list as indented JSON, every entry's status included,
                    // while decValue is only the first entry's decryptStr.
                    decData = JsonConvert.SerializeObject(vo, Formatting.Indented);
                    decValue = vo[0].decryptStr;
                    succeeded = true;
                }
                else
                {
                    strDesc = vo[0].decryptStatusInfo;
                    succeeded = false;
                }
            }
            return succeeded;
        }
        #endregion

        #region 采购商模块服务

        /// <summary>
        /// 采购商获取采购商登录二维码信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetLoginQRCode(string serviceUrl, BuyerLoginQRCodeDto dto, out BuyerQRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new BuyerQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // The buyer service replies with the QR object itself, so ParseData is used
                    // and no return code is checked; an error reply shows up only as the blank tid
                    // handled below.
                    ParseData<BuyerQRCodeVo>(response, out vo);
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取采购商登录二维码图片
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="qrcodeContent"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetBuyerQRCodeImage(string serviceUrl, string qrcodeContent, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                // Fixed buyer image path whose parameter is named qrcodeContent, where the default
                // flow uses content; the text is appended unencoded and the raw body is returned.
                LogInternal.AddLog("request:" + serviceUrl + "/wellavioBuyerController/getQRCode?qrcodeContent=" + qrcodeContent);
                var responseImage = HttpRequestManager.RequestString(serviceUrl + "/wellavioBuyerController/getQRCode?qrcodeContent=" + qrcodeContent, out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + responseImage);
                    vo = responseImage;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + responseImage);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 采购商获取扫码状态
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeIsScanned(string serviceUrl, BuyerScanStatusDto dto, out BuyerScanStatusVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new BuyerScanStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // No header and no field check: any 200 reply succeeds, and the caller must
                    // read the scan state from vo.
                    ParseData<BuyerScanStatusVo>(response, out vo);
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 采购商扫码后, 调用第3方系统服务，获取登录用户证书等信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetUserInfo(string serviceUrl, BuyerUserInfoDto dto, out BuyerUserInfoVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new BuyerUserInfoVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Unlike the buyer QR and scan calls, buyer user info comes in the header
                    // envelope and goes through ParseHeader.
                    if (!ParseHeader<BuyerUserInfoVo>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取印章印模扫码二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignQRCode(string serviceUrl, BuyerSignQRCodeDto dto, out BuyerQRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new BuyerQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Bare-object reply like the buyer login QR code; the tid check below is the
                    // only validation.
                    ParseData<BuyerQRCodeVo>(response, out vo);
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 采购商扫码后获取签章印模数据
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealUserInfo(string serviceUrl, BuyerSignUserInfoDto dto, out BuyerUserInfoVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new BuyerUserInfoVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Returns a BuyerUserInfoVo through ParseHeader with no field checks, so null
                    // data yields an empty object and success.
                    if (!ParseHeader<BuyerUserInfoVo>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// 获取印章列表
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealImageListInfo(string serviceUrl, BuyerSignImageListDto dto, out List<BuyerSignImageVo> vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new List<BuyerSignImageVo>();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<List<BuyerSignImageVo>>(response, out vo, out strDesc))
                        return false;
                    // Same first-entry rule as the default seal list, with a shorter message that
                    // no seal matches the certificate.
                    if (vo != null && vo.Count > 0 && !string.IsNullOrWhiteSpace(vo[0].sealBelong))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "无对应证书的印章";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 采购商传入待签数据列表, 请求服务
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetSignHashListToAppService(string serviceUrl, BuyerSetSignHashDto dto, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                // Encoded in place as in the default flow, so the dto keeps the encoded hash list
                // after the call.
                dto.hashCodeList = System.Web.HttpUtility.UrlEncode(dto.hashCodeList, Encoding.UTF8);
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Here the data part is the new tid as a plain string; a success header with
                    // null data leaves vo null, which the blank check turns into failure.
                    if (!ParseHeader<string>(response, out vo, out strDesc))
                        return false;
                    if (!string.IsNullOrWhiteSpace(vo))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "new tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 采购商根据交易流水号, 请求服务获取签名数据列表
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignValue(string serviceUrl, BuyerSignValueDto dto, out BuyerSignValueListVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new BuyerSignValueListVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<BuyerSignValueListVo>(response, out vo, out strDesc))
                    {
                        // Codes that start with "-1" but are not exactly "-1", which ParseHeader
                        // already accepts, give strDesc such as "-10 msg" and are treated as an
                        // empty result rather than a failure; every other failing code returns
                        // false.
                        if (strDesc.StartsWith("-1"))
                        {
                            // A fresh object replaces the null vo left by ParseHeader so the
                            // flattening below runs on empty fields; the call then returns true
                            // with strDesc still holding the code and message.
                            vo = new BuyerSignValueListVo();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    if (string.IsNullOrEmpty(vo.signatureValueList))
                    {
                        if (!string.IsNullOrEmpty(vo.signatureValue))
                        {
                            vo.signValueResults.Add(vo.signatureValue);
                        }
                    }
                    else
                    {
                        // Buyer results are flattened through the shared SignValueVo type, with
                        // the same skip of empty values as the default flow.
                        var signValList = JsonConvert.DeserializeObject<List<SignValueVo>>(vo.signatureValueList);
                        foreach (var item in signValList)
                        {
                            if (!string.IsNullOrEmpty(item.signatureValue))
                            {
                                vo.signValueResults.Add(item.signatureValue);
                            }
                        }
                    }
                    result = true;

                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 采购商根据印章编号, 请求服务判断印章是否正在签署
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetIsExitSignCntn(string serviceUrl, BuyerExitSignStatusDto dto, out BuyerExitSignStatusVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new BuyerExitSignStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // No fallback object here: ParseHeader's own fallback already supplies an
                    // empty status object for null data on success.
                    if (!ParseHeader<BuyerExitSignStatusVo>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// 采购商根据印章ID, 请求服务设置印章不能签署
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetExitSignCntn(string serviceUrl, BuyerSetExitSignStatusDto dto, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // String data with no instance fallback; only the header decides, and the data
                    // is handed back in vo.
                    if (!ParseHeader<string>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// 采购商撤销印章获取二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetRemoveSignQRCode(string serviceUrl, BuyerRemoveSignQRCodeDto dto, out BuyerQRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new BuyerQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Bare-object reply again, so a server error is reported only as a blank tid.
                    ParseData<BuyerQRCodeVo>(response, out vo);
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        #endregion

        /// <summary>
        /// 检测专家版获取检测员登录二维码信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetLoginQRCode(string serviceUrl, ExpertLoginQRCodeDto dto, out ExpertQRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new ExpertQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Expert replies to the login QR request are bare objects parsed with
                    // ParseData, like the buyer flow.
                    ParseData<ExpertQRCodeVo>(response, out vo);
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取检测员登录二维码图片
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="qrcodeContent"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetExpertQRCodeImage(string serviceUrl, string qrcodeContent, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                // Fixed expert image path; qrcodeContent is appended unencoded and the raw body is
                // returned without any check.
                LogInternal.AddLog("request:" + serviceUrl + "/wellavioExpertController/getQRCode?qrcodeContent=" + qrcodeContent);
                var responseImage = HttpRequestManager.RequestString(serviceUrl + "/wellavioExpertController/getQRCode?qrcodeContent=" + qrcodeContent, out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + responseImage);
                    vo = responseImage;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + responseImage);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 检测专家获取扫码状态
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeIsScanned(string serviceUrl, ExpertScanStatusDto dto, out ExpertScanStatusVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new ExpertScanStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Any 200 reply succeeds; the scan state is left in vo for the caller to
                    // interpret.
                    ParseData<ExpertScanStatusVo>(response, out vo);
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 检测专家扫码后, 调用第3方系统服务，获取检测员证书等信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetUserInfo(string serviceUrl, ExpertUserInfoDto dto, out ExpertUserInfoVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new ExpertUserInfoVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Expert user info uses the header envelope, so a non-success code fails with
                    // "code msg" in strDesc.
                    if (!ParseHeader<ExpertUserInfoVo>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取印章印模扫码二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignQRCode(string serviceUrl, ExpertSignQRCodeDto dto, out ExpertQRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new ExpertQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Bare-object parse with the tid check as the only guard against an error
                    // reply.
                    ParseData<ExpertQRCodeVo>(response, out vo);
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 检测专家扫码后获取签章印模数据
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealUserInfo(string serviceUrl, ExpertSignUserInfoDto dto, out ExpertUserInfoVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new ExpertUserInfoVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Same envelope handling as the expert user info call, with no field
                    // validation.
                    if (!ParseHeader<ExpertUserInfoVo>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// 检测专家获取印章列表
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealImageListInfo(string serviceUrl, ExpertSignImageListDto dto, out List<ExpertSignImageVo> vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new List<ExpertSignImageVo>();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<List<ExpertSignImageVo>>(response, out vo, out strDesc))
                        return false;
                    // First-entry rule as in the other seal lists: only vo[0].sealBelong must be
                    // non-blank.
                    if (vo != null && vo.Count > 0 && !string.IsNullOrWhiteSpace(vo[0].sealBelong))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "无对应证书的印章";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 检测专家传入待签数据列表, 请求服务
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetSignHashListToAppService(string serviceUrl, ExpertSetSignHashDto dto, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                // Encoded in place, so the dto keeps the encoded hash list; the reply's data part
                // is the new tid as a string.
                dto.hashCodeList = System.Web.HttpUtility.UrlEncode(dto.hashCodeList, Encoding.UTF8);
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<string>(response, out vo, out strDesc))
                        return false;
                    if (!string.IsNullOrWhiteSpace(vo))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "new tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 检测专家根据交易流水号, 请求服务获取签名数据列表
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignValue(string serviceUrl, ExpertSignValueDto dto, out ExpertSignValueListVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new ExpertSignValueListVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader<ExpertSignValueListVo>(response, out vo, out strDesc))
                    {
                        // Same "-1" prefix handling as the buyer version: such codes give an empty
                        // result with success instead of a failure.
                        if (strDesc.StartsWith("-1"))
                        {
                            vo = new ExpertSignValueListVo();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    if (string.IsNullOrEmpty(vo.signatureValueList))
                    {
                        if (!string.IsNullOrEmpty(vo.signatureValue))
                        {
                            vo.signValueResults.Add(vo.signatureValue);
                        }
                    }
                    else
                    {
                        // Flattens the nested JSON array string into signValueResults, skipping
                        // empty signature values.
                        var signValList = JsonConvert.DeserializeObject<List<SignValueVo>>(vo.signatureValueList);
                        foreach (var item in signValList)
                        {
                            if (!string.IsNullOrEmpty(item.signatureValue))
                            {
                                vo.signValueResults.Add(item.signatureValue);
                            }
                        }
                    }
                    result = true;

                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 检测专家根据印章编号, 请求服务判断印章是否正在签署
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetIsExitSignCntn(string serviceUrl, ExpertExitSignStatusDto dto, out ExpertExitSignStatusVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new ExpertExitSignStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Header envelope only; ParseHeader provides an empty status object when data
                    // is null.
                    if (!ParseHeader<ExpertExitSignStatusVo>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// 检测专家根据印章ID, 请求服务设置印章不能签署
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetExitSignCntn(string serviceUrl, ExpertSetExitSignStatusDto dto, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Only the header decides success; vo may be null when the data part is
                    // absent.
                    if (!ParseHeader<string>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 检测专家撤销印章获取二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetRemoveSignQRCode(string serviceUrl, ExpertRemoveSignQRCodeDto dto, out ExpertQRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new ExpertQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = HttpRequestManager.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Bare-object reply; a blank tid is the failure signal.
                    ParseData<ExpertQRCodeVo>(response, out vo);
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取专家信息
        /// </summary>
        /// <param name="serviceUrl">服务地址</param>
        /// <param name="certSubjectCN"></param>
        /// <param name="dto">入参</param>
        /// <param name="vo">出参</param>
        /// <param name="strDesc">错误信息</param>
        /// <returns></returns>
        public static bool GetExpertList(string serviceUrl, string certSubjectCN, List<App_SignUtility.Business.Vo.ExpertFaceInfoVo> expertFaceInfos, 
            out App_SignUtility.Business.Vo.ExpertFaceInfoListVo vo, out string strDesc)
        {
            strDesc = "";
            vo = new App_SignUtility.Business.Vo.ExpertFaceInfoListVo();
            // Works locally without a request. With a certificate subject, only experts whose
            // expertIdCard occurs in it are kept, e.g. subject "CN=A,SERIALNUMBER=ID01" keeps an
            // expert with card "ID01". If none match it fails with a message that the seal was not
            // signed through this tool and cannot be revoked.
            if (!string.IsNullOrEmpty(certSubjectCN))
            {
                vo.ExpertsInfo = new List<App_SignUtility.Business.Vo.ExpertFaceInfoVo>();
                foreach (var expert in expertFaceInfos)
                {
                    // Plain substring match, so a card number contained in a longer value of the
                    // subject also matches; there is no catch here, so a null expertFaceInfos or
                    // expertIdCard throws to the caller.
                    if (certSubjectCN.Contains(expert.expertIdCard))
                    {
                        vo.ExpertsInfo.Add(expert);
                    }
                }
                if (vo.ExpertsInfo.Count==0)
                {
                    strDesc = "此章不是通过本工具签署，无法撤销。";
                    return false;
                }
            }
            else
            {
                // Without a subject all experts are returned, and vo holds the caller's own list
                // rather than a copy.
                vo.ExpertsInfo = expertFaceInfos;
            }
            
            // The tid is made locally as a 32-digit hexadecimal GUID with no hyphens ("N" format),
            // not obtained from a service.
            vo.tid = Guid.NewGuid().ToString("N");
            // The path is appended without a leading slash, unlike the other paths in this class,
            // so serviceUrl must end with '/' for this address to be valid.
            vo.SignApiAddress = serviceUrl + "receiveAppLogController/receiveFaceswipingInfo";

            return true;
        }


        /// <summary>
        /// 获取检测员扫脸信息（检测专家调用检测服务）
        /// </summary>
        /// <param name="serviceUrl">服务地址</param>
        /// <param name="tid">交易流水号</param>
        /// <param name="vo">出参</param>
        /// <param name="strDesc">错误信息</param>
        /// <returns></returns>
        public static bool GetFaceswipingInfoByTid(string serviceUrl, string tid, out App_SignUtility.Business.Vo.ExpertFaceInfoVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new App_SignUtility.Business.Vo.ExpertFaceInfoVo();
            try
            {
                // tid is appended unencoded to a fixed expert path; the reply comes in the header
                // envelope.
                var url = serviceUrl + "/wellavioExpertController/getFaceswipingInfoByTid?tid=" + tid;
                LogInternal.AddLog("request:" + url);
                var response = HttpRequestManager.RequestString(url, out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // A null data part on success yields an empty ExpertFaceInfoVo from
                    // ParseHeader's fallback.
                    if (!ParseHeader<App_SignUtility.Business.Vo.ExpertFaceInfoVo>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 根据检测员身份编码获取印章列表（检测专家调用检测服务）
        /// </summary>
        /// <param name="serviceUrl">服务地址</param>
        /// <param name="expertIdEncrypted">检测人员身份证号</param>
        /// <param name="toolCode">检测工具编码</param>
        /// <param name="vo">出参</param>
        /// <param name="strDesc">错误信息</param>
        /// <returns></returns>
        public static bool GetSealImageListByFaceInfo(string serviceUrl, string expertIdEncrypted, string toolCode, 
            out App_SignUtility.Business.Vo.ExpertFaceSignImageVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new App_SignUtility.Business.Vo.ExpertFaceSignImageVo();
            try
            {
                // Both values are joined into the query without encoding, so each must already be
                // query-safe; the reply is one ExpertFaceSignImageVo in the header envelope.
                var url = serviceUrl + "/wellavioExpertController/getSealImageListByFaceInfo?expertIdEncrypted=" + expertIdEncrypted + "&toolCode=" + toolCode;
                LogInternal.AddLog("request:" + url);
                var response = HttpRequestManager.RequestString(url, out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // A failing code leaves vo null and strDesc as "code msg"; success needs no
                    // further field check.
                    if (!ParseHeader<App_SignUtility.Business.Vo.ExpertFaceSignImageVo>(response, out vo, out strDesc))
                        return false;
                    result = true;
                }
                else
                {
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// Returns the MD5 digest as 32 lowercase hex digits: BitConverter yields dash-separated
        /// uppercase pairs, which are stripped and lowered, e.g. "abc" gives
        /// 900150983cd24fb0d6963f7d28e17f72. The bytes come from Encoding.Default, which depends on
        /// the runtime and system code page, so text outside ASCII can hash differently on
        /// different machines.
        /// </summary>
        public static string GetMd5Str32(string ConvertString)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            
            return BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes( ConvertString))).Replace("-", "").ToLower();
        }
    }
}

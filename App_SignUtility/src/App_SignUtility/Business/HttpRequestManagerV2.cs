/*
 * Wraps the HTTP calls to a remote service for QR-code login, scan polling, seal lookup, hash
 * signing, exit flags, and envelope encryption and decryption, across three service variants. Most
 * endpoint methods build a URL or JSON body, call RequestString, and treat an empty status string
 * as HTTP 200. They then decode the body with ParseHeader, ParseResult or ParseData and check a
 * key field such as tid. They report through a bool and out values, put error text in strDesc
 * instead of throwing, and log requests and responses. Short overloads build DTOs from earlier
 * results; one writes a new tid back into the QRCodeVo that later tid-based calls read.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using alnedor.Business;
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using App_SignUtility.Business.Vo;
using System.Web;
using System.Text;
using Newtonsoft.Json.Serialization;

namespace App_SignUtility.Business
{
    /// <summary>
    /// Every member is static and the one field is a shared settings object, so calls keep no state
    /// between them except what callers pass in and get back, such as the QRCodeVo whose tid one
    /// overload rewrites.
    /// </summary>
    public class HttpRequestManagerV2
    {
        /// <summary>
        /// Json序列化配置
        /// </summary>
        public static JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        /// <summary>
        /// 请求Http服务
        /// </summary>
        /// <param name="url"></param>
        /// <param name="statusCode"></param>
        /// <param name="jsonStr"></param>
        /// <param name="httpMethod"></param>
        /// <returns></returns>
        public static string RequestString(string url, out string statusCode, string jsonStr = "", string httpMethod = "POST")
        {
            // Sends one request and returns the body text; statusCode stays empty only for an HTTP
            // 200 reply, and every caller of this overload uses that empty string as its success
            // test before decoding the body.
            try
            {
                statusCode = "";
                var mediaType = "application/json";
                using HttpClient httpClient = new HttpClient();
                // A new client per call with a 30-second limit; a slower request is cancelled, and
                // because the task is waited on with .Result the cancellation arrives as an
                // AggregateException and lands in the first catch below.
                httpClient.Timeout = new TimeSpan(0, 0, 30);
                HttpContent httpContent = new StringContent(jsonStr);
                // StringContent defaults to text/plain with a UTF-8 charset; replacing the header
                // sends application/json, without a charset parameter, on every POST, including
                // ones whose jsonStr is empty and whose data travel in the query.
                httpContent.Headers.ContentType = new MediaTypeHeaderValue(mediaType);

                HttpResponseMessage response;
                // Only a case-insensitive "GET" selects GET; every other value, for example
                // "post", "PUT" or an empty string, falls through to a POST with the JSON content.
                if (httpMethod.ToUpper() == "GET")
                {
                    // new Uri throws UriFormatException for a relative or malformed url before
                    // anything is sent, and AbsoluteUri returns the escaped form, so a space in a
                    // query value goes out as %20.
                    response = httpClient.GetAsync(new Uri(url).AbsoluteUri).Result;
                }
                else
                {
                    // Blocking on .Result keeps the method synchronous; a connection or DNS
                    // failure then comes wrapped in an AggregateException rather than as a bare
                    // HttpRequestException.
                    response = httpClient.PostAsync(new Uri(url).AbsoluteUri, httpContent).Result;
                }
                //接受请求响应
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    // Only 200 counts as success here, so a 404 gives "404-NotFound" and even a
                    // 201 gives "201-Created"; the multipart overload below uses a wider test.
                    statusCode = ((int)response.StatusCode).ToString() + "-" + response.StatusCode.ToString();
                }
                // The body is read for every status so that callers can log the server's error
                // text next to the status string.
                return response.Content.ReadAsStringAsync().Result;
            }
            catch (System.AggregateException exception)
            {
                // Timeouts, refused connections and other faults of the blocking calls end here
                // and are replaced by one fixed message asking the user to check the network,
                // which callers then see as ex.Message.
                throw new Exception("网络异常，请检查网络后重试。");
            }
            catch (Exception ex)
            {
                // Anything not wrapped in an AggregateException, such as a UriFormatException from
                // a bad url, reaches the caller with its type unchanged.
                throw ex;
            }
        }
        /// <summary>
        /// 解析Header为泛型VO对象
        /// </summary>
        /// <typeparam name="T">VO泛型类</typeparam>
        /// <param name="response"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool ParseHeader<T>(string response, out T vo, out string strDesc)
        {
            // Both outs are set first, so the false path returns a defined description and vo as
            // default(T); for reference types that is null, replacing whatever instance the caller
            // created before the call.
            strDesc = "";
            vo = default(T);
            // Expects an envelope of the form {"header":{"returnCode":...,"msg":...},"data":...};
            // an empty body deserializes to null and a body without header leaves header null, so
            // both throw NullReferenceException, which the endpoint methods catch and report
            // through strDesc.
            HeaderDataVo<T> headerDataVo = JsonConvert.DeserializeObject<HeaderDataVo<T>>(response);
            // Four codes count as success: "0", "1", "-1" and a missing or empty code. Any other
            // value, for example "2", takes the failure path even when data is present.
            if ((headerDataVo.header.returnCode == "0") || (headerDataVo.header.returnCode == "1") || string.IsNullOrEmpty(headerDataVo.header.returnCode) || (headerDataVo.header.returnCode == "-1"))
            {
                vo = headerDataVo.data;
                // Missing data is replaced by a default instance so callers can read members
                // without a null check; string is excluded because it has no parameterless
                // constructor, so a string result stays null. A List<T> becomes an empty list, and
                // a type without a parameterless constructor would throw MissingMethodException.
                if (vo == null && typeof(T) != typeof(string))
                {
                    vo = Activator.CreateInstance<T>();
                }
                return true;
            }
            // With returnCode "500" and msg "busy" the description becomes "500 busy"; it is
            // logged here and handed back for the caller to show.
            strDesc = headerDataVo.header.returnCode + " " + headerDataVo.header.msg;
            LogInternal.AddLog(strDesc);
            return false;
        }
        /// <summary>
        /// 解析Result为泛型VO对象
        /// </summary>
        /// <typeparam name="T">VO泛型类</typeparam>
        /// <param name="response"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool ParseResult<T>(string response, out T vo, out string strDesc)
        {
            // Same contract as ParseHeader for the flat envelope
            // {"success":...,"code":...,"msg":...,"data":...}; every endpoint method here that
            // builds its URL from dto.url decodes with this one, while those using GetUrlWithQuery
            // use ParseHeader.
            strDesc = "";
            vo = default(T);
            ResultVo<T> resultVo = JsonConvert.DeserializeObject<ResultVo<T>>(response);
            // Passes when the success flag is true or code is 200 or 400, so
            // {"success":false,"code":400} still returns true. An empty body makes resultVo null
            // and this line throws NullReferenceException.
            if (resultVo.success || resultVo.code == 200 || resultVo.code == 400)
            {
                vo = resultVo.data;
                // Same substitution rule as ParseHeader: missing data becomes a default instance
                // except for string, which stays null.
                if (vo == null && typeof(T) != typeof(string))
                {
                    vo = Activator.CreateInstance<T>();
                }
                return true;
            }
            // For {"success":false,"code":500,"msg":"x"} the description is "500 x", logged and
            // returned with false.
            strDesc = resultVo.code + " " + resultVo.msg;
            LogInternal.AddLog(strDesc);
            return false;
        }
        /// <summary>
        /// 解析Data为泛型VO对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="response"></param>
        /// <param name="vo"></param>
        /// <returns></returns>
        public static void ParseData<T>(string response, out T vo)
        {
            // DeserializeObject throws on a null string but returns the default for an empty one,
            // so this swap turns a null body into the default-instance path below.
            if (response == null)
            {
                response = "";
            }
            // The whole body is read as T with no envelope and no status check, so success is
            // decided only by the caller's own test; malformed JSON throws a JsonReaderException.
            vo = JsonConvert.DeserializeObject<T>(response);
            // An empty or "null" body thus yields a fresh instance, e.g. a QR VO whose tid is
            // unset unless its type initializes it, which then fails the caller's tid check.
            if (vo == null && typeof(T) != typeof(string))
            {
                vo = Activator.CreateInstance<T>();
            }
        }
        /// <summary>
        /// 请求Http服务
        /// </summary>
        /// <param name="url"></param>
        /// <param name="formDataContent"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public static string RequestString(string url, MultipartFormDataContent formDataContent, out string statusCode)
        {
            // Multipart variant with no try/catch: a timeout or connection fault reaches the
            // caller as the raw AggregateException instead of the fixed network message. Its
            // status string keeps the same meaning, empty on success.
            statusCode = "";
            using HttpClient httpClient = new HttpClient();
            httpClient.Timeout = new TimeSpan(0, 0, 30);
            //post请求
            using HttpResponseMessage response = httpClient.PostAsync(new Uri(url).AbsoluteUri, formDataContent).Result;
            //接受请求响应
            if (!response.IsSuccessStatusCode)
            {
                // IsSuccessStatusCode accepts 200–299, so a 204 leaves statusCode empty here,
                // while the JSON overload would report "204-NoContent".
                statusCode = ((int)response.StatusCode).ToString() + "-" + response.StatusCode.ToString();
            }
            // The body is read before the using declaration disposes the response at method exit.
            return response.Content.ReadAsStringAsync().Result;
        }

        #region 专用模块
        /// <summary>
        /// 获取二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetLoginQRCode(string serviceUrl, LoginQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            // Pattern most endpoint methods below follow: ret starts false and becomes true only
            // after the HTTP status, the envelope code and a key field all pass; each failure
            // leaves a reason in strDesc and is logged.
            bool ret = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                // Path and query come entirely from the dto; the POST carries an empty JSON body.
                // The URL string is built twice, once for the log and once for the request.
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                // strDesc doubles as the HTTP status holder: RequestString fills it with text such
                // as "404-NotFound" or leaves it empty.
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                //判断与服务的接口是否正常
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // On this path strDesc holds "code msg" from ParseHeader and vo is
                    // default(QRCodeVo), not the instance created above, so callers should not
                    // read vo after a false return.
                    if (ParseHeader<QRCodeVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    // A 200 reply with an accepted code can still lack a tid; that case becomes a
                    // failure with its own message, since the scan-status and other follow-up
                    // calls are keyed by that tid.
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        ret = true;
                    }
                    else
                    {
                        strDesc = "return QRCode,tid is null";
                        LogInternal.AddLog(strDesc);
                    }
                }
                else
                {
                    // Non-200 path: strDesc keeps the status text, the body is logged beside it,
                    // and vo stays the empty instance created at the top.
                    LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                }
            }
            catch (Exception ex)
            {
                // One catch covers the fixed network message from RequestString, a
                // UriFormatException, a NullReferenceException from an empty envelope and JSON
                // errors; the exception message replaces any status text in strDesc.
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return ret;
        }
        /// <summary>
        /// 获取二维码图片数据
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="qrcodeContent"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeImage(string serviceUrl, string qrcodeContent, out string vo, out string strDesc)
        {
            // Returns the raw response body as vo with no JSON decoding, so its format is whatever
            // the getQRCode endpoint sends back.
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + "/loginController/getQRCode?content=" + qrcodeContent);
                // The content is appended to the query as given; new Uri escapes characters such
                // as spaces, but an & or = inside it would still act as a query separator, so
                // callers pass query-safe text.
                String response = HttpRequestManagerV2.RequestString(serviceUrl + "/loginController/getQRCode?content=" + qrcodeContent, out strDesc, "", "POST");
                //判断与服务的接口是否正常
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Any 200 reply counts as success here, even an empty body.
                    vo = response;
                    ret = true;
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
            return ret;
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
            // Scan-status poll for the first variant, decoded from the flat result envelope with
            // no field check.
            bool ret = false;
            strDesc = "";
            vo = new ScanStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.url + "?TId=" + dto.tId);
                // GET with the id in the query; tId is concatenated as is, and a null tId produces
                // "?TId=" with no value.
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.url + "?TId=" + dto.tId, out strDesc, "", "GET");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // ParseResult decides success here, so codes 200 and 400 both pass even when
                    // success is false.
                    if (ParseResult<ScanStatusVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    // No field is checked; the scan state stays in vo for the caller, as the
                    // string overload further down shows by returning vo.isScaned.
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 获取登录人信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetUserInfo(string serviceUrl, UserInfoDto dto, out UserInfoVo vo, out string strDesc)
        {
            // Fetches the logged-in user's details for a tid, which supply the tokens and codes
            // later seal and signing calls copy.
            bool ret = false;
            strDesc = "";
            vo = new UserInfoVo();
            try
            {
                // Sends the id as a JSON body: tId "t1" becomes {"TId":"t1"}, and a null tId
                // serializes as {"TId":null}.
                string jsonStr = JsonConvert.SerializeObject(new Dictionary<string, string> { { "TId", dto.tId } });
                LogInternal.AddLog("request:" + serviceUrl + dto.url + jsonStr);
                // The log line is the URL immediately followed by the JSON text, with no separator
                // between them.
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.url, out strDesc, jsonStr, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // ParseResult supplies a default UserInfoVo when data is missing, so success
                    // does not mean any user field is filled.
                    if (ParseResult<UserInfoVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 签章完成后回调
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool CallbackAfterSigning(List<SignFileInfoDto> dto, out string strDesc)
        {
            // Notifies a configured endpoint after signing; unlike the other methods it takes no
            // serviceUrl and returns no decoded value.
            strDesc = string.Empty;
            try
            {
                LogInternal.AddLog("request:" + GlobalParams.callbackrequest + Environment.NewLine + "parameter:" + JsonConvert.SerializeObject(dto));
                // The target comes from GlobalParams.callbackrequest, and the whole list is posted
                // as one JSON array body.
                String response = HttpRequestManagerV2.RequestString(GlobalParams.callbackrequest, out strDesc, JsonConvert.SerializeObject(dto), "POST");
                // RequestString never leaves the status null, so IsNullOrEmpty here behaves like
                // the == "" tests elsewhere.
                if (string.IsNullOrEmpty(strDesc))
                {
                    LogInternal.AddLog("response:" + response);
                    // The reply body is only logged; any HTTP 200 is success whatever the body
                    // contains.
                    return true;
                }
                LogInternal.AddLog("httpstatus:" + strDesc + ";response:" + response);
                return false;
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
                // Exceptions, including the fixed network message, end as false with the message
                // in strDesc.
                return false;
            }
        }
        /// <summary>
        /// 获取签章二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignQRCode(string serviceUrl, SignQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            // Sign QR code for the first variant: GET with platformCode in the query, flat result
            // envelope, and the same tid requirement as the login QR call.
            bool ret = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.url + "?platformCode=" + dto.platformCode);
                // platformCode is concatenated unencoded; a null value leaves "?platformCode="
                // empty.
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.url + "?platformCode=" + dto.platformCode, out strDesc, "", "GET");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // ParseResult failure returns with strDesc set to "code msg" and vo as
                    // default(QRCodeVo).
                    if (ParseResult<QRCodeVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    // As with the login QR, a reply without a tid is treated as a failure.
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        ret = true;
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
            return ret;
        }
        /// <summary>
        /// 获取当前用户签名个人印章接口
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealImageListInfo(string serviceUrl, SignImageListDto dto, out List<SignImageVo> vo, out string strDesc)
        {
            // Looks up the seals available to the current certificate holder and succeeds only if
            // at least one usable seal comes back.
            bool ret = false;
            strDesc = "";
            vo = new List<SignImageVo>();
            try
            {
                // All nine keys are always sent; since no serializer settings are passed, a dto
                // field left null appears as a JSON null instead of being dropped.
                string jsonStr = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "orgCode", dto.orgCode },
                    { "idCardMD5", dto.idCardMD5 },
                    { "TId", dto.TId },
                    { "PId", dto.PId },
                    { "certBelongType", dto.certBelongType },
                    { "unifiedTransactionCode", dto.unifiedTransactionCode },
                    { "personalTransactionCode", dto.personalTransactionCode },
                    { "platformCode", dto.platformCode },
                    { "accessToken", dto.accessToken }
                });
                LogInternal.AddLog("request:" + serviceUrl + dto.url);
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.url, out strDesc, jsonStr, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // ParseResult turns missing data into an empty list, which then fails the
                    // check below instead of throwing.
                    if (ParseResult<List<SignImageVo>>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    // Only the first seal is inspected: the list counts as usable when it is
                    // non-empty and its first entry has a sealBelong value; later entries are not
                    // checked.
                    if (vo != null && vo.Count > 0 && !string.IsNullOrWhiteSpace(vo[0].sealBelong))
                    {
                        ret = true;
                    }
                    else
                    {
                        // The failure text tells the user no seal was found for the certificate
                        // and asks them to set a personal signature or request unit seal
                        // authorization in the mobile app before scanning to sign again.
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
            return ret;
        }
        /// <summary>
        /// 发送摘要到app进行授权签章接口
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetSignHashListToAppService(string serviceUrl, SetSignHashDto dto, out string vo, out string strDesc)
        {
            // Posts the hash list with seal and token data and returns the id the service issues
            // for the signing step.
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                // Dictionary<string, object> lets each value serialize as its own runtime type;
                // the hashCodeList key is filled from dto.hashCodeListV2.
                string jsonStr = JsonConvert.SerializeObject(new Dictionary<string, object>
                {
                    { "PId", dto.PId },
                    { "sealId", dto.sealId },
                    { "sealImageType", dto.sealImageType },
                    { "loginUserType", dto.loginUserType },
                    { "unifiedTransactionCode", dto.unifiedTransactionCode },
                    { "personalTransactionCode", dto.personalTransactionCode },
                    { "platformCode", dto.platformCode },
                    { "accessToken", dto.accessToken },
                    { "signContinued", dto.signContinued },
                    { "hashCodeList", dto.hashCodeListV2 }
                });
                LogInternal.AddLog("request:" + serviceUrl + dto.url);
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.url, out strDesc, jsonStr, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    string newTId = string.Empty;
                    // ParseResult<string> needs data to be a JSON string; missing data leaves
                    // newTId null, because string gets no default instance.
                    if (ParseResult<string>(response, out newTId, out strDesc) == false)
                    {
                        return ret;
                    }
                    vo = newTId;
                    // The returned id is what the wrapper overload stores as the new tid; a blank
                    // one is reported as "new tid is null" with ret false.
                    if (!string.IsNullOrWhiteSpace(vo))
                    {
                        ret = true;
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
            return ret;
        }
        /// <summary>
        /// 获取签名值
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignValue(string serviceUrl, SignValueDto dto, out SignValueListVo vo, out string strDesc)
        {
            // Fetches signature values for a tid and flattens the two reply shapes into
            // vo.signValueResults.
            bool ret = false;
            strDesc = "";
            vo = new SignValueListVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.url + "?TId=" + dto.tId);
                // Same GET-with-TId form as the scan-status call.
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.url + "?TId=" + dto.tId, out strDesc, "", "GET");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (ParseResult<SignValueListVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    if (vo != null)
                    {
                        // The reply holds either signatureValueList, a JSON array carried as text,
                        // or a single signatureValue; the list takes priority when present.
                        if (vo.signatureValueList == null || string.IsNullOrEmpty(vo.signatureValueList))
                        {
                            if (!string.IsNullOrEmpty(vo.signatureValue))
                            {
                                // A single empty value is not added, so this path gives zero or
                                // one result.
                                vo.signValueResults.Add(vo.signatureValue);
                            }
                        }
                        else
                        {
                            //签名数组
                            var signValues = JsonConvert.DeserializeObject<List<SignValueVo>>(vo.signatureValueList);
                            // The list text is parsed a second time as JSON, and each non-empty
                            // signatureValue is appended in array order:
                            // [{"signatureValue":"A"},{"signatureValue":""},{"signatureValue":"B"}]
                            // yields A then B.
                            foreach (var signValue in signValues)
                            {
                                if (!string.IsNullOrEmpty(signValue.signatureValue))
                                {
                                    vo.signValueResults.Add(signValue.signatureValue);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Keeps the out value non-null for callers that read signValueResults.
                        vo = new SignValueListVo();
                    }
                    // ret is true even when no value was collected, so callers have to check the
                    // count; the wrappers below pass the possibly empty list on.
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 获取签章退出标识
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetIsExitSignCntn(string serviceUrl, ExitSignStatusDto dto, out ExitSignStatusVo vo, out string strDesc)
        {
            // Reads the exit flag for a signing session, keyed by TId and PId in the query.
            bool ret = false;
            strDesc = "";
            vo = new ExitSignStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.url + "?TId=" + dto.tId + "&PId=" + dto.PId);
                // Both ids are concatenated as is; the string overload sets only PId, so with pid
                // "p1" and a null tId the query is "?TId=&PId=p1".
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.url + "?TId=" + dto.tId + "&PId=" + dto.PId, out strDesc, "", "GET");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (ParseResult<ExitSignStatusVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    // Keeps callers from reading exitType off a null object.
                    if (vo == null)
                    {
                        vo = new ExitSignStatusVo();
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 重置签章退出标识
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetExitSignCntn(string serviceUrl, SetExitSignStatusDto dto, out string vo, out string strDesc)
        {
            // Resets the exit flag by posting the session ids and token as JSON.
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                // Four keys are always sent; the string overload sets PId, accessToken and
                // platformCode and leaves TId to the dto's default.
                string jsonStr = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "TId", dto.TId },
                    { "PId", dto.PId },
                    { "accessToken", dto.accessToken },
                    { "platformCode", dto.platformCode }
                });
                LogInternal.AddLog("request:" + serviceUrl + dto.url);
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.url, out strDesc, jsonStr, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    object data = null;
                    // Parsed as object so any data shape is accepted: Json.NET yields a string for
                    // JSON text and a JObject or JArray for structures, and ToString gives their
                    // text. On success without data the substituted new object() prints as
                    // "System.Object"; on failure data is null.
                    bool parsed = ParseResult<object>(response, out data, out strDesc);
                    // vo is assigned before parsed is tested, so it is filled on both the success
                    // and failure paths.
                    vo = data != null ? data.ToString() : null;
                    if (parsed == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 撤销接印二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetRemoveSignQRCode(string serviceUrl, RemoveSignQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            // QR code for cancelling a seal, requested with the certificate serial and platform
            // code in a JSON body.
            bool ret = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                // With certSn "A1" and platformCode "P" the body is
                // {"certSn":"A1","platformCode":"P"}.
                string jsonStr = JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "certSn", dto.certSn },
                    { "platformCode", dto.platformCode }
                });
                LogInternal.AddLog("request:" + serviceUrl + dto.url);
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.url, out strDesc, jsonStr, "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (ParseResult<QRCodeVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    // Same tid requirement as the other QR calls.
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        ret = true;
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
            return ret;
        }
        /// <summary>
        /// 获取加密二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetEncryptQRCode(string serviceUrl, EncryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            // Encryption QR code: all parameters travel in the query built by the dto, and the
            // reply uses the header envelope, like the login QR call.
            bool ret = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                // POST with an empty JSON body; nothing is sent in the content.
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (ParseHeader<QRCodeVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        ret = true;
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
            return ret;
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
            // Fetches the encryption certificate for a tid; GetEncInfo is the caller that copies
            // its fields out.
            bool ret = false;
            strDesc = "";
            vo = new EncryptCertVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // No field check follows, so an accepted code with no data yields a default
                    // EncryptCertVo and ret true, and GetEncInfo then hands on whatever fields it
                    // has.
                    if (ParseHeader<EncryptCertVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 获取解密二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetDecryptQRCode(string serviceUrl, DecryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            // Decryption QR code, built and checked the same way as the encryption QR code.
            bool ret = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Header envelope again; a missing tid below turns an accepted reply into a
                    // failure.
                    if (ParseHeader<QRCodeVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        ret = true;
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
            return ret;
        }
        /// <summary>
        /// 保存解密信封信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetEncryptEnvelopeInfo(string serviceUrl, SetEncryptEnvelopeDto dto, out string vo, out string strDesc)
        {
            // Submits the encrypted envelope JSON in the query and reports an empty reply as a
            // duplicate submission.
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                // The envelope JSON is URL-encoded on the dto for the query string and then put
                // back, so the same dto sent again (after a refresh) is not encoded twice.
                string json = dto.encryptInfoJson;
                dto.encryptInfoJson = HttpUtility.UrlEncode(dto.encryptInfoJson, Encoding.UTF8);
                string url = serviceUrl + dto.GetUrlWithQuery();
                dto.encryptInfoJson = json;
                LogInternal.AddLog("request:" + url);
                // The request uses the encoded URL built above, while the dto keeps the caller's
                // raw JSON.
                String response = HttpRequestManagerV2.RequestString(url, out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // An empty 200 body is reported as a duplicate submission and returns before
                    // ParseHeader, which would otherwise throw on the null deserialization.
                    if (response == "")
                    {
                        strDesc = "重复提交";
                        return ret;
                    }
                    // data must be a JSON string or absent; when absent vo is null, since strings
                    // get no default instance.
                    if (ParseHeader<string>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 获取解密数据
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetDecryptedData(string serviceUrl, DecryptDataDto dto, out List<DecryptDataVo> vo, out string strDesc)
        {
            // Fetches the decryption results for a tid as a list; the wrapper overload interprets
            // the first entry's status.
            bool ret = false;
            strDesc = "";
            vo = new List<DecryptDataVo>();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Missing data becomes an empty list, so this can return true with no entries.
                    if (ParseHeader<List<DecryptDataVo>>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 对称解密文件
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
            // Asks the service to decrypt a file with a symmetric key; the outcome is only the
            // bool and strDesc.
            bool ret = false;
            strDesc = "";
            try
            {
                // The path constant is concatenated with the query template before formatting, so
                // {0} to {3} receive the four values as given, without URL encoding.
                string requestQuery = string.Format(HttpSvcUrl.GetSymDecryptInfo + "?encryptedFile={0}&symAlg={1}&symKey={2}&decryptedFile={3}", encryptedFile, symAlg, symKey, decryptedFile);
                // Only the path is logged; the query values, including symKey, are left out of the
                // log line.
                LogInternal.AddLog("request:" + serviceUrl + HttpSvcUrl.GetSymDecryptInfo);
                String response = HttpRequestManagerV2.RequestString(serviceUrl + requestQuery, out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    string data;
                    // The decoded data is not returned; success depends only on the HTTP status
                    // and the header code.
                    if (ParseHeader<string>(response, out data, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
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
            // Convenience form that builds a LoginQRCodeDto holding only platformCode.
            return GetLoginQRCode(serviceUrl, new LoginQRCodeDto { platformCode = platformCode }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// 访问是否扫码并登录
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="tid"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeIsScanned(string serviceUrl, string tid, out string strDesc)
        {
            ScanStatusVo vo = new ScanStatusVo();
            // Delegates to the DTO overload, which logs and catches its own failures.
            var ret = GetQRCodeIsScanned(serviceUrl, new ScanStatusDto {tId=tid }, out vo, out strDesc);
            if (ret)
            {
                // On success strDesc carries the scan state (vo.isScaned) instead of an error
                // text, so callers must check the return value before deciding what strDesc means.
                strDesc = vo.isScaned;
            }
            return ret;
        }

        /// <summary>
        /// 获取授权人和授权印章信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="QRCodeTid"></param>
        /// <param name="userInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetLoginInfo(string serviceUrl, string tid, out UserInfoVo userInfo, out string strDesc)
        {
            // Builds a UserInfoDto from the tid alone, which the inner method sends as
            // {"TId":tid}.
            return GetUserInfo(serviceUrl, new UserInfoDto { tId = tid }, out userInfo, out strDesc);
        }

        /// <summary>
        /// 获取二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeInfoUnlimitedSign(string serviceUrl, string platformCode, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            // Builds a SignQRCodeDto holding only platformCode for the GET sign QR call.
            return GetSignQRCode(serviceUrl, new SignQRCodeDto { platformCode = platformCode }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// 获取当前用户签名个人印章接口
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="userInfo"></param>
        /// <param name="signImages"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealImageListInfo(string serviceUrl, UserInfoVo userInfo, out List<SignImageVo> signImages, out string strDesc)
        {
            // Copies four token and type fields from the logged-in user; userInfo is dereferenced
            // before the inner try, so a null userInfo throws to the caller instead of returning
            // false.
            return GetSealImageListInfo(serviceUrl, new SignImageListDto
            {
                accessToken = userInfo.accessToken,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                certBelongType = userInfo.certBelongType
            }, out signImages, out strDesc);
        }

        /// <summary>
        /// 发送摘要到app进行授权签章接口
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="tId"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetSignHashListToAppService(string serviceUrl, string platformCode, string hashCodeList, string continueSign, QRCodeVo qRCodeInfo, SignImageVo signImage, UserInfoVo userInfo, out string strDesc)
        {
            string tid;
            // Combines three earlier results: pid from the QR info, seal id and image type from
            // the chosen seal, tokens and user type from the user info. Null arguments throw here,
            // outside any catch.
            var ret = SetSignHashListToAppService(serviceUrl, new SetSignHashDto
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
            }, out tid, out strDesc);
            if (ret)
            {
                // Rewrites the caller's QRCodeVo in place, so later calls that read qRCodeInfo.tid
                // address the new session; on failure the old tid is kept.
                qRCodeInfo.tid = tid;
            }
            return ret;
        }

        /// <summary>
        /// 获取签名值
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="tid"></param>
        /// <param name="signValue"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignValue(string serviceUrl, string tid, out List<string> signValueList, out string strDesc)
        {
            SignValueListVo vo = new SignValueListVo();
            signValueList = new List<string>();
            // vo is replaced by the inner call's out value; the instance created above is not
            // used.
            var ret = GetSignValue(serviceUrl, new SignValueDto { tId = tid }, out vo, out strDesc);
            if (ret)
            {
                // Hands out the list held by the VO, not a copy; an empty list means the call
                // succeeded but no value was present.
                signValueList = vo.signValueResults;
            }
            return ret;
        }

        /// <summary>
        /// 获取签名值及证书公钥base64串
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="tid"></param>
        /// <param name="signValue"></param>
        /// <param name="pubCert"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignValue(string serviceUrl, string tid, out List<string> signValueList, out string pubCert, out string strDesc)
        {
            SignValueListVo vo = new SignValueListVo();
            signValueList = new List<string>();
            pubCert = "";
            // Same call as the two-output overload; the certificate is read from the same reply.
            var ret = GetSignValue(serviceUrl, new SignValueDto { tId = tid }, out vo, out strDesc);
            if (ret)
            {
                signValueList = vo.signValueResults;
                // pubCert stays "" when the call fails.
                pubCert = vo.pubCert;
            }
            return ret;
        }

        /// <summary>
        /// 获取签章退出标识
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="tid"></param>
        /// <param name="exitType"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetIsExitSignCntn(string serviceUrl, string pid, out string exitType, out string strDesc)
        {
            ExitSignStatusVo vo = new ExitSignStatusVo();
            exitType = "";
            // Only PId is set, so the TId part of the query is whatever the dto holds by default.
            var ret = GetIsExitSignCntn(serviceUrl, new ExitSignStatusDto { PId = pid }, out vo, out strDesc);
            if (ret)
            {
                // exitType stays empty when the call fails.
                exitType = vo.exitType;
            }
            return ret;
        }
        /// <summary>
        /// 重置签章退出标识
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="tid"></param>
        /// <param name="exitType"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetExitSignCntn(string serviceUrl, string platformCode, string pid, string accessToken, out string strDesc)
        {
            string newTId;
            // The value the reset call returns is dropped; only success and strDesc reach the
            // caller.
            return SetExitSignCntn(serviceUrl, new SetExitSignStatusDto
            {
                platformCode=platformCode,
                PId = pid,
                accessToken = accessToken
            }, out newTId, out strDesc);
        }

        /// <summary>
        /// 撤销接印二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="tid"></param>
        /// <param name="exitType"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeInfoCancelSign(string serviceUrl, string platformCode, string certSn, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            // Builds the cancel-seal DTO from platformCode and certSn and returns its QR info
            // unchanged.
            return GetRemoveSignQRCode(serviceUrl, new RemoveSignQRCodeDto { platformCode=platformCode, certSn=certSn }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// 获取请求二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeInfoEnc(string serviceUrl, string platformCode, UserInfoVo userInfo, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            // Copies the transaction codes and user type from userInfo; a null userInfo throws to
            // the caller.
            return GetEncryptQRCode(serviceUrl, new EncryptQRCodeDto
            {
                platformCode = platformCode,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                userType = userInfo.userType
            }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// 获取加密证书和指纹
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
            EncryptCertVo vo = new EncryptCertVo();
            encPubCert = "";
            encCertSn = "";
            caOrgType = "";
            // Reads qRCodeInfo.tid, so the QR info from GetQRCodeInfoEnc has to be filled first;
            // the three outputs stay empty when the call fails.
            var ret = GetEncCertInfo(serviceUrl, new EncryptCertDto { tId = qRCodeInfo.tid }, out vo, out strDesc);
            if (ret)
            {
                encPubCert = vo.encPubCert;
                encCertSn = vo.encCertSn;
                caOrgType = vo.caOrgType;
            }
            return ret;
        }
        /// <summary>
        /// 获取请求二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeInfoDec(string serviceUrl, string platformCode, UserInfoVo userInfo, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            // Same DTO as the encryption QR call, sent to the decryption QR endpoint.
            return GetDecryptQRCode(serviceUrl, new DecryptQRCodeDto
            {
                platformCode = platformCode,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                userType = userInfo.userType
            }, out qRCodeInfo, out strDesc);
        }
        /// <summary>
        /// 保存解密信封信息
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetDecInfo(string serviceUrl, QRCodeVo qRCodeInfo, UserInfoVo userInfo, string decInfo, out string strDesc)
        {
            string newTId;
            // Sends decInfo as the envelope JSON against the tid of the current QR info; the value
            // the service returns is discarded.
            return SetEncryptEnvelopeInfo(serviceUrl, new SetEncryptEnvelopeDto
            {
                tId = qRCodeInfo.tid,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                accessToken = userInfo.accessToken,
                encryptInfoJson = decInfo
            }, out newTId, out strDesc);
        }
        /// <summary>
        /// 获取解密数据
        /// </summary>
        /// <param name="decData"></param>
        /// <param name="decValue"></param>
        /// <returns></returns>
        public static bool GetDecryptedData(string serviceUrl, QRCodeVo qRCodeInfo, out string decData, out string decValue, out string strDesc)
        {
            decData = "";
            decValue = "";
            List<DecryptDataVo> vo;
            var ret = GetDecryptedData(serviceUrl, new DecryptDataDto { tId = qRCodeInfo.tid }, out vo, out strDesc);
            // A successful call with an empty list skips this block, so ret stays true with both
            // outputs empty.
            if (ret && vo != null && vo.Count > 0)
            {
                // Only the first entry's status decides the outcome, and "0" means decrypted. Any
                // other status returns false, with its status text in strDesc.
                if (vo[0].decryptStatus == "0")
                {
                    // decData holds the whole list as indented JSON, while decValue takes only the
                    // first entry's decryptStr.
                    decData = JsonConvert.SerializeObject(vo, Formatting.Indented);
                    decValue = vo[0].decryptStr;
                    ret = true;
                }
                else
                {
                    strDesc = vo[0].decryptStatusInfo;
                    ret = false;
                }
            }
            return ret;
        }
        #endregion 专用模块

        #region 政务平台
        /// <summary>
        /// 采购方-请求二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetLoginQRCode(string serviceUrl, BuyerLoginQRCodeDto dto, out BuyerQRCodeVo vo, out string strDesc)
        {
            // Buyer variant: the QR reply is the bare object, decoded with ParseData, so there is
            // no code check and the tid test below is the only validation.
            bool ret = false;
            strDesc = "";
            vo = new BuyerQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // A body that is not valid JSON throws here and ends in the catch with the
                    // parser's message.
                    ParseData<BuyerQRCodeVo>(response, out vo);
                    // An empty body gives a fresh BuyerQRCodeVo, so it fails this check rather
                    // than throwing.
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        ret = true;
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
            return ret;
        }
        /// <summary>
        /// 采购方-获取二维码图片数据
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="qrcodeContent"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetBuyerQRCodeImage(string serviceUrl, string qrcodeContent, out string vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + "/wellavioBuyerController/getQRCode?qrcodeContent=" + qrcodeContent);
                // Same raw-body approach as GetQRCodeImage, against the buyer controller path with
                // the parameter named qrcodeContent; the content goes into the query as given.
                String response = HttpRequestManagerV2.RequestString(serviceUrl + "/wellavioBuyerController/getQRCode?qrcodeContent=" + qrcodeContent, out strDesc, "", "POST");
                //判断与服务的接口是否正常
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // The body is returned as is, even when empty.
                    vo = response;
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 采购方-获取扫码状态
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeIsScanned(string serviceUrl, BuyerScanStatusDto dto, out BuyerScanStatusVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new BuyerScanStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                // All scan-status parameters come from the dto's query string.
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // ParseData accepts any 200 body that parses, so ret is true without any check
                    // of the scan fields.
                    ParseData<BuyerScanStatusVo>(response, out vo);
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 采购方-获取登录人信息和授权人信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetUserInfo(string serviceUrl, BuyerUserInfoDto dto, out BuyerUserInfoVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new BuyerUserInfoVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Buyer user info uses the header envelope, unlike the buyer QR and scan
                    // calls.
                    if (ParseHeader<BuyerUserInfoVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 采购方-获取二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignQRCode(string serviceUrl, BuyerSignQRCodeDto dto, out BuyerQRCodeVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new BuyerQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Bare-object decode like the buyer login QR, so a missing tid is the only
                    // failure once the JSON parses.
                    ParseData<BuyerQRCodeVo>(response, out vo);
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        ret = true;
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
            return ret;
        }
        /// <summary>
        /// 采购方-获取当前登录人和授权人的印章信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealUserInfo(string serviceUrl, BuyerSignUserInfoDto dto, out BuyerUserInfoVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new BuyerUserInfoVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Same header-envelope decode as the buyer user info call, with no field check
                    // afterwards.
                    if (ParseHeader<BuyerUserInfoVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 采购方-获取当前用户签名个人印章接口
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealImageListInfo(string serviceUrl, BuyerSignImageListDto dto, out List<BuyerSignImageVo> vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new List<BuyerSignImageVo>();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (ParseHeader<List<BuyerSignImageVo>>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    // Same first-entry rule as the other seal lists: non-empty and a sealBelong on
                    // entry zero.
                    if (vo != null && vo.Count > 0 && !string.IsNullOrWhiteSpace(vo[0].sealBelong))
                    {
                        ret = true;
                    }
                    else
                    {
                        // Shorter failure text meaning no seal matches the certificate.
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
            return ret;
        }
        /// <summary>
        /// 采购方-发送摘要到app进行授权签章接口
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="tId"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetSignHashListToAppService(string serviceUrl, BuyerSetSignHashDto dto, out string vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                // Encodes dto.hashCodeList in place and does not restore it, so after return the
                // caller's dto holds the encoded text and a second call with the same dto would
                // encode it again.
                dto.hashCodeList = HttpUtility.UrlEncode(dto.hashCodeList, Encoding.UTF8);
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (ParseHeader<string>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    // The new id comes back as the header's data string; blank means failure.
                    if (!string.IsNullOrWhiteSpace(vo))
                    {
                        ret = true;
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
            return ret;
        }
        /// <summary>
        /// 采购方-获取签名值
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignValue(string serviceUrl, BuyerSignValueDto dto, out BuyerSignValueListVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new BuyerSignValueListVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (ParseHeader<BuyerSignValueListVo>(response, out vo, out strDesc) == false)
                    {
                        // A plain "-1" already passes ParseHeader; this branch catches other codes
                        // that begin with those characters, e.g. returnCode "-10" gives strDesc
                        // "-10 msg" and continues with an empty result, while any other failure
                        // returns false.
                        if (strDesc.StartsWith("-1"))
                        {
                            vo = new BuyerSignValueListVo();
                        }
                        else
                        {
                            return ret;
                        }
                    }
                    // A null or empty signatureValueList selects the single-value path.
                    if (string.IsNullOrEmpty(vo.signatureValueList))
                    {
                        if (!string.IsNullOrEmpty(vo.signatureValue))
                        {
                            vo.signValueResults.Add(vo.signatureValue);
                        }
                    }
                    else
                    {
                        //签名数组
                        var @signValues = JsonConvert.DeserializeObject<List<SignValueVo>>(vo.signatureValueList);
                        // Same array flattening as the first variant: non-empty values in array
                        // order.
                        foreach (var signValue in @signValues)
                        {
                            if (!string.IsNullOrEmpty(@signValue.signatureValue))
                            {
                                vo.signValueResults.Add(@signValue.signatureValue);
                            }
                        }
                    }
                    // ret is true with possibly empty results, and on the "-1" path strDesc still
                    // holds the header code and message.
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 采购方-获取签章退出标识
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetIsExitSignCntn(string serviceUrl, BuyerExitSignStatusDto dto, out BuyerExitSignStatusVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new BuyerExitSignStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Accepted header codes make this true even when the exit fields are absent,
                    // since a default VO is substituted.
                    if (ParseHeader<BuyerExitSignStatusVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 采购方-重置签章退出标识
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetExitSignCntn(string serviceUrl, BuyerSetExitSignStatusDto dto, out string vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // ParseHeader<string> takes data as the returned text, null when absent; the
                    // value goes back to the caller as vo.
                    if (ParseHeader<string>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 采购方-撤销接印二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetRemoveSignQRCode(string serviceUrl, BuyerRemoveSignQRCodeDto dto, out BuyerQRCodeVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new BuyerQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Cancel QR reply is the bare object, validated only by its tid.
                    ParseData<BuyerQRCodeVo>(response, out vo);
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        ret = true;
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
            return ret;
        }
        #endregion

        #region 专家抽取系统
        /// <summary>
        /// 专家-请求二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetLoginQRCode(string serviceUrl, ExpertLoginQRCodeDto dto, out ExpertQRCodeVo vo, out string strDesc)
        {
            // Expert variant, matching the buyer variant: bare-object QR and scan replies through
            // ParseData, header-envelope replies for user, seal and sign data.
            bool ret = false;
            strDesc = "";
            vo = new ExpertQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Parse errors throw into the catch; an empty body gives a default VO that
                    // fails the tid check.
                    ParseData<ExpertQRCodeVo>(response, out vo);
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        ret = true;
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
            return ret;
        }
        /// <summary>
        /// 专家-获取二维码图片数据
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="qrcodeContent"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetExpertQRCodeImage(string serviceUrl, string qrcodeContent, out string vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + "/wellavioExpertController/getQRCode?qrcodeContent=" + qrcodeContent);
                // Raw body from the expert controller's getQRCode path, returned without decoding.
                String response = HttpRequestManagerV2.RequestString(serviceUrl + "/wellavioExpertController/getQRCode?qrcodeContent=" + qrcodeContent, out strDesc, "", "POST");
                //判断与服务的接口是否正常
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    vo = response;
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 专家-获取扫码状态
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetQRCodeIsScanned(string serviceUrl, ExpertScanStatusDto dto, out ExpertScanStatusVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new ExpertScanStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Any parsable 200 body counts as success; the scan fields are left for the
                    // caller.
                    ParseData<ExpertScanStatusVo>(response, out vo);
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 专家-获取登录人信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetUserInfo(string serviceUrl, ExpertUserInfoDto dto, out ExpertUserInfoVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new ExpertUserInfoVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Header envelope with no field check, like the buyer user info call.
                    if (ParseHeader<ExpertUserInfoVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 专家-获取二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignQRCode(string serviceUrl, ExpertSignQRCodeDto dto, out ExpertQRCodeVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new ExpertQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Same tid validation as the expert login QR.
                    ParseData<ExpertQRCodeVo>(response, out vo);
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        ret = true;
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
            return ret;
        }
        /// <summary>
        /// 专家-获取当前登录人和授权人的印章信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealUserInfo(string serviceUrl, ExpertSignUserInfoDto dto, out ExpertUserInfoVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new ExpertUserInfoVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Same decode as the expert user info call, into the same VO type.
                    if (ParseHeader<ExpertUserInfoVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 专家-获取当前用户签名个人印章接口
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealImageListInfo(string serviceUrl, ExpertSignImageListDto dto, out List<ExpertSignImageVo> vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new List<ExpertSignImageVo>();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // First-entry sealBelong check, as in the other seal lists.
                    if (ParseHeader<List<ExpertSignImageVo>>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    if (vo != null && vo.Count > 0 && !string.IsNullOrWhiteSpace(vo[0].sealBelong))
                    {
                        ret = true;
                    }
                    else
                    {
                        // Same short no-seal message as the buyer variant.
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
            return ret;
        }
        /// <summary>
        /// 专家-发送摘要到app进行授权签章接口
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="tId"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetSignHashListToAppService(string serviceUrl, ExpertSetSignHashDto dto, out string vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                // In-place encoding of the caller's dto, left encoded after return, as in the
                // buyer variant.
                dto.hashCodeList = HttpUtility.UrlEncode(dto.hashCodeList, Encoding.UTF8);
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (ParseHeader<string>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    if (!string.IsNullOrWhiteSpace(vo))
                    {
                        ret = true;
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
            return ret;
        }
        /// <summary>
        /// 专家-获取签名值
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSignValue(string serviceUrl, ExpertSignValueDto dto, out ExpertSignValueListVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new ExpertSignValueListVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (ParseHeader<ExpertSignValueListVo>(response, out vo, out strDesc) == false)
                    {
                        // Same "-1" prefix rule as the buyer sign-value call: codes such as "-10"
                        // continue with an empty result.
                        if (strDesc.StartsWith("-1"))
                        {
                            vo = new ExpertSignValueListVo();
                        }
                        else
                        {
                            return ret;
                        }
                    }
                    // A null or empty list text selects the single-value path.
                    if (string.IsNullOrEmpty(vo.signatureValueList))
                    {
                        if (!string.IsNullOrEmpty(vo.signatureValue))
                        {
                            vo.signValueResults.Add(vo.signatureValue);
                        }
                    }
                    else
                    {
                        //签名数组
                        var @signValues = JsonConvert.DeserializeObject<List<SignValueVo>>(vo.signatureValueList);
                        foreach (var signValue in @signValues)
                        {
                            if (!string.IsNullOrEmpty(@signValue.signatureValue))
                            {
                                vo.signValueResults.Add(@signValue.signatureValue);
                            }
                        }
                    }
                    // True even with no values, so callers check the count.
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 专家-获取签章退出标识
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetIsExitSignCntn(string serviceUrl, ExpertExitSignStatusDto dto, out ExpertExitSignStatusVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new ExpertExitSignStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Accepted codes succeed with a default VO when data is absent.
                    if (ParseHeader<ExpertExitSignStatusVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 专家-重置签章退出标识
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool SetExitSignCntn(string serviceUrl, ExpertSetExitSignStatusDto dto, out string vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = "";
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Returned text is null when data is absent.
                    if (ParseHeader<string>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 专家-撤销接印二维码
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="dto"></param>
        /// <param name="qRCodeInfo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetRemoveSignQRCode(string serviceUrl, ExpertRemoveSignQRCodeDto dto, out ExpertQRCodeVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new ExpertQRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                String response = HttpRequestManagerV2.RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Bare-object decode; tid is the only validation.
                    ParseData<ExpertQRCodeVo>(response, out vo);
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        ret = true;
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
            return ret;
        }
        /// <summary>
        /// 人脸识别系统提供专家列表，增加扫码标识
        /// </summary>
        /// <param name="expertFaceInfos"></param>
        /// <param name="expertInfos"></param>
        public static bool GetExpertList(string serviceUrl, string certSubjectCN, List<ExpertFaceInfoVo> expertFaceInfos, out ExpertFaceInfoListVo vo, out string strDesc)
        {
            // Makes no request: it filters the caller's list locally, then issues a fresh tid and
            // the address the face-scan data is to be posted to.
            strDesc = "";
            vo = new ExpertFaceInfoListVo();
            // A non-empty subject name switches to filtering; empty or null keeps the whole list.
            if (!string.IsNullOrEmpty(certSubjectCN))
            {
                vo.ExpertsInfo = new List<ExpertFaceInfoVo>();
                foreach (var faceInfo in expertFaceInfos)
                {
                    // Substring match: an entry is kept when its expertIdCard occurs anywhere in
                    // certSubjectCN, e.g. "ID123" inside "CN=Sample,ID123"; a null expertIdCard
                    // makes Contains throw ArgumentNullException, and there is no catch here.
                    if (certSubjectCN.Contains(faceInfo.expertIdCard))
                    {
                        vo.ExpertsInfo.Add(faceInfo);
                    }
                }
                // If no entry matches, the method fails with a message saying the seal was not
                // signed through this tool and cannot be revoked; vo keeps the empty list.
                if (vo.ExpertsInfo.Count == 0)
                {
                    strDesc = "此章不是通过本工具签署，无法撤销。";
                    return false;
                }
            }
            else
            {
                // The caller's list is used as is, the same instance and not a copy.
                vo.ExpertsInfo = expertFaceInfos;
            }
            // The "N" format gives 32 lowercase hex digits with no hyphens.
            vo.tid = System.Guid.NewGuid().ToString("N");
            // The path is appended without a leading slash, so serviceUrl needs a trailing slash
            // for the address to be well formed.
            vo.SignApiAddress = serviceUrl + "receiveAppLogController/receiveFaceswipingInfo";
            return true;
        }
        /// <summary>
        /// 专家-根据当前扫码Id获取扫码人信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="tid"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetFaceswipingInfoByTid(string serviceUrl, string tid, out ExpertFaceInfoVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new ExpertFaceInfoVo();
            try
            {
                // tid is appended unencoded to a fixed expert controller path.
                string requestUrl = serviceUrl + "/wellavioExpertController/getFaceswipingInfoByTid?tid=" + tid;
                LogInternal.AddLog("request:" + requestUrl);
                String response = HttpRequestManagerV2.RequestString(requestUrl, out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Header envelope; a missing data field yields a default ExpertFaceInfoVo with
                    // ret true.
                    if (ParseHeader<ExpertFaceInfoVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        /// <summary>
        /// 专家-撤销专家章-根据实名认证返回参数查询印章列表接口
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="expertIdEncrypted"></param>
        /// <param name="toolCode"></param>
        /// <param name="vo"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public static bool GetSealImageListByFaceInfo(string serviceUrl, string expertIdEncrypted, string toolCode, out ExpertFaceSignImageVo vo, out string strDesc)
        {
            bool ret = false;
            strDesc = "";
            vo = new ExpertFaceSignImageVo();
            try
            {
                // Both values go into the query as given, joined by &.
                string requestUrl = serviceUrl + "/wellavioExpertController/getSealImageListByFaceInfo?expertIdEncrypted=" + expertIdEncrypted + "&toolCode=" + toolCode;
                LogInternal.AddLog("request:" + requestUrl);
                String response = HttpRequestManagerV2.RequestString(requestUrl, out strDesc, "", "POST");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Same header decode; accepted codes succeed even without data.
                    if (ParseHeader<ExpertFaceSignImageVo>(response, out vo, out strDesc) == false)
                    {
                        return ret;
                    }
                    ret = true;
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
            return ret;
        }
        #endregion

        /// <summary>
        /// 加密算法
        /// </summary>
        /// <param name="ConvertString"></param>
        /// <returns></returns>
        public static string GetMd5Str32(string ConvertString)
        {
            // MD5 over Encoding.Default bytes, so the result for non-ASCII input depends on the
            // runtime's default encoding (UTF-8 on .NET Core, the system ANSI code page on .NET
            // Framework).
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // BitConverter writes uppercase pairs joined by hyphens, e.g. bytes 0x0A 0xFF become
            // "0A-FF"; removing hyphens and lowering gives "0aff", so a 16-byte digest yields 32
            // characters. A null input throws from GetBytes.
            return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.Default.GetBytes(ConvertString))).Replace("-", "").ToLower();
        }
    }
}

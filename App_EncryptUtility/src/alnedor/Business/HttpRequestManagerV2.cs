/*
 * Wraps a remote QR-code service for login, signing, encryption and decryption in static methods
 * that return true or false and pass back a result object and a message through out parameters.
 * Most request methods build a URL from the service base plus a DTO's query and log it. They send
 * it through RequestString and treat a non-empty status string as an HTTP failure. On HTTP 200
 * they log the body and unpack it with ParseHeader (a header/returnCode envelope) or ParseResult
 * (a success/code envelope). The request methods catch any exception, log it, and return false
 * with the exception message. The overloads near the end take plain values, fill the DTOs and copy
 * selected result fields out; several read or write the tid on a caller's QRCodeVo, so a tid from
 * one QR-code call feeds later calls.
 */
using App_EncryptUtility.Business.Vo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using System.Web;

namespace alnedor.Business
{
    /// <summary>
    /// Holds no instance state: every member is static, and each request creates its own
    /// HttpClient, so no client or client setting is shared between calls.
    /// </summary>
    public class HttpRequestManagerV2
    {
        /// <summary>
        /// Newtonsoft settings that leave out properties whose value is null when an object is
        /// serialized with them, and skip null JSON values when deserializing with them.
        /// </summary>
        public static JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        };
        /// <summary>
        /// Sends one request and returns the response body as text whatever the status. statusCode
        /// is "" only for HTTP 200; any other status, including other 2xx codes, becomes
        /// "code-name". For example, 404 gives "404-NotFound" and 204 gives "204-NoContent".
        /// Callers compare this out value with "" to choose between parsing and logging a failure,
        /// so the body of an error response is still returned for the log.
        /// </summary>
        public static string RequestString(string url, out string statusCode, string jsonStr = "", string httpMethod = "POST")
        {
            try
            {
                // Assigned first so the out value is defined on every normal return; only the
                // non-200 branch below overwrites it.
                statusCode = "";
                var contentType = "application/json";
                using var httpClient = new HttpClient();
                httpClient.Timeout = new System.TimeSpan(0, 0, 30);
                // The JSON body is built for both methods but only the POST branch sends it. With
                // the default jsonStr the POST body is empty, and every parameter travels in the
                // URL.
                HttpContent httpContent = new StringContent(jsonStr);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                HttpResponseMessage response;
                // The method name is compared in upper case, so "get" also means GET; any other
                // value, such as "PUT", is sent as POST.
                if (httpMethod.ToUpper() == "GET")
                {
                    // new Uri(url).AbsoluteUri normalises the URL and throws UriFormatException
                    // for a malformed or relative string. That exception reaches the general
                    // catch, not the network one.
                    response = httpClient.GetAsync(new Uri(url).AbsoluteUri).Result;
                }
                else
                {
                    // .Result blocks the calling thread until the response arrives or the
                    // 30-second timeout ends the request.
                    response = httpClient.PostAsync(new Uri(url).AbsoluteUri, httpContent).Result;
                }
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // The numeric code and enum name are joined with a dash so the logged message
                    // shows both, e.g. 500 becomes "500-InternalServerError".
                    statusCode = ((int)response.StatusCode).ToString() + "-" + response.StatusCode.ToString();
                }
                // The body is read before the response is disposed; the client is disposed by its
                // using declaration when the method returns.
                using (response) return response.Content.ReadAsStringAsync().Result; 
            }
            catch (AggregateException)
            {
                // Blocking on .Result wraps send failures such as a refused connection or a
                // timeout in AggregateException. All of them become one fixed network-error
                // message, which the calling methods then return in strDesc.
                throw new System.Exception("网络异常，请检查网络后重试。");
            }
            catch (Exception ex)
            {
                // Any other exception, such as UriFormatException from a bad url, goes on to the
                // caller.
                throw ex;
            }
        }

        /// <summary>
        /// Reads an envelope of header.returnCode, header.msg and data. Return codes "0", "1",
        /// "-1", null or empty all count as success and give back data. Any other code fails:
        /// returnCode "500" with msg "err" gives strDesc "500 err", which is logged, and the method
        /// returns false. A body without an envelope is not checked here; whatever exception
        /// follows reaches the caller.
        /// </summary>
        public static bool ParseHeader<T>(string response, out T vo, out string strDesc)
        {
            strDesc = "";
            vo = default(T);
            var resp = JsonConvert.DeserializeObject<HeaderDataVo<T>>(response);
            if (resp.header.returnCode == "0" || resp.header.returnCode == "1"||String.IsNullOrEmpty(resp.header.returnCode)|| resp.header.returnCode == "-1")
            {
                vo = resp.data;
                // Null data on success is replaced with a new T built by its parameterless
                // constructor, e.g. an empty List for list types, so callers can read fields
                // without a null check. For string T the value stays null.
                if(vo == null && typeof(T) != typeof(string))
                {
                    vo = Activator.CreateInstance<T>();
                }
                return true;
            }
            else
            {
                strDesc = resp.header.returnCode + " " + resp.header.msg;
                LogInternal.AddLog(strDesc);
                return false;
            }
        }
        /// <summary>
        /// Same contract as ParseHeader for a flat envelope of success, code, msg and data. Either
        /// the success flag or code 200 is enough to succeed. A failure yields "code msg", e.g.
        /// "401 denied", logs it and returns false.
        /// </summary>
        public static bool ParseResult<T>(string response, out T vo, out string strDesc)
        {
            strDesc = "";
            vo = default(T);
            var resp = JsonConvert.DeserializeObject<ResultVo<T>>(response);
            if (resp.success || resp.code == 200)//签名服务返回200代表成功
            {
                vo = resp.data;
                if (vo == null && typeof(T) != typeof(string))
                {
                    vo = Activator.CreateInstance<T>();
                }
                return true;
            }
            else
            {
                strDesc = resp.code + " " + resp.msg;
                LogInternal.AddLog(strDesc);
                return false;
            }
        }
        /// <summary>
        /// Deserializes the whole body straight into T, with no envelope and no success check. A
        /// null body is turned into "" first, which Json.NET reads as null. A null or empty body
        /// therefore yields a default-constructed T, or null when T is string.
        /// </summary>
        public static void ParseData<T>(string response, out T vo)
        {
            if (response == null)
            {
                response = "";
            }
            vo = JsonConvert.DeserializeObject<T>(response);
            if(vo == null && typeof(T) != typeof(string))
            {
                vo = Activator.CreateInstance<T>();
            }
        }

        /// <summary>
        /// Multipart overload with the same 30-second timeout. Unlike the JSON overload, any 2xx
        /// status counts as success here. Exceptions, including the AggregateException from
        /// .Result, are not caught or translated.
        /// </summary>
        public static string RequestString(string url, MultipartFormDataContent formDataContent, out string statusCode)
        {
            statusCode ="";
            var httpClient = new HttpClient();
            httpClient.Timeout = new System.TimeSpan(0, 0, 30);
            var response = httpClient.PostAsync(new Uri(url).AbsoluteUri, formDataContent).Result;

            if (!response.IsSuccessStatusCode)
            {
                statusCode = ((int)response.StatusCode).ToString() + "-" + response.StatusCode.ToString();
            }
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Requests a login QR code with a POST to serviceUrl plus the DTO's query, parsed with
        /// ParseHeader. Success also needs a non-blank tid. A successful envelope with null data
        /// gives a new QRCodeVo without a tid, so it ends in the fixed "tid is null" message and
        /// false.
        /// </summary>
        public static bool GetLoginQRCode(string serviceUrl, LoginQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                // strDesc doubles as the status out parameter: empty means HTTP 200, and otherwise
                // its "code-name" text is the message returned to the caller.
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                        return result;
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
        /// Fetches the QR image for qrcodeContent and returns the raw body in vo without any
        /// parsing, so success depends only on an HTTP 200. The content is appended to the query as
        /// given.
        /// </summary>
        public static bool GetQRCodeImage(string serviceUrl, string qrcodeContent, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + "/loginController/getQRCode?content=" + qrcodeContent);
                var response = RequestString(serviceUrl + "/loginController/getQRCode?content=" + qrcodeContent, out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    vo = response;
                    result = true;
                    return result;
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
        /// Checks scan state with a GET to serviceUrl + dto.url + "?TId=" + tId and parses the flat
        /// success/code envelope. A true result only means the call worked; the scan state itself
        /// is in vo.
        /// </summary>
        public static bool GetQRCodeIsScanned(string serviceUrl, ScanStatusDto dto, out ScanStatusVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new ScanStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.url + "?TId=" + dto.tId);
                var response = RequestString(serviceUrl + dto.url + "?TId=" + dto.tId, out strDesc,httpMethod:"GET");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseResult(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    result = true;
                    return result;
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
        /// Fetches user data for the DTO's query. No field is checked, so a successful envelope
        /// with null data still returns true with an empty UserInfoVo.
        /// </summary>
        public static bool GetUserInfo(string serviceUrl, UserInfoDto dto, out UserInfoVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new UserInfoVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    result = true;
                    return result;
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
        /// Sign QR-code request; same rules as GetLoginQRCode, including the non-blank tid.
        /// </summary>
        public static bool GetSignQRCode(string serviceUrl, SignQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                        return result;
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
        /// Lists seal images. Success needs a non-empty list whose first entry has a non-blank
        /// sealBelong. Only the first entry is checked, so later entries may lack it.
        /// </summary>
        public static bool GetSealImageListInfo(string serviceUrl, SignImageListDto dto, out List<SignImageVo> vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new List<SignImageVo>();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    if(vo!=null && vo.Count > 0 && !string.IsNullOrWhiteSpace(vo[0].sealBelong))
                    {
                        result = true;
                        return result;
                    }
                    else
                    {
                        // Fixed user-facing message saying no seal was found for the certificate.
                        // It is used both for an empty list and for a first entry without
                        // sealBelong.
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
        /// Submits the hash list for signing. dto.hashCodeList is replaced by its UTF-8 URL-encoded
        /// form before the URL is built, and it stays encoded on the caller's dto after the call.
        /// </summary>
        public static bool SetSignHashListToAppService(string serviceUrl, SetSignHashDto dto, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                dto.hashCodeList = HttpUtility.UrlEncode(dto.hashCodeList, Encoding.UTF8);
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // The reply data is read as a QRCodeVo, and only its tid is kept. It is the
                    // new tid returned in vo, and a blank one fails with "new tid is null".
                    QRCodeVo qrCodeVo = new QRCodeVo();
                    if (!ParseHeader(response, out qrCodeVo, out strDesc))
                    {
                        return false;
                    }
                    vo = qrCodeVo.tid;
                    if (!string.IsNullOrWhiteSpace(vo))
                    {
                        result = true;
                        return result;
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
        /// Collects signature values into vo.signValueResults. The data carries either one
        /// signatureValue or signatureValueList, a JSON string of objects that each hold a
        /// signatureValue. The single value is used only when signatureValueList is null. Empty
        /// values are skipped in both cases.
        /// </summary>
        public static bool GetSignValue(string serviceUrl, SignValueDto dto, out SignValueListVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new SignValueListVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    if (vo != null)
                    {
                        if(vo.signatureValueList == null)
                        {
                            if (!string.IsNullOrEmpty(vo.signatureValue))
                            {
                                vo.signValueResults.Add(vo.signatureValue);
                            }
                        }
                        else
                        {
                            // The list arrives as a string, so it is deserialized a second time.
                            // "[{\"signatureValue\":\"a\"},{\"signatureValue\":\"\"}]" adds only
                            // "a". Text that is not valid JSON throws, and the catch turns it into
                            // false with the parser's message.
                            var signValues = JsonConvert.DeserializeObject<List<SignValueVo>>(vo.signatureValueList);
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
                        vo = new SignValueListVo();
                    }
                    result = true;
                    return result;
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
        /// Checks exit state with a GET carrying TId and PId, parsed with ParseResult. A null vo is
        /// replaced with an empty one, so callers always get an object on true. Success does not
        /// depend on exitType.
        /// </summary>
        public static bool GetIsExitSignCntn(string serviceUrl, ExitSignStatusDto dto, out ExitSignStatusVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new ExitSignStatusVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.url + "?TId=" + dto.tId + "&PId=" + dto.PId);
                var response = RequestString(serviceUrl + dto.url + "?TId=" + dto.tId + "&PId=" + dto.PId, out strDesc, httpMethod:"GET");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseResult(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    if (vo==null)
                    {
                        vo = new ExitSignStatusVo();
                    }
                    result = true;
                    return result;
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
        /// Posts the exit request. The data is read as a string, which ParseHeader leaves null when
        /// the envelope has none, so vo can be null on true.
        /// </summary>
        public static bool SetExitSignCntn(string serviceUrl, SetExitSignStatusDto dto, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    result = true;
                    return result;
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
        /// Remove-sign QR-code request; same rules as GetLoginQRCode, including the non-blank tid.
        /// </summary>
        public static bool GetRemoveSignQRCode(string serviceUrl, RemoveSignQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                        return result;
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
        /// Encrypt QR-code request; same rules as GetLoginQRCode, including the non-blank tid.
        /// </summary>
        public static bool GetEncryptQRCode(string serviceUrl, EncryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo =new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                        return result;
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
        /// Fetches encryption certificate data. No field is checked: result becomes true after
        /// ParseHeader succeeds and is returned at the end, which matches the early returns
        /// elsewhere.
        /// </summary>
        public static bool GetEncCertInfo(string serviceUrl, EncryptCertDto dto, out EncryptCertVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new EncryptCertVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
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
        /// Decrypt QR-code request; same rules as GetLoginQRCode, including the non-blank tid.
        /// </summary>
        public static bool GetDecryptQRCode(string serviceUrl, DecryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                        return result;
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
        /// Posts the envelope JSON through the DTO's query and returns the data as a string in vo,
        /// which can be null on true.
        /// </summary>
        public static bool SetEncryptEnvelopeInfo(string serviceUrl, SetEncryptEnvelopeDto dto, out string vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = "";
            try
            {
                // The envelope JSON is URL-encoded in place on the caller's dto for the query and
                // then put back, so the same dto sent again (after a refresh) is not encoded twice.
                string json = dto.encryptInfoJson;
                dto.encryptInfoJson = HttpUtility.UrlEncode(dto.encryptInfoJson, Encoding.UTF8);
                string url = serviceUrl + dto.GetUrlWithQuery();
                dto.encryptInfoJson = json;
                LogInternal.AddLog("request:" + url);
                var response = RequestString(url, out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // An empty body with HTTP 200 is reported as a duplicate submission and
                    // returns false before ParseHeader sees it.
                    if (response == "")
                    {
                        strDesc = "重复提交";
                        return false;
                    }
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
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
        /// Fetches the decrypted entries as a list. No entry is checked here; decryptStatus is
        /// judged by the wrapper overload below.
        /// </summary>
        public static bool GetDecryptedData(string serviceUrl, DecryptDataDto dto, out List< DecryptDataVo > vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new List<DecryptDataVo>();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
                    }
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
        /// Unlike most calls, the parameter goes in a JSON body {"platformCode": "..."} POSTed to
        /// serviceUrl + dto.url. It is passed as RequestString's third argument, jsonStr. The reply
        /// is parsed with ParseResult, and a non-blank tid is required.
        /// </summary>
        public static bool GetAuthorEncryptQRCode(string serviceUrl, AuthorEncryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                var param = JsonConvert.SerializeObject(new Dictionary<string, string> { { "platformCode", dto.platformCode } });
                // The logged line appends the JSON body text to the URL so both appear in one
                // entry.
                LogInternal.AddLog("request:" + serviceUrl + dto.url + param);
                var response = RequestString(serviceUrl + dto.url, out strDesc, param);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseResult(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                        return result;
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
        /// GET with TId, parsed with ParseResult. Any successful envelope returns true, with no
        /// field check.
        /// </summary>
        public static bool GetAuthorEncCertInfo(string serviceUrl, AuthorEncryptCertDto dto, out AuthorEncryptCertVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new AuthorEncryptCertVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.url + "?TId=" + dto.tId);
                var response = RequestString(serviceUrl + dto.url + "?TId=" + dto.tId, out strDesc, httpMethod:"GET");
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseResult(response, out vo, out strDesc))
                    {
                        return false;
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
        /// Author decrypt QR-code request, parsed with ParseHeader; a non-blank tid is required.
        /// </summary>
        public static bool GetAuthorDecryptQRCode(string serviceUrl, AuthorDecryptQRCodeDto dto, out QRCodeVo vo, out string strDesc)
        {
            var result = false;
            strDesc = "";
            vo = new QRCodeVo();
            try
            {
                LogInternal.AddLog("request:" + serviceUrl + dto.GetUrlWithQuery());
                var response = RequestString(serviceUrl + dto.GetUrlWithQuery(), out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    if (!ParseHeader(response, out vo, out strDesc))
                    {
                        return false;
                    }
                    if (!string.IsNullOrWhiteSpace(vo.tid))
                    {
                        result = true;
                        return result;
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
        /// Asks the service to decrypt encryptedFile into decryptedFile with the given algorithm
        /// and key. The path comes from HttpSvcUrl.GetSymDecryptInfo appended to serviceUrl, and
        /// the call is a POST with an empty body.
        /// </summary>
        public static bool GetSymDecryptInfo(string serviceUrl, string encryptedFile, string symAlg, string symKey, string decryptedFile, out string strDesc)
        {
            var result = false;
            strDesc = "";
            try
            {
                var url = serviceUrl;
                // Parameters are URL-encoded into the query, so '+', '&', '=' or spaces in a key or
                // path reach the service unchanged.
                var urlData = string.Format(HttpSvcUrl.GetSymDecryptInfo + "?encryptedFile={0}&symAlg={1}&symKey={2}&decryptedFile={3}", HttpUtility.UrlEncode(encryptedFile, Encoding.UTF8), HttpUtility.UrlEncode(symAlg, Encoding.UTF8), HttpUtility.UrlEncode(symKey, Encoding.UTF8), HttpUtility.UrlEncode(decryptedFile, Encoding.UTF8));
                // The log line is rebuilt from the raw values with symKey replaced by "***", which
                // keeps the key out of this log entry.
                LogInternal.AddLog("request:" + serviceUrl + string.Format(HttpSvcUrl.GetSymDecryptInfo + "?encryptedFile={0}&symAlg={1}&symKey={2}&decryptedFile={3}", encryptedFile, symAlg, "***", decryptedFile));
                var response = RequestString(url + urlData, out strDesc);
                if (strDesc == "")
                {
                    LogInternal.AddLog("response:" + response);
                    // Only the envelope's outcome decides the result; the data is read as a string
                    // and not handed back.
                    if (!ParseHeader(response, out string vo, out strDesc))
                    {
                        return false;
                    }
                    result = true;
                    return result;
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
        /// From here the overloads take plain values, build the DTO and delegate. DTO fields they
        /// don't set keep their defaults.
        /// </summary>
        public static bool GetQRCodeInfoLogin(string serviceUrl, string platformCode, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            return GetLoginQRCode(serviceUrl, new LoginQRCodeDto { platformCode = platformCode }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// On true, strDesc is overwritten with resultVo.isScaned. In this overload strDesc holds
        /// the scan state on true and an error message on false.
        /// </summary>
        public static bool GetQRCodeIsScanned(string serviceUrl, string tid, out string strDesc)
        {
            var resultVo = new ScanStatusVo();
            var result = GetQRCodeIsScanned(serviceUrl, new ScanStatusDto { tId = tid }, out resultVo, out strDesc);
            if (result)
            {
                strDesc = resultVo.isScaned;
            }
            return result;
        }

        /// <summary>
        /// Takes a tid string and fetches the user data for it through GetUserInfo.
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
        /// Copies the token, transaction codes and certificate owner type from a UserInfoVo. A null
        /// userInfo throws here, outside any catch.
        /// </summary>
        public static bool GetSealImageListInfo(string serviceUrl, UserInfoVo userInfo, out List<SignImageVo> signImages, out string strDesc)
        {
            return GetSealImageListInfo(serviceUrl, new SignImageListDto
            {
                accessToken = userInfo.accessToken,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                certBelongType = userInfo.certBelongType
            }, out signImages, out strDesc);
        }

        /// <summary>
        /// Fills the hash DTO from the QR code, user and chosen seal; the seal id comes from
        /// signImage.sealToOrgId. None of the objects is null-checked, so a null argument throws
        /// before any request.
        /// </summary>
        public static bool SetSignHashListToAppService(string serviceUrl, string platformCode, string hashCodeList, string continueSign, QRCodeVo qRCodeInfo, SignImageVo signImage, UserInfoVo userInfo, out string strDesc)
        {
            var result = SetSignHashListToAppService(serviceUrl, new SetSignHashDto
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
            }, out string vo, out strDesc);
            if (result)
            {
                // On success the caller's qRCodeInfo.tid is replaced with the new tid, so later
                // calls that take this QRCodeVo or its tid use the signing transaction.
                qRCodeInfo.tid = vo;
            }
            return result;
        }

        /// <summary>
        /// On true, signValueList is vo.signValueResults itself, not a copy; on false it stays a
        /// new empty list.
        /// </summary>
        public static bool GetSignValue(string serviceUrl, string tid, out List<string> signValueList, out string strDesc)
        {
            var vo = new SignValueListVo();
            signValueList = new List<string>();
            var result = GetSignValue(serviceUrl, new SignValueDto
            {
                tId = tid
            }, out vo, out strDesc);
            if (result)
            {
                signValueList = vo.signValueResults;
            }
            return result;
        }
        /// <summary>
        /// Same as the overload above, and also returns vo.pubCert, which stays "" on false.
        /// </summary>
        public static bool GetSignValue(string serviceUrl, string tid, out List<string> signValueList, out string pubCert, out string strDesc)
        {
            var vo = new SignValueListVo();
            signValueList = new List<string>();
            pubCert = "";
            var result = GetSignValue(serviceUrl, new SignValueDto
            {
                tId = tid
            }, out vo, out strDesc);
            if (result)
            {
                signValueList = vo.signValueResults;
                pubCert = vo.pubCert;
            }
            return result;
        }
        /// <summary>
        /// Only PId is set on the DTO, so TId in the query keeps its default. exitType stays "" on
        /// false.
        /// </summary>
        public static bool GetIsExitSignCntn(string serviceUrl, string pid, out string exitType, out string strDesc)
        {
            var resultVo = new ExitSignStatusVo();
            exitType= "";
            var result = GetIsExitSignCntn(serviceUrl, new ExitSignStatusDto { PId = pid }, out resultVo, out strDesc);
            if (result)
            {
                exitType = resultVo.exitType;
            }
            return result;
        }

        public static bool SetExitSignCntn(string serviceUrl, string platformCode, string pid, string accessToken, out string strDesc)
        {
            // The string data returned by the envelope is discarded.
            return SetExitSignCntn(serviceUrl, new SetExitSignStatusDto { accessToken = accessToken, PId=pid, platformCode = platformCode }, out string v, out strDesc);
        }

        /// <summary>
        /// Requests a cancel-sign QR code for the certificate serial certSn.
        /// </summary>
        public static bool GetQRCodeInfoCancelSign(string serviceUrl, string platformCode, string certSn, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            return GetRemoveSignQRCode(serviceUrl, new RemoveSignQRCodeDto { platformCode= platformCode, certSn= certSn }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// Builds the encrypt QR request from the user's transaction codes and user type; a null
        /// userInfo throws outside any catch.
        /// </summary>
        public static bool GetQRCodeInfoEnc(string serviceUrl, string platformCode, UserInfoVo userInfo, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            return GetEncryptQRCode(serviceUrl, new EncryptQRCodeDto {
                platformCode = platformCode,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                userType=userInfo.userType
            }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// Reads qRCodeInfo.tid, so it needs the QRCodeVo filled by a QR-code call. The three out
        /// values stay "" on false.
        /// </summary>
        public static bool GetEncInfo(string serviceUrl,QRCodeVo qRCodeInfo, out string encPubCert, out string encCertSn,out string caOrgType, out string strDesc)
        {
            encPubCert = "";
            encCertSn = "";
            caOrgType = "";
            var resultVo = new EncryptCertVo();
            var result = GetEncCertInfo(serviceUrl, new EncryptCertDto
            {
                tId = qRCodeInfo.tid
            }, out resultVo, out strDesc);
            if (result)
            {
                encPubCert = resultVo.encPubCert;
                encCertSn = resultVo.encCertSn;
                caOrgType = resultVo.caOrgType;
            }
            return result;
        }

        /// <summary>
        /// Builds the decrypt QR request from the user's transaction codes and user type; a null
        /// userInfo throws outside any catch.
        /// </summary>
        public static bool GetQRCodeInfoDec(string serviceUrl, string platformCode, UserInfoVo userInfo, out QRCodeVo qRCodeInfo, out string strDesc)
        {
            return GetDecryptQRCode(serviceUrl, new DecryptQRCodeDto
            {
                platformCode = platformCode,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                userType=userInfo.userType
            }, out qRCodeInfo, out strDesc);
        }

        /// <summary>
        /// decInfo becomes encryptInfoJson, which SetEncryptEnvelopeInfo URL-encodes for the query
        /// and then puts back.
        /// </summary>
        public static bool SetDecInfo(string serviceUrl,QRCodeVo qRCodeInfo, UserInfoVo userInfo, string decInfo, out  string strDesc)
        {
            return SetEncryptEnvelopeInfo(serviceUrl, new SetEncryptEnvelopeDto
            {
                tId = qRCodeInfo.tid,
                personalTransactionCode = userInfo.personalTransactionCode,
                unifiedTransactionCode = userInfo.unifiedTransactionCode,
                accessToken = userInfo.accessToken,
                encryptInfoJson = decInfo
            }, out string v, out strDesc);
        }

        public static bool GetDecryptedData(string serviceUrl, QRCodeVo qRCodeInfo, out string decData, out string decValue, out string strDesc)
        {
            decData = "";
            decValue = "";
            var result = GetDecryptedData(serviceUrl, new DecryptDataDto
            {
                tId = qRCodeInfo.tid
            }, out List<DecryptDataVo> vo, out strDesc);
            if (result)
            {
                // ParseHeader already replaces a null list with an empty one. An empty list
                // therefore reaches here; result stays false unless the first entry is "0".
                result = false;
                if (vo != null && vo.Count > 0)
                {
                    if(vo[0].decryptStatus == "0")
                    {
                        // decData is the whole list as indented JSON, while decValue is only the
                        // first entry's decryptStr.
                        decData = JsonConvert.SerializeObject(vo, Formatting.Indented);
                        decValue = vo[0].decryptStr;
                        result = true;
                    }
                    else
                    {
                        // A non-"0" status on the first entry returns false with that entry's
                        // decryptStatusInfo as the message.
                        strDesc = vo[0].decryptStatusInfo;
                    }
                }
            }
            return result;
        }
    }
}

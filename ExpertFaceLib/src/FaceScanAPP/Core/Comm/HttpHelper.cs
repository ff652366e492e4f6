/*
 * The service calls of the face library. Base = RequestUrl.SubstationUrl (the caller's ApiAddress without
 * its trailing slash). Bodies and answers are UTF-8 JSON; a byte[] is Base64 in JSON.
 *
 * 1. GET  {base}/expertFaceController/getExpertInfoByIdCard?idCard={idCard, URL-encoded}
 *    answer {"success":true,"msg":"","data":{"expertName":"","expertIdCard":"","expertMobileNum":"",
 *            "featureCode":"<Base64 face feature>" or null when no face is stored,
 *            "sealImageBase64":"<Base64 PNG>" or null, "caEffective":"01" ("00" = no valid certificate)}}
 *    unknown ID card: {"success":false,"msg":"<reason>","data":null}
 * 2. POST {base}/expertFaceController/faceSignPrepareForCa
 *    body   {"expertIdCard":"","expertName":"","expertMobileNum":""}
 *    answer {"success":true,"msg":"","data":null}   (the expert's caEffective becomes "01")
 * 3. POST {base}/expertFaceController/saveExpertFaceInfo   (InfoCollectionForm stores a collected face)
 *    body   {"expertIdCard":"","expertName":"","expertMobileNum":"","featureCode":"<Base64 feature>",
 *            "faceImageBase64":"<Base64 JPEG of the face photo>"}
 *    answer {"success":true,"msg":"","data":null}   (call 1 then returns this featureCode)
 * 4. POST {signApiAddress}   (AutographDto.SignApiAddress, e.g. {serviceUrl}receiveAppLogController/receiveFaceswipingInfo)
 *    body   {"tid":"","expertIdCard":"","expertName":"","expertMobileNum":""}
 *    answer {"header":{"returnCode":"0","msg":"success"},"data":null}   (returnCode "0" = accepted; the
 *            service then answers getFaceswipingInfoByTid for this tid with this expertIdCard)
 * A failed request (no answer, HTTP status other than 200) comes back as success false, or returnCode "-1",
 * with the message "网络异常，请检查网络后重试。".
 */
using ExpertFaceLib.Core;
using FaceScanAPP.Core.DTO.Response;
using FaceScanAPP.Core.Models.Dtos;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace FaceScanAPP.Core.Comm
{
    public class HttpHelper
    {
        public const string GetExpertInfoByIdCardPath = "/expertFaceController/getExpertInfoByIdCard?idCard=";
        public const string FaceSignPrepareForCaPath = "/expertFaceController/faceSignPrepareForCa";
        public const string SaveExpertFaceInfoPath = "/expertFaceController/saveExpertFaceInfo";
        private const string NetworkError = "网络异常，请检查网络后重试。";

        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public Task<ResultDto<ExpertInfoDto>> GetExpertInfoByIdCard(string idCard)
        {
            return Send<ResultDto<ExpertInfoDto>>(HttpMethod.Get, RequestUrl.SubstationUrl + GetExpertInfoByIdCardPath + Uri.EscapeDataString(idCard ?? ""), null);
        }

        public Task<ResultDto<object>> FaceSignPrepareForCa(ExpertInfoDto expert)
        {
            return Send<ResultDto<object>>(HttpMethod.Post, RequestUrl.SubstationUrl + FaceSignPrepareForCaPath,
                new { expert.expertIdCard, expert.expertName, expert.expertMobileNum });
        }

        public Task<ResultDto<object>> SaveExpertFaceInfo(ExpertInfoDto expert, byte[] featureCode, string faceImageBase64)
        {
            return Send<ResultDto<object>>(HttpMethod.Post, RequestUrl.SubstationUrl + SaveExpertFaceInfoPath,
                new { expert.expertIdCard, expert.expertName, expert.expertMobileNum, featureCode, faceImageBase64 });
        }

        public async Task<PlatResultDto<object>> ExpertFaceRecognitionAppSign(string signApiAddress, string tid, ExpertInfoDto expert)
        {
            var result = await Send<PlatResultDto<object>>(HttpMethod.Post, signApiAddress,
                new { tid, expert.expertIdCard, expert.expertName, expert.expertMobileNum });
            if (result.header == null) result.header = new HeaderDto { returnCode = "-1", msg = NetworkError };
            return result;
        }

        /// <summary>Sends the request; a failure gives an answer with success false and no header.</summary>
        private static async Task<T> Send<T>(HttpMethod method, string url, object body) where T : new()
        {
            try
            {
                var request = new HttpRequestMessage(method, url);
                if (body != null) request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    string text = await response.Content.ReadAsStringAsync();
                    LogAsyncWriter.Default.Info($"{method} {url} -> {(int)response.StatusCode} {(text.Length > 300 ? text.Substring(0, 300) + "..." : text)}", "HttpHelper");
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        return JsonConvert.DeserializeObject<T>(text) ?? new T();
                }
            }
            catch (Exception ex)
            {
                LogAsyncWriter.Default.Error(ex, "HttpHelper " + url);
            }
            var failed = new T();
            if (failed is ResultDto<ExpertInfoDto> r1) r1.msg = NetworkError;
            if (failed is ResultDto<object> r2) r2.msg = NetworkError;
            return failed;
        }
    }
}

// Stand-in for the remote signing/encryption service the clients call (loginController, noIdentitySignatureController,
// sweepcodeSignController, encryptionController, decryptController, sweepcodeController, wellavioBuyerController,
// wellavioExpertController, receiveAppLogController and the face library's HttpHelper calls) and for the user's phone app
// that scans the QR codes and signs (/phone/...). Test keys and certificates are made at start; nothing is canned.
// Start: dotnet SignServer.dll --port 18080 [--auto] [--data DIR]
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Web;

class User
{
    public string Key, Name, Alg, IdCard, Token, Mobile, LegalCode, Ptc, Utc, Seal, ExpertId, Ca = "01";
    public RSA Rsa, EncRsa; public X509Certificate2 Cert, EncCert; public byte[] Feature;
    public string CertSn => Cert.SerialNumber; public string EncSn => EncCert.SerialNumber;
    public string PubCert => Convert.ToBase64String(Cert.RawData);
}
class Qr { public string Tid, Pid, Kind, Ctrl, CertSn, Platform, Tool, Envelope, Type; public User User; public bool Approved, Cancelled; public DateTime Time = DateTime.Now; }
class Sess { public string Pid; public User User; public bool Closed, AppExit; public string Msg, LastTid; }
class Req { public string Tid, Pid, SealId; public User User; public List<(string key, string val)> Hashes = new(); public List<string> Values; public bool Cancelled; }

static class Program
{
    static readonly object Lock = new();
    static readonly List<User> Users = new();
    static readonly Dictionary<string, Qr> Qrs = new();
    static readonly Dictionary<string, Sess> Sessions = new();
    static readonly Dictionary<string, Req> Reqs = new();
    static readonly Dictionary<string, JsonObject> FaceRecords = new();
    static bool Auto; static string Data = "signserver-data", BaseUrl;
    static readonly JsonSerializerOptions Jso = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static void Main(string[] args)
    {
        int port = 18080;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--auto") Auto = true;
            else if (args[i] == "--data") Data = args[++i];
        }
        Directory.CreateDirectory(Path.Combine(Data, "saved"));
        BaseUrl = $"http://127.0.0.1:{port}/";
        AddUser("user1", "ZHANG SAN", "01", "110101198001010011", false);
        AddUser("user2", "LI SI", "02", "110101198202020022", false);
        AddUser("expert1", "WANG WU", "01", "110101197503030033", true);
        AddUser("expert2", "ZHAO LIU", "01", "110101197804040044", true);
        Users[^1].Ca = "00"; // no valid certificate yet: the face library asks faceSignPrepareForCa first
        foreach (var u in Users)
            Console.WriteLine($"USER {u.Key} name=\"{u.Name}\" algorithmType={u.Alg} idCard={u.IdCard} certSn={u.CertSn} accessToken={u.Token} encCertSn={u.EncSn} mobile={u.Mobile}" + (u.ExpertId != null ? $" expertId={u.ExpertId}" : ""));
        var listener = new HttpListener();
        listener.Prefixes.Add(BaseUrl);
        listener.Start();
        Console.WriteLine($"serving {BaseUrl} data={Path.GetFullPath(Data)} auto={Auto}");
        Console.WriteLine("READY");
        while (true)
        {
            var ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => { try { Handle(ctx); } catch (Exception ex) { Console.WriteLine("ERROR " + ex); try { Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message)); } catch { } } });
        }
    }

    static void AddUser(string key, string name, string alg, string idCard, bool expert)
    {
        var u = new User { Key = key, Name = name, Alg = alg, IdCard = idCard, Token = Id(), Mobile = "1380000" + (1000 + Users.Count), LegalCode = "91110000" + idCard[..10], Ptc = "P" + Id()[..12], Utc = "U" + Id()[..12], ExpertId = expert ? "E" + idCard[^6..] : null };
        u.Rsa = RSA.Create(2048); u.EncRsa = RSA.Create(2048);
        u.Cert = MakeCert(u.Rsa, expert ? $"{name} {idCard}" : name);
        u.EncCert = MakeCert(u.EncRsa, name + " ENC");
        u.Seal = Convert.ToBase64String(Seal(name));
        Users.Add(u);
    }

    static X509Certificate2 MakeCert(RSA rsa, string cn)
    {
        var req = new CertificateRequest("CN=" + cn, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var serial = RandomNumberGenerator.GetBytes(8); serial[0] = (byte)(0x10 | (serial[0] & 0x6F));
        using var c = req.Create(req.SubjectName, X509SignatureGenerator.CreateForRSA(rsa, RSASignaturePadding.Pkcs1), DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(5), serial);
        return c.CopyWithPrivateKey(rsa);
    }

    static string Id() => Guid.NewGuid().ToString("N");
    static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

    // ---------- HTTP ----------
    static void Handle(HttpListenerContext ctx)
    {
        var rq = ctx.Request;
        string raw = rq.RawUrl ?? "/"; int qi = raw.IndexOf('?');
        string path = Regex.Replace(qi < 0 ? raw : raw[..qi], "/+", "/");
        byte[] body; using (var ms = new MemoryStream()) { rq.InputStream.CopyTo(ms); body = ms.ToArray(); }
        var P = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var qs = HttpUtility.ParseQueryString(qi < 0 ? "" : raw[(qi + 1)..], Encoding.UTF8);
        foreach (string k in qs.AllKeys) if (k != null) P[k] = qs[k];
        JsonNode json = null; bool jsonBody = false;
        string text = Encoding.UTF8.GetString(body).Trim();
        if (text.StartsWith("{") || text.StartsWith("["))
            try { json = JsonNode.Parse(text); jsonBody = true; } catch { }
        if (json is JsonObject jo)
            foreach (var kv in jo) if (kv.Value != null) P[kv.Key] = kv.Value is JsonValue v && v.TryGetValue<string>(out var s) ? s : kv.Value.ToJsonString();
        Console.WriteLine($"{rq.HttpMethod} {path}{(qi < 0 ? "" : raw[qi..])}{(text.Length > 0 && text.Length < 2000 && jsonBody ? " " + text : "")}");
        var seg = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        string first = seg.Length > 0 ? seg[0].ToLowerInvariant() : "", last = seg.Length > 0 ? seg[^1] : "";
        if (first == "callback" || first == "upload") { Save(ctx, seg, body, text); return; }
        if (first == "saved") { Json(ctx, Directory.GetFiles(Path.Combine(Data, "saved")).Select(Path.GetFileName).OrderBy(x => x).ToArray()); return; }
        if (first == "files") { Serve(ctx, string.Join("/", seg.Skip(1).Select(Uri.UnescapeDataString))); return; }
        object res;
        lock (Lock)
            res = first == "phone" ? Phone(last.ToLowerInvariant(), P, out int code) is var r && code == 200 ? r : Status(ctx, code, r)
                : Api(seg.Length > 1 ? seg[^2].ToLowerInvariant() : "", last.ToLowerInvariant(), P, json, jsonBody);
        if (res is int nf) { Send(ctx, nf, "text/plain", Encoding.UTF8.GetBytes("not found: " + path)); return; }
        Json(ctx, res);
    }

    static object Status(HttpListenerContext ctx, int code, object r) { ctx.Response.StatusCode = code; return r; }

    static void Json(HttpListenerContext ctx, object o)
    {
        string s = JsonSerializer.Serialize(o, Jso);
        Console.WriteLine("  -> " + (s.Length > 300 ? s[..300] + "..." : s));
        Send(ctx, ctx.Response.StatusCode == 0 ? 200 : ctx.Response.StatusCode, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(s));
    }

    static void Send(HttpListenerContext ctx, int code, string type, byte[] b)
    {
        ctx.Response.StatusCode = code; ctx.Response.ContentType = type; ctx.Response.ContentLength64 = b.Length;
        ctx.Response.OutputStream.Write(b); ctx.Response.Close();
    }

    static void Serve(HttpListenerContext ctx, string name)
    {
        string f = new[] { Path.Combine(Data, name), Path.Combine(Data, "saved", name) }.FirstOrDefault(File.Exists);
        if (name.Contains("..") || f == null) { Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("no file " + name)); return; }
        string ext = Path.GetExtension(f).ToLowerInvariant();
        Send(ctx, 200, ext == ".pdf" ? "application/pdf" : ext == ".zip" ? "application/zip" : "application/octet-stream", File.ReadAllBytes(f));
    }

    // Callback posts and uploads: multipart file parts are saved under their file names, anything else as a JSON/text file.
    static void Save(HttpListenerContext ctx, string[] seg, byte[] body, string text)
    {
        string dir = Path.Combine(Data, "saved"), type = ctx.Request.ContentType ?? "";
        var saved = new List<string>();
        var m = Regex.Match(type, "boundary=\"?([^\";]+)\"?");
        if (type.StartsWith("multipart/") && m.Success)
        {
            byte[] sep = Encoding.ASCII.GetBytes("--" + m.Groups[1].Value);
            int pos = IndexOf(body, sep, 0);
            while (pos >= 0)
            {
                int start = pos + sep.Length, next = IndexOf(body, sep, start);
                if (next < 0) break;
                int hdrEnd = IndexOf(body, "\r\n\r\n"u8.ToArray(), start);
                if (hdrEnd > 0 && hdrEnd < next)
                {
                    string hdr = Encoding.UTF8.GetString(body, start, hdrEnd - start);
                    var fn = Regex.Match(hdr, "filename\\*?=\"?(?:UTF-8'')?([^\";\r\n]+)\"?");
                    int len = next - 2 - (hdrEnd + 4);
                    if (fn.Success && len >= 0)
                    {
                        string name = Unique(dir, Path.GetFileName(Uri.UnescapeDataString(fn.Groups[1].Value)));
                        File.WriteAllBytes(Path.Combine(dir, name), body.AsSpan(hdrEnd + 4, len).ToArray());
                        saved.Add(name);
                    }
                }
                pos = next;
            }
        }
        if (saved.Count == 0)
        {
            string name = Unique(dir, string.Join("-", seg) + (text.StartsWith("{") || text.StartsWith("[") ? ".json" : ".txt"));
            File.WriteAllBytes(Path.Combine(dir, name), body);
            saved.Add(name);
        }
        foreach (var s in saved) Console.WriteLine("SAVED " + Path.GetFullPath(Path.Combine(dir, s)));
        Json(ctx, Ok(saved));
    }

    static string Unique(string dir, string name)
    {
        string n = name; for (int i = 1; File.Exists(Path.Combine(dir, n)); i++) n = Path.GetFileNameWithoutExtension(name) + "-" + i + Path.GetExtension(name);
        return n;
    }

    static int IndexOf(byte[] b, byte[] p, int from) { int i = b.AsSpan(from).IndexOf(p); return i < 0 ? -1 : i + from; }

    // Both answer styles at once: header/data for ParseHeader, success/code/msg/data for ParseResult.
    static Dictionary<string, object> Ok(object data) => new() { ["header"] = new Dictionary<string, string> { ["returnCode"] = "0", ["msg"] = "success", ["size"] = "1" }, ["success"] = true, ["code"] = 200, ["msg"] = "success", ["data"] = data };
    static Dictionary<string, object> Err(int code, string msg) => new() { ["header"] = new Dictionary<string, string> { ["returnCode"] = code.ToString(), ["msg"] = msg }, ["success"] = false, ["code"] = code, ["msg"] = msg, ["data"] = null };

    // ---------- service endpoints ----------
    static object Api(string ctrl, string act, Dictionary<string, string> P, JsonNode json, bool jsonBody)
    {
        bool wv = ctrl.StartsWith("wellavio"), expert = ctrl == "wellavioexpertcontroller";
        string tid = P.GetValueOrDefault("tid"), pid = P.GetValueOrDefault("pid");
        Qr qr = tid != null ? Qrs.GetValueOrDefault(tid) : null;
        switch (act)
        {
            case "getqrcodecontent": return NewQr(wv ? (expert ? "expertLogin" : "buyerLogin") : "login", "01", ctrl, P, wv);
            case "getnoidentitysignatureqrcodecontent": return NewQr(wv ? (expert ? "expertSign" : "buyerSign") : "sign", "02", ctrl, P, wv);
            case "getwithdrawsignatureorcodecontent": case "getwithdrawqrcodencontent": return NewQr(wv ? (expert ? "expertRemove" : "buyerRemove") : "remove", "03", ctrl, P, wv);
            case "getencryptionqrcodecontent": return NewQr("encrypt", "04", ctrl, P, false);
            case "getdecryptqrcodecontent": return NewQr("decrypt", "05", ctrl, P, false);
            case "getauthorizationencryptionqrcode": return NewQr("authEncrypt", "13", ctrl, P, false);
            case "noidentitydecryptqrcodecontent": return NewQr("authDecrypt", "14", ctrl, P, false);
            case "getqrcodeisscaned":
                if (qr == null) return wv ? new Dictionary<string, object> { ["tid"] = tid, ["scannedStatus"] = "00" } : Err(9001, "二维码不存在或已失效");
                Touch(qr);
                string st = qr.User != null ? "01" : "02";
                return wv ? new Dictionary<string, object> { ["tid"] = qr.Tid, ["scannedStatus"] = st, ["qrcodeType"] = qr.Type, ["expertId"] = qr.User?.ExpertId, ["createTime"] = Now() }
                          : Ok(new Dictionary<string, object> { ["TId"] = qr.Tid, ["isScaned"] = st, ["isScanned"] = st, ["qrcodeType"] = qr.Type, ["createTime"] = Now() });
            case "getqrcodesigninfo": case "getqrcodelogininfo": case "getsignusercertinfo":
                if (qr == null) return Err(9001, "二维码不存在或已失效");
                return Ok(qr.User == null || qr.Cancelled ? null : UserJson(qr.User, qr.Tid, qr.Pid));
            case "getsealimagelistinfo":
            {
                var u = FindUser(P);
                return u == null ? Err(9002, "用户未登录或会话不存在") : Ok(new[] { SealJson(u) });
            }
            case "setsignhashlisttoappservice":
            {
                var u = FindUser(P); var s = pid != null ? Sessions.GetValueOrDefault(pid) : null;
                if (u == null) return Err(9002, "用户未登录或会话不存在");
                if (s != null && (s.Closed || s.AppExit)) return Err(9003, "签章已退出");
                var rq = new Req { Tid = Id(), Pid = s?.Pid, User = u, SealId = P.GetValueOrDefault("sealId") };
                JsonNode list = json?["hashCodeList"] ?? json?["hashCodeListV2"];
                if (list is JsonValue && P.TryGetValue("hashCodeList", out var hs) || list == null && P.TryGetValue("hashCodeList", out hs))
                    try { list = JsonNode.Parse(hs); } catch { list = null; }
                if (list is JsonArray arr)
                    foreach (var h in arr) rq.Hashes.Add(((string)h?["signKey"] ?? "AH-0001", (string)h?["signOriVal"]));
                if (rq.Hashes.Count == 0 || rq.Hashes.Any(h => string.IsNullOrEmpty(h.val))) return Err(9005, "摘要列表为空");
                Reqs[rq.Tid] = rq; if (s != null) s.LastTid = rq.Tid;
                Console.WriteLine($"SIGNREQ {rq.Tid} user={u.Key} pid={rq.Pid} digests={rq.Hashes.Count}");
                if (Auto || s?.Msg == "face") SignReq(rq);
                return Ok(wv || jsonBody ? rq.Tid : new Dictionary<string, object> { ["tid"] = rq.Tid, ["pid"] = rq.Pid });
            }
            case "getsignaturevalue":
            {
                if (Reqs.TryGetValue(tid ?? "", out var rq))
                {
                    if (rq.Values == null) return Ok(null);
                    var items = rq.Hashes.Select((h, i) => new Dictionary<string, string> { ["signKey"] = h.key, ["signOriVal"] = h.val, ["signatureValue"] = rq.Values[i], ["signType"] = rq.User.Alg }).ToList();
                    return Ok(new Dictionary<string, object> { ["tid"] = rq.Tid, ["pid"] = rq.Pid, ["signatureValueList"] = JsonSerializer.Serialize(items, Jso), ["signatureValue"] = rq.Values[0], ["signOriVal"] = rq.Hashes[0].val, ["pubCert"] = rq.User.PubCert, ["signCertSn"] = rq.User.CertSn, ["algorithm"] = AlgName(rq.User), ["caOrgType"] = "01", ["expertId"] = rq.User.ExpertId, ["createTime"] = Now() });
                }
                if (qr == null) return Err(9001, "tid不存在");
                Touch(qr);
                if (!qr.Approved || qr.User == null) return Ok(null);
                string v = Sign(qr.User, SHA256.HashData(Encoding.UTF8.GetBytes(qr.CertSn ?? qr.Tid)));
                return Ok(new Dictionary<string, object> { ["tid"] = qr.Tid, ["signatureValue"] = v, ["pubCert"] = qr.User.PubCert, ["signCertSn"] = qr.User.CertSn, ["algorithm"] = AlgName(qr.User), ["caOrgType"] = "01", ["createTime"] = Now() });
            }
            case "getexitcontinuitysignbyapp":
            {
                var s = pid != null ? Sessions.GetValueOrDefault(pid) : null;
                if (s == null && qr?.Pid != null) s = Sessions.GetValueOrDefault(qr.Pid);
                if (s == null && tid != null && Reqs.TryGetValue(tid, out var rq) && rq.Pid != null) s = Sessions.GetValueOrDefault(rq.Pid);
                bool cancelled = qr?.Cancelled == true;
                if (!cancelled && s?.AppExit != true) return Ok(null);
                string msg = cancelled ? "用户已取消扫码" : s.Msg;
                return Ok(new Dictionary<string, object> { ["exit"] = "01", ["exitType"] = "12", ["msg"] = msg, ["exitReason"] = msg, ["pid"] = s?.Pid ?? pid, ["tid"] = qr?.Tid ?? tid, ["createTime"] = Now() });
            }
            case "exitcontinuitysign":
                if (pid != null && Sessions.TryGetValue(pid, out var es)) { es.Closed = true; Console.WriteLine($"EXIT pid={pid} by client"); }
                return Ok(null);
            case "getencsigninfo": case "getencryptuserandcertinfo":
            {
                if (qr == null) return Err(9001, "二维码不存在或已失效");
                Touch(qr);
                if (!qr.Approved || qr.User == null) return Ok(null);
                var d = UserJson(qr.User, qr.Tid, qr.Pid);
                d["encPubCert"] = Convert.ToBase64String(qr.User.EncCert.RawData); d["encCertSn"] = qr.User.EncSn; d["caOrgType"] = "01"; d["type"] = qr.Type; d["useStatus"] = "01";
                return Ok(d);
            }
            case "setencryptionstrtoappservice":
                if (qr == null) return Err(9001, "二维码不存在或已失效");
                qr.Envelope = P.GetValueOrDefault("encryptInfoJson");
                Console.WriteLine($"ENVELOPE tid={qr.Tid} {qr.Envelope?.Length ?? 0} chars");
                return Ok(null);
            case "getdecryptinfo":
                if (qr == null) return Err(9001, "二维码不存在或已失效");
                Touch(qr);
                return Ok(qr.Approved && qr.User != null && qr.Envelope != null ? Decrypt(qr) : null);
            case "getfaceswipinginfobytid":
                return Ok(tid != null && FaceRecords.TryGetValue(tid, out var fr) ? fr : null);
            case "getsealimagelistbyfaceinfo":
            {
                string md5 = P.GetValueOrDefault("expertIdEncrypted")?.ToLowerInvariant();
                var u = Users.FirstOrDefault(x => x.ExpertId != null && Md5(x.IdCard) == md5);
                if (u == null) return Err(9004, "未找到专家信息");
                var s = new Sess { Pid = Id(), User = u, Msg = "face" }; Sessions[s.Pid] = s;
                var d = UserJson(u, Id(), s.Pid);
                d["faceSealImages"] = new[] { SealJson(u) };
                return Ok(d);
            }
            case "receivefaceswipinginfo":
            {
                string card = P.GetValueOrDefault("expertIdCard") ?? P.GetValueOrDefault("idCard");
                var u = Users.FirstOrDefault(x => x.IdCard == card);
                if (tid == null || u == null) return Err(9004, "未找到专家信息");
                FaceRecords[tid] = new JsonObject { ["tid"] = tid, ["expertIdCard"] = u.IdCard, ["expertName"] = u.Name, ["expertMobileNum"] = u.Mobile, ["createTime"] = Now() };
                Console.WriteLine($"FACESIGN tid={tid} expert={u.Key}");
                return Ok(null);
            }
            case "getexpertinfobyidcard":
            {
                string card = P.GetValueOrDefault("idCard") ?? P.GetValueOrDefault("expertIdCard");
                var u = Users.FirstOrDefault(x => x.ExpertId != null && x.IdCard == card);
                if (u == null) return Err(9004, "未找到专家信息");
                return Ok(new Dictionary<string, object> { ["expertIdCard"] = u.IdCard, ["expertName"] = u.Name, ["expertMobileNum"] = u.Mobile, ["featureCode"] = u.Feature == null ? null : Convert.ToBase64String(u.Feature), ["sealImageBase64"] = u.Seal, ["caEffective"] = u.Ca });
            }
            case "facesignprepareforca": case "saveexpertfaceinfo":
            {
                string card = P.GetValueOrDefault("expertIdCard") ?? P.GetValueOrDefault("idCard");
                var u = Users.FirstOrDefault(x => x.ExpertId != null && x.IdCard == card);
                if (u == null) return Err(9004, "未找到专家信息");
                if (act == "facesignprepareforca") { u.Ca = "01"; Console.WriteLine($"CA ready for {u.Key}"); return Ok(null); }
                if (!P.TryGetValue("featureCode", out var fc) || string.IsNullOrEmpty(fc)) return Err(9006, "人脸特征为空");
                u.Feature = Convert.FromBase64String(fc);
                Console.WriteLine($"FACEFEATURE {u.Key} {u.Feature.Length} bytes");
                return Ok(null);
            }
        }
        return 404;
    }

    static object NewQr(string kind, string type, string ctrl, Dictionary<string, string> P, bool bare)
    {
        var q = new Qr { Tid = Id(), Kind = kind, Type = type, Ctrl = ctrl, Platform = P.GetValueOrDefault("platformCode"), Tool = P.GetValueOrDefault("toolCode"), CertSn = P.GetValueOrDefault("certSn") ?? P.GetValueOrDefault("signCertSn") };
        if (kind.EndsWith("ign") && !kind.EndsWith("Login") || kind == "sign") { q.Pid = Id(); Sessions[q.Pid] = new Sess { Pid = q.Pid }; }
        Qrs[q.Tid] = q;
        string content = $"{BaseUrl}phone/scan?tid={q.Tid}";
        var d = new Dictionary<string, object> { ["tid"] = q.Tid, ["pid"] = q.Pid, ["content"] = content, ["qrcodeContent"] = content, ["qrCodeImageBase64"] = Convert.ToBase64String(QrPng(content)), ["qrCodeShowText"] = "请使用手机APP扫码" };
        Console.WriteLine($"QR {kind} tid={q.Tid} pid={q.Pid} certSn={q.CertSn}");
        return bare ? d : Ok(d);
    }

    // The phone's first look at a QR under --auto: the first user (first expert for expert codes, the owner of the
    // certificate for a removal) scans it and approves it at once.
    static void Touch(Qr q)
    {
        if (!Auto || q.Cancelled) return;
        if (q.User == null) Scan(q, DefaultUser(q));
        q.Approved = true;
    }

    static User DefaultUser(Qr q) =>
        (q.CertSn != null ? Users.FirstOrDefault(u => u.CertSn.Equals(q.CertSn, StringComparison.OrdinalIgnoreCase)) : null)
        ?? (q.Kind.StartsWith("expert") ? Users.First(u => u.ExpertId != null) : Users[0]);

    static void Scan(Qr q, User u)
    {
        q.User = u;
        if (q.Pid != null) Sessions[q.Pid].User = u;
        Console.WriteLine($"SCANNED tid={q.Tid} kind={q.Kind} user={u.Key}");
    }

    static User FindUser(Dictionary<string, string> P)
    {
        string tok = P.GetValueOrDefault("accessToken"), eid = P.GetValueOrDefault("expertId"), pid = P.GetValueOrDefault("pid"), tid = P.GetValueOrDefault("tid");
        return (string.IsNullOrEmpty(tok) ? null : Users.FirstOrDefault(u => u.Token == tok))
            ?? (string.IsNullOrEmpty(eid) ? null : Users.FirstOrDefault(u => u.ExpertId == eid))
            ?? (pid != null ? Sessions.GetValueOrDefault(pid)?.User : null)
            ?? (tid != null ? Qrs.GetValueOrDefault(tid)?.User : null);
    }

    static Dictionary<string, object> UserJson(User u, string tid, string pid) => new()
    {
        ["tid"] = tid, ["pid"] = pid, ["accessToken"] = u.Token, ["algorithm"] = AlgName(u), ["algorithmType"] = u.Alg, ["caOrgType"] = "01", ["caType"] = "01",
        ["idCard"] = u.IdCard, ["idCardMD5"] = Md5(u.IdCard), ["idCardMd5"] = Md5(u.IdCard), ["legalCode"] = u.LegalCode, ["legalName"] = u.Name + "的单位", ["legalRepresent"] = u.Name,
        ["legalIdCard"] = u.IdCard, ["loginUserType"] = "01", ["userType"] = "01", ["certBelongType"] = "0", ["personName"] = u.Name, ["telephoneNum"] = u.Mobile,
        ["personalTransactionCode"] = u.Ptc, ["unifiedTransactionCode"] = u.Utc, ["pubCert"] = u.PubCert, ["certSn"] = u.CertSn, ["signCertSn"] = u.CertSn,
        ["expertId"] = u.ExpertId, ["createTime"] = Now(), ["useStatus"] = "01"
    };

    static Dictionary<string, object> SealJson(User u) => new()
    {
        ["sealImage"] = u.Seal, ["sealImageType"] = "00", ["sealBelong"] = "0", ["sealId"] = "SEAL-" + u.Key, ["sealToOrgId"] = "SEAL-" + u.Key,
        ["sealName"] = u.Name, ["sealUrl"] = "", ["signTypeValue"] = u.Alg
    };

    static string AlgName(User u) => u.Alg == "01" ? "RSA" : "SM2";
    static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

    // ---------- the phone ----------
    static object Phone(string act, Dictionary<string, string> P, out int code)
    {
        code = 200;
        string tid = P.GetValueOrDefault("tid"), pid = P.GetValueOrDefault("pid");
        var qr = tid != null ? Qrs.GetValueOrDefault(tid) : null;
        var rq = tid != null ? Reqs.GetValueOrDefault(tid) : null;
        switch (act)
        {
            case "scan":
            {
                var u = P.TryGetValue("user", out var key) ? Users.FirstOrDefault(x => x.Key == key) : qr != null ? DefaultUser(qr) : null;
                if (qr == null || u == null) break;
                if (qr.Cancelled) { code = 409; return new { ok = false, msg = "cancelled" }; }
                Scan(qr, u);
                return new { ok = true, tid, user = u.Key };
            }
            case "confirm":
                if (rq != null) { SignReq(rq); return new { ok = true, tid, signed = rq.Values.Count }; }
                if (qr == null) break;
                if (qr.User == null) Scan(qr, DefaultUser(qr));
                qr.Approved = true;
                Console.WriteLine($"APPROVED tid={tid} kind={qr.Kind} user={qr.User.Key}");
                return new { ok = true, tid, kind = qr.Kind, user = qr.User.Key };
            case "exit":
                if (pid == null || !Sessions.TryGetValue(pid, out var s)) break;
                s.AppExit = true; s.Msg = "APP端已退出签章";
                Console.WriteLine($"EXIT pid={pid} by phone");
                return new { ok = true, pid };
            case "cancel":
                if (qr != null) { qr.Cancelled = true; if (qr.Pid != null) { Sessions[qr.Pid].AppExit = true; Sessions[qr.Pid].Msg = "用户已取消"; } }
                else if (rq != null) { rq.Cancelled = true; if (rq.Pid != null) { Sessions[rq.Pid].AppExit = true; Sessions[rq.Pid].Msg = "用户已取消签章"; } }
                else break;
                Console.WriteLine($"CANCELLED tid={tid}");
                return new { ok = true, tid };
        }
        code = 404;
        return new { ok = false, msg = "unknown " + act + " tid/pid/user" };
    }

    // ---------- crypto ----------
    static void SignReq(Req r)
    {
        if (r.Cancelled || r.Values != null) return;
        r.Values = r.Hashes.Select(h => Sign(r.User, Convert.FromBase64String(h.val))).ToList();
        Console.WriteLine($"SIGNED tid={r.Tid} user={r.User.Key} values={r.Values.Count}");
    }

    // algorithmType 01: detached CMS SignedData over the digest bytes carrying the certificate; otherwise (reported as
    // SM2) a bare PKCS#1 v1.5 signature of the digest with the certificate's key.
    static string Sign(User u, byte[] digest)
    {
        if (u.Alg == "01")
        {
            var cms = new SignedCms(new ContentInfo(digest), true);
            cms.ComputeSignature(new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, u.Cert) { DigestAlgorithm = new Oid("2.16.840.1.101.3.4.2.1"), IncludeOption = X509IncludeOption.EndCertOnly });
            return Convert.ToBase64String(cms.Encode());
        }
        var alg = digest.Length switch { 20 => HashAlgorithmName.SHA1, 48 => HashAlgorithmName.SHA384, 64 => HashAlgorithmName.SHA512, _ => HashAlgorithmName.SHA256 };
        return Convert.ToBase64String(digest.Length is 20 or 32 or 48 or 64 ? u.Rsa.SignHash(digest, alg, RSASignaturePadding.Pkcs1) : u.Rsa.SignData(digest, alg, RSASignaturePadding.Pkcs1));
    }

    // Unwraps each envelope key (RSA PKCS#1 v1.5) with the encryption key named by encCertSn, else the scanning user's.
    static List<Dictionary<string, object>> Decrypt(Qr q)
    {
        var node = JsonNode.Parse(q.Envelope);
        var list = node is JsonArray a ? a : node?["encryptInfoList"] as JsonArray ?? new JsonArray();
        var res = new List<Dictionary<string, object>>();
        foreach (var e in list)
        {
            string key = (string)e?["key"], sn = (string)e?["encCertSn"], str = (string)e?["encryptStr"];
            var u = Users.FirstOrDefault(x => x.EncSn.Equals(sn ?? "", StringComparison.OrdinalIgnoreCase)) ?? q.User;
            string dec = null;
            try { dec = Convert.ToBase64String(u.EncRsa.Decrypt(Convert.FromBase64String(str), RSAEncryptionPadding.Pkcs1)); } catch (Exception ex) { Console.WriteLine("DECRYPT failed " + key + ": " + ex.Message); }
            res.Add(new() { ["id"] = Id(), ["tid"] = q.Tid, ["key"] = key, ["decryptKey"] = key, ["decryptStatus"] = dec != null ? "0" : "1", ["decryptStatusInfo"] = dec != null ? "解密成功" : "解密失败", ["decryptStr"] = dec, ["createTime"] = Now() });
        }
        Console.WriteLine($"DECRYPTED tid={q.Tid} entries={res.Count} ok={res.Count(r => (string)r["decryptStatus"] == "0")}");
        return res;
    }

    // ---------- images ----------
    static byte[] QrPng(string content)
    {
        var m = new ZXing.QrCode.QRCodeWriter().encode(content, ZXing.BarcodeFormat.QR_CODE, 300, 300,
            new Dictionary<ZXing.EncodeHintType, object> { [ZXing.EncodeHintType.ERROR_CORRECTION] = ZXing.QrCode.Internal.ErrorCorrectionLevel.M, [ZXing.EncodeHintType.MARGIN] = 1 });
        var px = new uint[m.Width * m.Height];
        for (int y = 0; y < m.Height; y++) for (int x = 0; x < m.Width; x++) px[y * m.Width + x] = m[x, y] ? 0xFF000000 : 0xFFFFFFFF;
        return Png(m.Width, m.Height, px);
    }

    // 5x7 glyphs, 7 rows of 5 bits each (A-Z, 0-9).
    const string Glyphs = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    static readonly string[] Font = ("0E11111F111111 1E11111E11111E 0E11101010110E 1C12111111121C 1F10101E10101F 1F10101E101010 0E11101711110F " +
        "1111111F111111 0E04040404040E 0702020202120C 11121418141211 1010101010101F 111B1515111111 11111915131111 0E11111111110E 1E11111E101010 " +
        "0E11111115120D 1E11111E141211 0F10100E01011E 1F040404040404 1111111111110E 11111111110A04 1111111515150A 11110A040A1111 1111110A040404 " +
        "1F01020408101F 0E11131519110E 040C040404040E 0E11010204081F 1F02040201110E 02060A121F0202 1F101E0101110E 0608101E11110E 1F010204080808 " +
        "0E11110E11110E 0E11110F01020C").Replace(" ", "") is var all ? Enumerable.Range(0, all.Length / 14).Select(i => all.Substring(i * 14, 14)).ToArray() : null;
    static byte[] Seal(string name)
    {
        const int W = 200; var px = new uint[W * W]; const uint red = 0xFF2020D0;
        for (int y = 0; y < W; y++) for (int x = 0; x < W; x++) { double r = Math.Sqrt((x - 99.5) * (x - 99.5) + (y - 99.5) * (y - 99.5)); if (r >= 88 && r <= 96) px[y * W + x] = red; }
        int s = Math.Max(1, Math.Min(4, 160 / Math.Max(1, name.Length * 6))), tw = name.Length * 6 * s - s, x0 = (W - tw) / 2, y0 = (W - 7 * s) / 2;
        for (int i = 0; i < name.Length; i++)
        {
            int g = Glyphs.IndexOf(char.ToUpperInvariant(name[i])); if (g < 0) continue;
            for (int row = 0; row < 7; row++)
            {
                int bits = Convert.ToInt32(Font[g].Substring(row * 2, 2), 16);
                for (int col = 0; col < 5; col++) if ((bits & (0x10 >> col)) != 0)
                    for (int dy = 0; dy < s; dy++) for (int dx = 0; dx < s; dx++) px[(y0 + row * s + dy) * W + x0 + i * 6 * s + col * s + dx] = red;
            }
        }
        return Png(W, W, px);
    }

    // Minimal PNG writer: 8-bit RGBA, one zlib IDAT; pixels given as 0xAABBGGRR.
    static byte[] Png(int w, int h, uint[] px)
    {
        var raw = new byte[h * (w * 4 + 1)];
        for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) { uint p = px[y * w + x]; int o = y * (w * 4 + 1) + 1 + x * 4; raw[o] = (byte)p; raw[o + 1] = (byte)(p >> 8); raw[o + 2] = (byte)(p >> 16); raw[o + 3] = (byte)(p >> 24); }
        var z = new MemoryStream(); using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) zs.Write(raw);
        var o2 = new MemoryStream(); o2.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        var ihdr = new byte[13]; BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
        Chunk(o2, "IHDR", ihdr); Chunk(o2, "IDAT", z.ToArray()); Chunk(o2, "IEND", Array.Empty<byte>());
        return o2.ToArray();
    }
    static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
    static void Chunk(Stream s, string type, byte[] data)
    {
        var b = new byte[4]; BE(b, 0, data.Length); s.Write(b);
        var td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray(); s.Write(td);
        uint c = 0xFFFFFFFF; foreach (var x in td) { c ^= x; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
        BE(b, 0, (int)~c); s.Write(b);
    }
}

// Stand-in for the PDFViewerLib type library of the PDF viewer ActiveX control: PDFSignature (the
// result of VerifySignature) and FindResult (a keyword hit), plus the PDF work behind the viewer
// stand-in (SealFile). A signature is kept in the PDF itself: the seal stamp is one incremental
// update of the file, the signed digest covers the file up to the end of that update, and a second
// update puts all records as JSON under the info key "SealRecords". Removing the last signature
// cuts the file back to its length before that signature's stamp.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Cms;

namespace PDFViewerLib
{
    public class FindResult
    {
        public int pageNo;
        public float x0;
        public float y0;
    }

    public class PDFSignature
    {
        private readonly SealRecord _rec;
        private readonly X509Certificate2 _cert;
        private readonly int _status = 1;

        internal PDFSignature(SealRecord rec, byte[] file)
        {
            _rec = rec;
            try
            {
                byte[] digest = Convert.FromBase64String(rec.digest);
                byte[] value = Convert.FromBase64String(rec.value);
                bool same = rec.signedLen <= file.Length
                    && Convert.ToBase64String(SealFile.Hash(rec.hashAlg, file, (int)rec.signedLen)) == rec.digest;
                bool ok;
                if (rec.signer == "SM2")
                {
                    _cert = new X509Certificate2(Convert.FromBase64String(rec.pubCert));
                    RSACryptoServiceProvider rsa = (RSACryptoServiceProvider)_cert.PublicKey.Key;
                    ok = rsa.VerifyHash(digest, CryptoConfig.MapNameToOID(digest.Length == 20 ? "SHA1" : "SHA256"), value);
                }
                else
                {
                    CmsSignedData cms = new CmsSignedData(new CmsProcessableByteArray(digest), value);
                    ok = false;
                    foreach (SignerInformation signer in cms.GetSignerInfos().GetSigners())
                        foreach (Org.BouncyCastle.X509.X509Certificate c in cms.GetCertificates().EnumerateMatches(signer.SignerID))
                        {
                            _cert = new X509Certificate2(c.GetEncoded());
                            ok = signer.Verify(c);
                        }
                }
                _status = same && ok ? 0 : 1;
            }
            catch (Exception) { _status = 1; }
        }

        // 0 valid, 1 invalid
        public int GetSignatureStatus() { return _status; }

        // 0 the certificate was valid at signing time, 1 it was not, -1 no certificate
        public int GetSignCertStatus()
        {
            if (_cert == null) return -1;
            DateTime t = DateTime.ParseExact(_rec.time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            return t >= _cert.NotBefore && t <= _cert.NotAfter ? 0 : 1;
        }

        // no timestamp is ever embedded
        public int GetTimestampStatus() { return -1; }

        public string GetSignTime(object format = null) { return _rec.time; }

        public string GetSignCertInfo(string name)
        {
            if (_cert == null) return "";
            switch (name)
            {
                case "SubjectCN": return _cert.GetNameInfo(X509NameType.SimpleName, false);
                case "SubjectDN": return _cert.Subject;
                case "IssuerDN": return _cert.Issuer;
                case "SerialNumber": return _cert.SerialNumber.ToUpperInvariant();
                case "ValidFrom": return _cert.NotBefore.ToString("yyyy-MM-dd HH:mm:ss");
                case "ValidTo": return _cert.NotAfter.ToString("yyyy-MM-dd HH:mm:ss");
                case "CertAlgorithm": return _cert.SignatureAlgorithm.FriendlyName ?? _cert.SignatureAlgorithm.Value;
                case "CertContent": return Convert.ToBase64String(_cert.RawData);
                default: return "";
            }
        }
    }

    [DataContract]
    internal class SealRecord
    {
        [DataMember] public string value, signer, pubCert, hashAlg, digest, time, kind;
        [DataMember] public long prevLen, signedLen;
        // each: page, x, y, width, height of a stamped area (PDF points, lower-left corner)
        [DataMember] public List<float[]> rects;
    }

    internal static class SealFile
    {
        private const string Key = "SealRecords";
        private const float SealSize = 113; // 40 mm, the longer side of the seal

        public static List<SizeF> PageSizes(byte[] pdf)
        {
            PdfReader reader = new PdfReader(pdf);
            List<SizeF> sizes = new List<SizeF>();
            for (int i = 1; i <= reader.NumberOfPages; i++)
            {
                iTextSharp.text.Rectangle r = reader.GetPageSizeWithRotation(i);
                sizes.Add(new SizeF(r.Width, r.Height));
            }
            reader.Close();
            return sizes;
        }

        public static List<SealRecord> ReadRecords(byte[] pdf)
        {
            PdfReader reader = new PdfReader(pdf);
            string json = reader.Info.ContainsKey(Key) ? reader.Info[Key] : null;
            reader.Close();
            if (string.IsNullOrEmpty(json)) return new List<SealRecord>();
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                return (List<SealRecord>)new DataContractJsonSerializer(typeof(List<SealRecord>)).ReadObject(ms);
        }

        public static byte[] WriteRecords(byte[] pdf, List<SealRecord> records)
        {
            string json;
            using (MemoryStream ms = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(List<SealRecord>)).WriteObject(ms, records);
                json = Encoding.UTF8.GetString(ms.ToArray());
            }
            return Update(pdf, stamper =>
            {
                var info = stamper.Reader.Info;
                info[Key] = json;
                stamper.MoreInfo = info;
            });
        }

        public static byte[] Hash(string alg, byte[] data, int length = -1)
        {
            using (HashAlgorithm h = string.Equals(alg, "SHA1", StringComparison.OrdinalIgnoreCase) ? (HashAlgorithm)SHA1.Create() : SHA256.Create())
                return h.ComputeHash(data, 0, length < 0 ? data.Length : length);
        }

        private static byte[] Update(byte[] pdf, Action<PdfStamper> change)
        {
            PdfReader reader = new PdfReader(pdf);
            using (MemoryStream ms = new MemoryStream())
            {
                PdfStamper stamper = new PdfStamper(reader, ms, '\0', true);
                change(stamper);
                stamper.Close();
                reader.Close();
                return ms.ToArray();
            }
        }

        private static SizeF SealBox(iTextSharp.text.Image img)
        {
            float k = SealSize / Math.Max(img.Width, img.Height);
            return new SizeF(img.Width * k, img.Height * k);
        }

        // single/batch/keyword: one seal centred on each (page, x, y)
        public static List<float[]> ImagePlaces(string sealImage, List<float[]> places)
        {
            SizeF s = SealBox(iTextSharp.text.Image.GetInstance(Convert.FromBase64String(sealImage)));
            return places.ConvertAll(p => new float[] { p[0], p[1] - s.Width / 2, p[2] - s.Height / 2, s.Width, s.Height });
        }

        // cross-page: the seal cut in equal slices, one per page (every other page when printed double-sided);
        // 1 right edge, 3 left edge, 2 right edge and left edge by turns, 4 bottom edge; offset is the centre on that edge
        public static List<float[]> CrossPlaces(string sealImage, int crossType, int first, int last, float offset, bool printDouble, List<SizeF> pages)
        {
            SizeF s = SealBox(iTextSharp.text.Image.GetInstance(Convert.FromBase64String(sealImage)));
            List<int> list = new List<int>();
            for (int p = Math.Max(first, 1); p <= Math.Min(last, pages.Count); p += printDouble ? 2 : 1) list.Add(p);
            List<float[]> rects = new List<float[]>();
            for (int k = 0; k < list.Count; k++)
            {
                SizeF page = pages[list[k] - 1];
                if (crossType == 4)
                {
                    float h = s.Height / list.Count;
                    rects.Add(new float[] { list[k], offset - s.Width / 2, 0, s.Width, h, k, list.Count, 1 });
                }
                else
                {
                    float w = s.Width / list.Count;
                    bool right = crossType == 1 || (crossType == 2 && k % 2 == 0);
                    rects.Add(new float[] { list[k], right ? page.Width - w : 0, offset - s.Height / 2, w, s.Height, k, list.Count, 0 });
                }
            }
            return rects;
        }

        // Stamps the seal image into each rect (a cross-page rect adds: slice k of n, 1 when cut across the height) as an incremental update.
        public static byte[] Stamp(byte[] pdf, string sealImage, List<float[]> rects)
        {
            iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(Convert.FromBase64String(sealImage));
            return Update(pdf, stamper =>
            {
                foreach (float[] r in rects)
                {
                    PdfContentByte cb = stamper.GetOverContent((int)r[0]);
                    if (r.Length == 5)
                    {
                        img.ScaleAbsolute(r[3], r[4]);
                        img.SetAbsolutePosition(r[1], r[2]);
                        cb.AddImage(img);
                        continue;
                    }
                    int k = (int)r[5], n = (int)r[6];
                    float w = r[3], h = r[4];
                    cb.SaveState();
                    cb.Rectangle(r[1], r[2], w, h);
                    cb.Clip();
                    cb.NewPath();
                    if (r[7] == 1)
                    {
                        img.ScaleAbsolute(w, h * n);
                        img.SetAbsolutePosition(r[1], (k + 1) * h - h * n);
                    }
                    else
                    {
                        img.ScaleAbsolute(w * n, h);
                        img.SetAbsolutePosition(r[1] - k * w, r[2]);
                    }
                    cb.AddImage(img);
                    cb.RestoreState();
                }
            });
        }

        // Keyword search over the text shown on each page (Tj/TJ/'/" in the page content, decoded with the
        // fonts' unicode maps). A hit gives the centre of the found text in page units.
        public static List<FindResult> Find(byte[] pdf, string keyword, bool matchCase)
        {
            List<FindResult> found = new List<FindResult>();
            PdfReader reader = new PdfReader(pdf);
            StringComparison cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            for (int p = 1; p <= reader.NumberOfPages && !string.IsNullOrEmpty(keyword); p++)
            {
                StringBuilder text = new StringBuilder();
                List<float[]> pos = new List<float[]>();
                PageText(reader, p, text, pos);
                string t = text.ToString();
                for (int i = t.IndexOf(keyword, cmp); i >= 0; i = t.IndexOf(keyword, i + keyword.Length, cmp))
                {
                    float[] a = pos[i], b = pos[i + keyword.Length - 1];
                    found.Add(new FindResult { pageNo = p, x0 = (a[0] + b[0] + b[2]) / 2, y0 = a[1] + a[3] / 3 });
                }
            }
            reader.Close();
            return found;
        }

        private static float[] Mul(float[] a, float[] b)
        {
            return new float[] { a[0] * b[0] + a[1] * b[2], a[0] * b[1] + a[1] * b[3], a[2] * b[0] + a[3] * b[2],
                a[2] * b[1] + a[3] * b[3], a[4] * b[0] + a[5] * b[2] + b[4], a[4] * b[1] + a[5] * b[3] + b[5] };
        }

        private static float[] Move(float x, float y) { return new float[] { 1, 0, 0, 1, x, y }; }

        private static float Num(PdfObject o) { return o is PdfNumber n ? n.FloatValue : 0; }

        // text: the page's characters in content order; pos: per character x, y, advance, font size
        private static void PageText(PdfReader reader, int page, StringBuilder text, List<float[]> pos)
        {
            PdfDictionary res = reader.GetPageN(page).GetAsDict(PdfName.Resources);
            PdfDictionary fonts = res == null ? null : res.GetAsDict(PdfName.Font);
            PdfContentParser parser = new PdfContentParser(new PrTokeniser(reader.GetPageContent(page)));
            List<PdfObject> ops = new List<PdfObject>();
            Stack<float[]> stack = new Stack<float[]>();
            float[] ctm = Move(0, 0), tm = Move(0, 0), tlm = Move(0, 0);
            float size = 0, lead = 0;
            bool twoByte = false;
            Dictionary<int, int> uni = new Dictionary<int, int>();
            Dictionary<int, float> widths = new Dictionary<int, float>();
            Action<PdfObject> show = o =>
            {
                if (!(o is PdfString)) return;
                byte[] bytes = ((PdfString)o).GetOriginalBytes();
                for (int i = 0; i + (twoByte ? 1 : 0) < bytes.Length; i += twoByte ? 2 : 1)
                {
                    int code = twoByte ? (bytes[i] << 8) | bytes[i + 1] : bytes[i];
                    int c = uni.ContainsKey(code) ? uni[code] : (twoByte ? 0xFFFD : code);
                    float adv = (widths.ContainsKey(code) ? widths[code] : twoByte ? 1000 : 500) / 1000f * size;
                    float[] m = Mul(tm, ctm);
                    float sx = (float)Math.Sqrt(m[0] * m[0] + m[1] * m[1]), sy = (float)Math.Sqrt(m[2] * m[2] + m[3] * m[3]);
                    text.Append(char.ConvertFromUtf32(c)[0]);
                    pos.Add(new float[] { m[4], m[5], adv * sx, size * sy });
                    tm = Mul(Move(adv, 0), tm);
                }
            };
            while (parser.Parse(ops).Count > 0)
            {
                PdfObject[] a = ops.ToArray();
                switch (a[a.Length - 1].ToString())
                {
                    case "q": stack.Push(ctm); break;
                    case "Q": if (stack.Count > 0) ctm = stack.Pop(); break;
                    case "cm": ctm = Mul(new float[] { Num(a[0]), Num(a[1]), Num(a[2]), Num(a[3]), Num(a[4]), Num(a[5]) }, ctm); break;
                    case "BT": tm = tlm = Move(0, 0); break;
                    case "Tm": tm = tlm = new float[] { Num(a[0]), Num(a[1]), Num(a[2]), Num(a[3]), Num(a[4]), Num(a[5]) }; break;
                    case "TL": lead = Num(a[0]); break;
                    case "TD": lead = -Num(a[1]); tm = tlm = Mul(Move(Num(a[0]), Num(a[1])), tlm); break;
                    case "Td": tm = tlm = Mul(Move(Num(a[0]), Num(a[1])), tlm); break;
                    case "T*": tm = tlm = Mul(Move(0, -lead), tlm); break;
                    case "Tj": show(a[0]); break;
                    case "'": tm = tlm = Mul(Move(0, -lead), tlm); show(a[0]); break;
                    case "\"": tm = tlm = Mul(Move(0, -lead), tlm); show(a[2]); break;
                    case "TJ":
                        foreach (PdfObject item in ((PdfArray)a[0]).ArrayList)
                            if (item is PdfNumber) tm = Mul(Move(-Num(item) / 1000 * size, 0), tm); else show(item);
                        break;
                    case "Tf":
                        size = Num(a[1]);
                        PdfDictionary fd = fonts == null ? null : fonts.GetAsDict((PdfName)a[0]);
                        twoByte = fd != null && PdfName.Type0.Equals(fd.GetAsName(PdfName.Subtype));
                        uni = fd == null ? new Dictionary<int, int>() : ToUnicode(fd);
                        widths = fd == null ? new Dictionary<int, float>() : Widths(fd, twoByte);
                        break;
                }
            }
        }

        // code -> unicode from the font's ToUnicode CMap (bfchar and bfrange entries)
        private static Dictionary<int, int> ToUnicode(PdfDictionary font)
        {
            Dictionary<int, int> map = new Dictionary<int, int>();
            PrStream stream = PdfReader.GetPdfObject(font.Get(PdfName.Tounicode)) as PrStream;
            if (stream == null) return map;
            string cmap = Encoding.ASCII.GetString(PdfReader.GetStreamBytes(stream));
            Func<string, int> hex = h => h.Length == 0 ? 0 : Convert.ToInt32(h.Length > 8 ? h.Substring(0, 4) : h, 16);
            foreach (Match block in Regex.Matches(cmap, @"beginbfchar(.*?)endbfchar", RegexOptions.Singleline))
                foreach (Match m in Regex.Matches(block.Groups[1].Value, @"<(\w*)>\s*<(\w*)>"))
                    map[hex(m.Groups[1].Value)] = hex(m.Groups[2].Value);
            foreach (Match block in Regex.Matches(cmap, @"beginbfrange(.*?)endbfrange", RegexOptions.Singleline))
                foreach (Match m in Regex.Matches(block.Groups[1].Value, @"<(\w*)>\s*<(\w*)>\s*(<\w*>|\[[^\]]*\])"))
                {
                    int lo = hex(m.Groups[1].Value), hi = hex(m.Groups[2].Value);
                    MatchCollection dst = Regex.Matches(m.Groups[3].Value, @"<(\w*)>");
                    for (int c = lo; c <= hi && c - lo < 0x10000; c++)
                        map[c] = dst.Count > 1 ? hex(dst[Math.Min(c - lo, dst.Count - 1)].Groups[1].Value) : hex(dst[0].Groups[1].Value) + c - lo;
                }
            return map;
        }

        // code -> glyph width (1/1000 of the font size) from /Widths, or /W of a Type0 font's descendant
        private static Dictionary<int, float> Widths(PdfDictionary font, bool twoByte)
        {
            Dictionary<int, float> w = new Dictionary<int, float>();
            if (!twoByte)
            {
                PdfArray ws = font.GetAsArray(PdfName.Widths);
                PdfNumber first = font.GetAsNumber(PdfName.Firstchar);
                for (int i = 0; ws != null && first != null && i < ws.Size; i++) w[first.IntValue + i] = Num(ws.GetDirectObject(i));
                return w;
            }
            PdfArray desc = font.GetAsArray(PdfName.Descendantfonts);
            PdfDictionary cid = desc == null ? null : desc.GetAsDict(0);
            PdfArray arr = cid == null ? null : cid.GetAsArray(PdfName.W);
            for (int i = 0; arr != null && i + 1 < arr.Size; )
            {
                int c = (int)Num(arr.GetDirectObject(i));
                PdfArray list = arr.GetAsArray(i + 1);
                if (list != null) { for (int j = 0; j < list.Size; j++) w[c + j] = Num(list.GetDirectObject(j)); i += 2; }
                else { for (int j = c; j <= (int)Num(arr.GetDirectObject(i + 1)) && i + 2 < arr.Size; j++) w[j] = Num(arr.GetDirectObject(i + 2)); i += 3; }
            }
            return w;
        }
    }
}

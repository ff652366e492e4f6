// Stand-in for the event interface of the PDF viewer ActiveX control (AxPDFViewerLib):
// the event argument classes and handler delegates its callers use.
namespace AxPDFViewerLib
{
    public class _IAxPDFViewerEvents_NotifyClickPointEvent
    {
        public float x;
        public float y;
        public _IAxPDFViewerEvents_NotifyClickPointEvent(float x, float y) { this.x = x; this.y = y; }
    }

    public class _IAxPDFViewerEvents_NotifySignHashEvent
    {
        public string strBase64Hash;
        public string pstrRetSignature;
        public _IAxPDFViewerEvents_NotifySignHashEvent(string strBase64Hash, string pstrRetSignature)
        {
            this.strBase64Hash = strBase64Hash; this.pstrRetSignature = pstrRetSignature;
        }
    }

    public class _IAxPDFViewerEvents_NotifyPreRemoveSignatureEvent
    {
        public string strCertSN;
        public string strSubjectDN;
        public bool pbAuthorized;
        public _IAxPDFViewerEvents_NotifyPreRemoveSignatureEvent(string strCertSN, string strSubjectDN, bool pbAuthorized)
        {
            this.strCertSN = strCertSN; this.strSubjectDN = strSubjectDN; this.pbAuthorized = pbAuthorized;
        }
    }

    public delegate void _IAxPDFViewerEvents_NotifyClickPointEventHandler(object sender, _IAxPDFViewerEvents_NotifyClickPointEvent e);
    public delegate void _IAxPDFViewerEvents_NotifySignHashEventHandler(object sender, _IAxPDFViewerEvents_NotifySignHashEvent e);
    public delegate void _IAxPDFViewerEvents_NotifyPreRemoveSignatureEventHandler(object sender, _IAxPDFViewerEvents_NotifyPreRemoveSignatureEvent e);
}

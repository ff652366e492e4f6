namespace alnedor.Business.Vo
{
    /// <summary>
    /// Scan state reply. The helper reads only isScaned and qrcodeType.
    /// </summary>
    public class ScanStatusVo : HttpBaseModelVo
    {
        public string createTime;
        public string personalTransactionCode;
        /// <summary>
        /// 类型 03查询 01取消认证,10：登录二维码 11: 签名二维码 14: 解密二维码
        /// </summary>
        public string qrcodeType;
        public string tid;
        /// <summary>
        /// 扫码状态  01已扫码  02未扫码
        /// </summary>
        public string isScaned;
        /// <summary>
        /// 正确的码有p，请容错一下
        /// </summary>
        public string isScanned;
        public string id;
        public string type;
        public string useStatus;
        public string unifiedTransactionCode;
    }

}

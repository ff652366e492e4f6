/*
 * Buyer scan-poll result with creation time, transaction code, QR type, tid and scan status, all
 * as strings. This type names the flag scannedStatus, while ScanStatusVo uses isScaned and
 * isScanned.
 */
namespace alnedor.Business.Vo
{
    public class BuyerScanStatusVo : HttpBaseModelVo
    {

        /**
         * 接收时间
         */
        public string createTime;
        /**
         * 个人业务标识（签署转账申请书对应的操作流水号）
         */
        public string personalTransactionCode;
        /**
         * 二维码类型（102：签署；103：转账签署）
         */
        public string qrcodeType;
        /**
         * 绑定信息对应的tid
         */
        public string tid;
        /**
         * 二维码扫描状态（0：已生成未扫描；1：已扫描）
         */
        public string scannedStatus;
    }
}

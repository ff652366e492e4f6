/*
 * Scan-poll result for the transaction-subject service, with creation time, transaction codes, QR
 * type, tid, scan flags, record id and type codes.
 */
namespace alnedor.Business.Vo
{
    /// <summary>
    /// isScaned and isScanned are separate string fields, so a caller reads whichever one the
    /// response fills. TId is capitalized, unlike the lowercase tid in the buyer and expert
    /// variants.
    /// </summary>
    public class ScanStatusVo : HttpBaseModelVo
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
        public string TId;
        /**
         * 二维码扫描状态（0：已生成未扫描；1：已扫描）
         */
        public string isScaned;
        /**
         * 二维码扫描状态（0：未扫描；1：已扫描）
         */
        public string isScanned;

        /**
        * 业务主键
        */
        public string id;

        /**
        * 单证类型（14：交易单证；可用于云间数据流转预留参数）
        */
        public string type;

        /**
        * 印章用途人机交互标识（02：委托书；07：交易单证）
        */
        public string useStatus;
        /**
         * 统一业务标识（房屋交易统一备案编号）
         */
        public string unifiedTransactionCode;
    }
}

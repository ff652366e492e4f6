/*
 * Expert scan-poll result with creation time, QR type, tid, scan status and expert id, all as
 * strings. Only this variant reports the expertId.
 */
namespace alnedor.Business.Vo
{
    public class ExpertScanStatusVo : HttpBaseModelVo
    {


        /**
         * 接收时间
         */
        public string createTime;
        /**
         * 二维码类型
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
        /**
         * 专家标识Id
         */
        public string expertId;

    }
}

/*
 * Decryption result for a tid, holding the decrypted content, key string, status code and text,
 * receive time, record id and key value. All are strings, so the status must be compared as text.
 */
namespace alnedor.Business.Vo
{
    public class DecryptDataVo : HttpBaseModelVo
    {
        /**
         * 解密后的数据内容
         */
        public string decryptKey;
        /**
         * 业务解密状态
         */
        public string decryptStatus;
        /**
         * 解密信息描述
         */
        public string decryptStatusInfo;
        /**
         * 解密密钥
         */
        public string decryptStr;

        /**
         * 外部流转标识Id
         */
        public string tid;

        /**
         * 接收时间
         */
        public string createTime;

        /**
         * 业务主键
         */
        public string id;

        /**
         * 健值
         */
        public string key;
    }
}

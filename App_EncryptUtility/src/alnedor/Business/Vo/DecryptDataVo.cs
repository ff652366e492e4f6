/*
 * One decryption result, polled by tid. ScanQRHelper takes the first element of the returned list
 * whatever its decryptStatus.
 */
namespace alnedor.Business.Vo
{
    public class DecryptDataVo : HttpBaseModelVo
    {
        public string decryptKey; //解密数据key
        public string decryptStatus; //解密状态 01:已解密 02:解密失败  初始创建的二维码统一为02，生产后续未使用的二维码将不进行更新解密信息
        public string decryptStatusInfo; //解密状态说明
        public string decryptStr;  //解密后的数据内容
        public string tid;   //解密交易码
        public string createTime;
        public string id;
        public string key;
    }
}

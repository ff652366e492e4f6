/*
 * Buyer seal image entry. It matches SignImageVo field for field, except that the org id is named
 * sealId here and sealToOrgId there, so VoConverter copies that one field by hand after its JSON
 * round trip.
 */
namespace alnedor.Business.Vo
{
    public class BuyerSignImageVo : HttpBaseModelVo
    {

        /**
         * 图片类型
         */
        public string sealImageType;
        /**
         * 印章图片对应的数据，Base64编码
         */
        public string sealImage;
        /**
         * 印章归属的参与方（0：个人印章；1：CA颁发印章）
         */
        public string sealBelong;
        /**
         * 印章制作指定位置URL
         */
        public string sealUrl;
        /**
         * 印章所属单位的统一社会信用代码（个人签署时为空）
         */
        public string sealId;
        /**
         * 与签名图片文件对应的名称
         */
        public string sealName;

        /**
         * 印章对应的计算签名值指定的签名规则（02/包含时间戳；03/不含时间戳）
         */
        public string signTypeValue;

    }
}

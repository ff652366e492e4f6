namespace alnedor.Business.Vo
{
    /**
    * 专家客户端调用电子印章系统获取原始签名值接口返回的响应对象封装
    */
    public class ExpertSignValueVo: HttpBaseModelVo
    {
         /**
	    * 签名规则标识：各交易方约定的固定值
	    */
        public string signKey;

        /**
         * 原始签名值，通过应用客户端的转发传给专家系统
         */
        public string signOriVal;

        /**
         * 签名后的签名值
         */
        public string signatureValue;
        /**
         * 签名规则的类型（“02”：包含时间戳；“03”：不含时间戳）
         */
        public string signType;
    }
}

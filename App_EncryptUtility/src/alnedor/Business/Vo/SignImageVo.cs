namespace alnedor.Business.Vo
{
    /// <summary>
    /// Seal image description; the field comments give the allowed codes and default values.
    /// </summary>
    public class SignImageVo : HttpBaseModelVo
    {
        /// <summary>
        /// 印章图片类型 png、jpg、pdf
        /// </summary>
        public string sealImageType;

        /// <summary>
        /// 印章图片 Base64（文件小于 500K）
        /// </summary>
        public string sealImage;

        /// <summary>
        /// 印章请求来源
        /// 默认 01
        /// 00 用户上传
        /// 01 CFCA 生成
        /// 02 开发者上传
        /// </summary>
        public string sealBelong;

        /// <summary>
        /// 印章图片打印回调接口
        /// </summary>
        public string sealUrl;

        /// <summary>
        /// 印章使用方
        /// 默认 01（CFCA 系统）
        /// </summary>
        public string sealToOrgId;

        /// <summary>
        /// 印章名称
        /// （印章瑕疵检测使用）
        /// </summary>
        public string sealName;
    }
}

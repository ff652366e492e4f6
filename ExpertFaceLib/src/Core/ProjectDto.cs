namespace ExpertFaceLib.Core
{
    /// <summary>
    /// 第三方系统 POST 请求的 data字段 反序列化模型
    /// </summary>
    public class ProjectDto
    {
        /// <summary>
        /// 项目唯一编号
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 标段名称
        /// </summary>
        public string bidSectionName { get; set; }

        /// <summary>
        /// 标段编号
        /// </summary>
        public string bidSectionCode { get; set; }

        /// <summary>
        /// 评标室名称
        /// </summary>
        public string meetingRoomName { get; set; }

        /// <summary>
        /// 开标时间
        /// </summary>
        public string bidOpeningTime { get; set; }

        /// <summary>
        /// 评审类型编码
        /// </summary>
        public string reviewType { get; set; }

        /// <summary>
        /// 人脸识别起始地址
        /// </summary>
        public string startAddress { get; set; }

        /// <summary>
        /// 专家身份证
        /// </summary>
        public string expertIdCard { get; set; }

        /// <summary>
        /// 专家手机号
        /// </summary>
        public string expertMobileNum { get; set; }

        /// <summary>
        /// 专家名称
        /// </summary>
        public string expertName { get; set; }

        /// <summary>
        /// 会议 ID
        /// </summary>
        public string meetingId { get; set; }

        /// <summary>
        /// 人脸流水号
        /// </summary>
        public string tid { get; set; }

        /// <summary>
        /// 回调结果 url
        /// </summary>
        public string callbackUrl { get; set; }
    }
}

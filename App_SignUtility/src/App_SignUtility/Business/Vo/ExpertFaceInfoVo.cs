/*
 * One expert's identity fields (ID card, mobile number and name) on top of HttpBaseModelVo.
 */
using alnedor.Business.Vo;

namespace App_SignUtility.Business.Vo
{
    /// <summary>
    /// 专家人脸信息
    /// </summary>
    public class ExpertFaceInfoVo : HttpBaseModelVo
    {
        public string expertIdCard;
        public string expertMobileNum;
        public string expertName;
    }
}

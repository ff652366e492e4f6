/*
 * Response model holding a list of ExpertSignImageVo seal images and the signer's details as plain
 * strings, including certificate serial number, public certificate and algorithm type.
 */
using System.Collections.Generic;
using alnedor.Business.Vo;

namespace App_SignUtility.Business.Vo
{
    /// <summary>
    /// 刷脸后的专家印章与签章用户信息（整体转为QRCodeVo和UserInfoVo）
    /// </summary>
    public class ExpertFaceSignImageVo : HttpBaseModelVo
    {
        public List<ExpertSignImageVo> faceSealImages;
        public string signCertSn;
        public string tid;
        public string pid;
        public string expertId;
        public string algorithmType;
        public string pubCert;
        public string loginUserType;
    }
}

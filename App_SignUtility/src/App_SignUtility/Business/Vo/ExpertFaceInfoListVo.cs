/*
 * Response model extending HttpBaseModelVo with a list of experts plus the tid and SignApiAddress
 * strings.
 */
using System.Collections.Generic;
using alnedor.Business.Vo;

namespace App_SignUtility.Business.Vo
{
    /// <summary>
    /// 刷脸专家列表
    /// </summary>
    public class ExpertFaceInfoListVo : HttpBaseModelVo
    {
        public List<ExpertFaceInfoVo> ExpertsInfo;
        public string tid;
        public string SignApiAddress;
    }
}

/*
 * Public fields, one per start-up setting, that a JSON deserializer can fill by name. appType
 * selects the variant (0 general, 1 purchaser, 2 expert), and srcPath and destPath may each be a
 * local path or a web address.
 */
using System.Collections.Generic;
using App_SignUtility.Business.Vo;

namespace App_SignUtility.Business.Dto
{
    /// <summary>
    /// 启动参数（Base64编码的JSON）
    /// </summary>
    public class BasicSettingsDto
    {
        /// <summary>版本类型（0：通用；1：采购人；2：专家）</summary>
        public int appType;
        public string serviceUrl;
        public string platformCode;
        /// <summary>待签章文件：本地路径或http地址（PDF或ZIP）</summary>
        public string srcPath;
        /// <summary>输出：本地路径或上传地址</summary>
        public string destPath;
        /// <summary>打开页码</summary>
        public int openPage;
        /// <summary>验证方式（01：刷脸）</summary>
        public string verifyType;
        public string callbackrequest;
        /// <summary>工具编码（采购人、专家共用）</summary>
        public string buyerToolCode;
        /// <summary>
        /// Each entry carries an expert's ID card number, mobile number and name.
        /// </summary>
        public List<ExpertFaceInfoVo> expertFaceInfoVos;
        public string controlCode;
    }
}

namespace App_EncryptUtility.PreDecryption.Entity
{
    /// <summary>
    /// 页面之间传递的结果
    /// </summary>
    public class PreDecryptQRCodeEntity
    {
        public bool Success { get; set; }
        /// <summary>00 结束流程，01 解密失败可重新扫码，02 业服端返回错误</summary>
        public string ErrorType { get; set; }
        public string Msg { get; set; }
        /// <summary>01 使用担保服务，00 不使用</summary>
        public string NeedAssure { get; set; }
    }
}

/*
 * Central table of relative service paths returned by the request DTOs' url properties. The paths
 * are grouped by caller: transaction-subject login and signing, real-estate encryption and
 * decryption, and separate buyer and expert controllers. The buyer and expert groups mirror each
 * other endpoint for endpoint and differ only in the controller segment. HttpBaseModelDto removes
 * each path's leading slash before it appends the query string.
 */
namespace alnedor.Business.Dto
{
    /// <summary>
    /// The members are public static fields, not constants, and each DTO's url getter reads its
    /// field on every call. Assigning one at run time therefore changes the path for every request
    /// built afterwards. Members marked Obsolete make the compiler warn wherever they are
    /// referenced. Segments are sent exactly as written, so respelling one such as
    /// getQRCodeIsScaned or getWithdrawQRCodenContent changes the requested path.
    /// </summary>
    public class HttpSvcUrl
    {
        #region 交易主体相关接口地址
        //上传二维码解析后的内容，获取云间数据流转二维码
        public static string GetLoginQRCode = "/loginController/getQRCodeContent";
        //查询APP是否被扫描
        public static string GetQRCodeIsScanned = "/loginController/getQRCodeIsScaned";
        //获取交易主体扫码后的相关信息
        public static string GetUserInfo = "/loginController/getQRCodeSignInfo";
        //设置APP端唯一标识信息
        public static string SetBindingInfo = "/loginController/setBindingInfoToAppService";
        //上传二维码解析后的内容，获取云间数据流转二维码
        public static string GetSignQRCode = "/noIdentitySignatureController/getNoIdentitySignatureQRCodeContent";

        //上传二维码解析后的内容，获取云间数据流转二维码，（撤销二手房合同时需要）
        public static string GetRemoveSignQRCode = "/sweepcodeSignController/getWithdrawSignatureORCodeContent";
        //根据统一业务标识获取印章图片信息
        public static string GetSealImageListInfo = "/sweepcodeSignController/getSealImageListInfo";
        //获取签名数据
        public static string SetSignHashListToAppService = "/sweepcodeSignController/setSignHashListToAppService";
        //根据证书序列号获取签名后的值
        public static string GetSignValue = "/sweepcodeSignController/getSignatureValue";
        //用户退出签署的契约
        public static string GetIsExitSignCntn = "/sweepcodeSignController/getExitContinuitySignByApp";
        //用户退出签署的契约
        public static string SetExitSignCntn = "/sweepcodeSignController/exitContinuitySign";

        //【删减】上传二维码解析后的内容，获取云间数据流转二维码,RSA版本
        [System.Obsolete]
        public static string GetQRCodeInfoSignRSA = "/sweepcodeSignController/getSignatureQRCodeContent";

        //【删减】上传二维码解析后的内容，获取云间数据流转二维码,SM2版本
        [System.Obsolete]
        public static string GetQRCodeInfoSignSM2 = "/sweepcodeSignController/getSignatureQRCodeContentSM2";

        //【删减】根据证书序列号获取证书公钥
        [System.Obsolete]
        public static string GetSignPubCert = "/sweepcodeSignController/getSignCertInfo";

        //【删减】根据证书序列号获取证书公钥或者设置印章图片
        [System.Obsolete]
        public static string GetSignCertInfoOrSet = "/sweepcodeSignController/getSignCertInfoOrSet";

        #endregion 交易主体相关接口地址

        #region 不动产解密申请信息交互接口相关地址
        //上传二维码解析后的内容，获取云间数据流转二维码
        public static string GetEncryptQRCode = "/encryptionController/getEncryptionQRCodeContent";
        //根据证书序列号获取签名后的值
        public static string GetEncryptCert = "/encryptionController/getEncSignInfo";

        //上传二维码解析后的内容，获取云间数据流转二维码
        public static string GetDecryptQRCode = "/decryptController/getDecryptQRCodeContent";
        //根据证书序列号获取签名后的值
        public static string SetEncryptEnvelope = "/decryptController/setEncryptionStrToAppService";
        //获取交易主体扫码后的相关信息
        public static string GetDecryptData = "/decryptController/getDecryptInfo";
        //获取交易主体扫码后的相关信息
        public static string GetSymDecryptInfo = "/decryptController/getSymDecryptInfo";
        #endregion 不动产解密申请交互接口

        #region 购房者接口
        //上传二维码解析后的内容，获取云间数据流转二维码
        public static string ByrGetLoginQRCode = "/wellavioBuyerController/getQRCodeContent";
        //查询APP是否被扫描
        public static string ByrGetQRCodeIsScanned = "/wellavioBuyerController/getQRCodeIsScaned";
        //获取交易主体扫码后的相关信息
        public static string ByrGetUserInfo = "/wellavioBuyerController/getQRCodeLoginInfo";
        //上传二维码解析后的内容，获取云间数据流转二维码
        public static string ByrGetSignQRCode = "/wellavioBuyerController/getNoIdentitySignatureQRCodeContent";
        //获取签名服务器中的证书信息
        public static string ByrGetSignUserInfo = "/wellavioBuyerController/getSignUserCertInfo";
        //上传二维码解析后的内容，获取云间数据流转二维码
        public static string ByrGetRemoveSignQRCode = "/wellavioBuyerController/getWithdrawQRCodenContent";
        //根据统一业务标识获取印章图片信息
        public static string ByrGetSealImageListInfo = "/wellavioBuyerController/getSealImageListInfo";
        //获取签名数据
        public static string ByrSetSignHashListToAppService = "/wellavioBuyerController/setSignHashListToAppService";
        //根据证书序列号获取签名后的值
        public static string ByrGetSignValue = "/wellavioBuyerController/getSignatureValue";
        //用户退出签署的契约
        public static string ByrGetIsExitSignCntn = "/wellavioBuyerController/getExitContinuitySignByApp";
        //用户退出签署的契约
        public static string ByrSetExitSignCntn = "/wellavioBuyerController/exitContinuitySign";
        #endregion

        #region 专家接口
        //上传二维码解析后的内容，获取云间数据流转二维码
        public static string ExpGetLoginQRCode = "/wellavioExpertController/getQRCodeContent";
        //查询APP是否被扫描
        public static string ExpGetQRCodeIsScanned = "/wellavioExpertController/getQRCodeIsScaned";
        //获取交易主体扫码后的相关信息
        public static string ExpGetUserInfo = "/wellavioExpertController/getQRCodeLoginInfo";
        //上传二维码解析后的内容，获取云间数据流转二维码
        public static string ExpGetSignQRCode = "/wellavioExpertController/getNoIdentitySignatureQRCodeContent";
        //获取签名服务器中的证书信息
        public static string ExpGetSignUserInfo = "/wellavioExpertController/getSignUserCertInfo";
        //上传二维码解析后的内容，获取云间数据流转二维码
        public static string ExpGetRemoveSignQRCode = "/wellavioExpertController/getWithdrawQRCodenContent";
        //根据统一业务标识获取印章图片信息
        public static string ExpGetSealImageListInfo = "/wellavioExpertController/getSealImageListInfo";
        //获取签名数据
        public static string ExpSetSignHashListToAppService = "/wellavioExpertController/setSignHashListToAppService";
        //根据证书序列号获取签名后的值
        public static string ExpGetSignValue = "/wellavioExpertController/getSignatureValue";
        //用户退出签署的契约
        public static string ExpGetIsExitSignCntn = "/wellavioExpertController/getExitContinuitySignByApp";
        //用户退出签署的契约
        public static string ExpSetExitSignCntn = "/wellavioExpertController/exitContinuitySign";
        #endregion
    }

   
}

/*
 * Converts between the shared QRCodeVo, UserInfoVo and SignImageVo types and their buyer and
 * expert counterparts. Each method serializes the source with Json.NET and deserializes the text
 * into the target type, so same-named fields carry over. It then assigns by hand the one or two
 * fields whose names differ. Fields that exist on only one side are dropped or left at the
 * target's default.
 */
using System;
using Newtonsoft.Json;

namespace alnedor.Business.Vo
{
    public static class VoConverter
    {
        #region buyer
        /// <summary>
        /// Example: content "abc" with tid "t1" gives qrcodeContent "abc" and tid "t1", while
        /// qrCodeImageBase64 has no buyer field and is lost. A null source makes DeserializeObject
        /// return null, and the assignment then throws NullReferenceException.
        /// </summary>
        public static BuyerQRCodeVo ConvertQRCodeToBuyer(QRCodeVo sourceQRCode)
        {
            String json = JsonConvert.SerializeObject(sourceQRCode);
            BuyerQRCodeVo qrCodeVo = JsonConvert.DeserializeObject<BuyerQRCodeVo>(json);
            qrCodeVo.qrcodeContent = sourceQRCode.content;
            return qrCodeVo;
        }
        /// <summary>
        /// qrCodeImageBase64 stays null in the result, because BuyerQRCodeVo never carries it.
        /// </summary>
        public static QRCodeVo ConvertQRCodeFromBuyer(BuyerQRCodeVo sourceQRCode)
        {
            String json = JsonConvert.SerializeObject(sourceQRCode);
            QRCodeVo qrCodeVo = JsonConvert.DeserializeObject<QRCodeVo>(json);
            qrCodeVo.content = sourceQRCode.qrcodeContent;
            return qrCodeVo;
        }
        /// <summary>
        /// Json.NET matches names case-insensitively by default, so legalIDCard may already fill
        /// legalIdCard; the explicit assignment sets it either way. certSn has no name match and
        /// reaches signCertSn only through the copy.
        /// </summary>
        public static BuyerUserInfoVo ConvertUserInfoToBuyer(UserInfoVo sourceUserInfoVo)
        {
            String json = JsonConvert.SerializeObject(sourceUserInfoVo);
            BuyerUserInfoVo buyerVo = JsonConvert.DeserializeObject<BuyerUserInfoVo>(json);
            buyerVo.legalIdCard = sourceUserInfoVo.legalIDCard;
            buyerVo.signCertSn = sourceUserInfoVo.certSn;
            return buyerVo;
        }
        /// <summary>
        /// UserInfoVo fields with no buyer counterpart, such as userType, flowType and expertId,
        /// come back null.
        /// </summary>
        public static UserInfoVo ConvertUserInfoFromBuyer(BuyerUserInfoVo sourceUserInfoVo)
        {
            String json = JsonConvert.SerializeObject(sourceUserInfoVo);
            UserInfoVo buyerVo = JsonConvert.DeserializeObject<UserInfoVo>(json);
            buyerVo.legalIDCard = sourceUserInfoVo.legalIdCard;
            buyerVo.certSn = sourceUserInfoVo.signCertSn;
            return buyerVo;
        }
        /// <summary>
        /// sealToOrgId has no name match in BuyerSignImageVo, so the org id survives only through
        /// this assignment.
        /// </summary>
        public static BuyerSignImageVo ConvertSignImageToBuyer(SignImageVo sourceSignImage)
        {
            String json = JsonConvert.SerializeObject(sourceSignImage);
            BuyerSignImageVo buyerVo = JsonConvert.DeserializeObject<BuyerSignImageVo>(json);
            buyerVo.sealId = sourceSignImage.sealToOrgId;
            return buyerVo;
        }
        public static SignImageVo ConvertSignImageFromBuyer(BuyerSignImageVo sourceSignImage)
        {
            String json = JsonConvert.SerializeObject(sourceSignImage);
            SignImageVo buyerVo = JsonConvert.DeserializeObject<SignImageVo>(json);
            buyerVo.sealToOrgId = sourceSignImage.sealId;
            return buyerVo;
        }
        #endregion

        #region expert
        /// <summary>
        /// Unlike the buyer version, qrCodeImageBase64 carries over, because ExpertQRCodeVo
        /// declares it.
        /// </summary>
        public static ExpertQRCodeVo ConvertQRCodeToExpert(QRCodeVo sourceQRCode)
        {
            String json = JsonConvert.SerializeObject(sourceQRCode);
            ExpertQRCodeVo qrCodeVo = JsonConvert.DeserializeObject<ExpertQRCodeVo>(json);
            qrCodeVo.qrcodeContent = sourceQRCode.content;
            return qrCodeVo;
        }
        public static QRCodeVo ConvertQRCodeFromExpert(ExpertQRCodeVo sourceQRCode)
        {
            String json = JsonConvert.SerializeObject(sourceQRCode);
            QRCodeVo qrCodeVo = JsonConvert.DeserializeObject<QRCodeVo>(json);
            qrCodeVo.content = sourceQRCode.qrcodeContent;
            return qrCodeVo;
        }
        /// <summary>
        /// Only certSn is copied by hand. The token, transaction codes and legal fields have no
        /// expert counterpart and are dropped.
        /// </summary>
        public static ExpertUserInfoVo ConvertUserInfoToExpert(UserInfoVo sourceUserInfoVo)
        {
            String json = JsonConvert.SerializeObject(sourceUserInfoVo);
            ExpertUserInfoVo expertVo = JsonConvert.DeserializeObject<ExpertUserInfoVo>(json);
            expertVo.signCertSn = sourceUserInfoVo.certSn;
            return expertVo;
        }
        /// <summary>
        /// Fields absent from ExpertUserInfoVo, such as accessToken and unifiedTransactionCode,
        /// stay null in the result.
        /// </summary>
        public static UserInfoVo ConvertUserInfoFromExpert(ExpertUserInfoVo sourceUserInfoVo)
        {
            String json = JsonConvert.SerializeObject(sourceUserInfoVo);
            UserInfoVo userInfoVo = JsonConvert.DeserializeObject<UserInfoVo>(json);
            userInfoVo.certSn = sourceUserInfoVo.signCertSn;
            return userInfoVo;
        }
        public static ExpertSignImageVo ConvertSignImageToExpert(SignImageVo sourceSignImage)
        {
            String json = JsonConvert.SerializeObject(sourceSignImage);
            ExpertSignImageVo expertVo = JsonConvert.DeserializeObject<ExpertSignImageVo>(json);
            expertVo.sealId = sourceSignImage.sealToOrgId;
            return expertVo;
        }
        /// <summary>
        /// Mirror of ConvertSignImageFromBuyer: sealId is written back into sealToOrgId, the only
        /// field without a name match.
        /// </summary>
        public static SignImageVo ConvertSignImageFromExpert(ExpertSignImageVo sourceSignImage)
        {
            String json = JsonConvert.SerializeObject(sourceSignImage);
            SignImageVo signImageVo = JsonConvert.DeserializeObject<SignImageVo>(json);
            signImageVo.sealToOrgId = sourceSignImage.sealId;
            return signImageVo;
        }
        #endregion
    }
}

using App_EncryptUtility.PreDecryption.Entity;
using EventAggregator.Core;

namespace App_EncryptUtility.PreDecryption.EventHandle
{
    /// <summary>扫码解密结束（ScanQRCodesControl）</summary>
    public class PreDecryptQRCodeEvent : PubSubEvent<PreDecryptQRCodeEntity> { }

    /// <summary>解密成功页确认文件后进入担保选择（DecryptionSuccessControl）</summary>
    public class UseGuaranteeEvent : PubSubEvent<PreDecryptQRCodeEntity> { }

    /// <summary>解密失败页重新扫码（DecryptionFailureControl）</summary>
    public class PreDecryptAgainQRCodeEvent : PubSubEvent<PreDecryptQRCodeEntity> { }

    /// <summary>是否使用担保服务（UseGuaranteeControl）</summary>
    public class IsUseGuaranteeEvent : PubSubEvent<PreDecryptQRCodeEntity> { }

    /// <summary>担保服务上链确认（TransactionAssuranceServiceControl）</summary>
    public class UpChainConfirmEvent : PubSubEvent<PreDecryptQRCodeEntity> { }

    /// <summary>未使用担保服务，解密完成（ShowDecryptionSuccessControl）</summary>
    public class ShowDecryptionSuccessEvent : PubSubEvent<PreDecryptQRCodeEntity> { }

    /// <summary>投标文件导出完成（BidDocumentExportControl）</summary>
    public class PreDecryptSuccessEvent : PubSubEvent<PreDecryptQRCodeEntity> { }
}

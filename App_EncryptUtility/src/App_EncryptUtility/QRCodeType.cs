/*
 * Names four kinds of QR code scan.
 */
namespace App_EncryptUtility
{
    /// <summary>
    /// 扫码类型
    /// </summary>
    public enum QRCodeType
    {
        Login,
        NoIdentitySign,
        WithdrawSign,
        AsymmetricEncrypt
    }
}

/*
 * Calls the HTTP request managers directly against the SignServerFixture's server, with no window.
 * One test walks the V2 chain from QR code to signature value and verifies the returned CMS
 * signature; one walks the buyer chain and sees the exit status change after the phone exits; one
 * checks the failure for an unknown tid. Each call returns true on success and puts its error text
 * in desc, which the asserts show as their message.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Text;
using alnedor.Business;
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using App_SignUtility.Business;
using App_SignUtility.Business.Dto;
using Xunit;

[Collection("SignServer")]
public class ServiceTests
{
    private readonly SignServerFixture _server;

    public ServiceTests(SignServerFixture server) { _server = server; }

    [Fact]
    public void ScanAndSignRoundTripThroughV2()
    {
        string url = _server.Url, desc;
        // A SHA-1 digest of sample bytes, sent Base64 as the value to sign and used again below as
        // the detached content.
        byte[] digest = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("pdf bytes"));
        // The QR code gives tid, used for scan status and login, and pid, used for seals and
        // signing.
        Assert.True(HttpRequestManagerV2.GetQRCodeInfoUnlimitedSign(url, "P1", out QRCodeVo qr, out desc), desc);
        Assert.True(HttpRequestManagerV2.GetQRCodeIsScanned(url, new ScanStatusDto { tId = qr.tid }, out ScanStatusVo scan, out desc), desc);
        Assert.Equal("01", scan.isScanned);
        Assert.True(HttpRequestManagerV2.GetLoginInfo(url, qr.tid, out UserInfoVo user, out desc), desc);
        Assert.Equal("01", user.algorithmType);
        Assert.True(HttpRequestManagerV2.GetSealImageListInfo(url, new SignImageListDto { accessToken = user.accessToken, PId = qr.pid, TId = qr.tid, platformCode = "P1" }, out List<SignImageVo> seals, out desc), desc);
        var hash = new SetSignHashDto
        {
            PId = qr.pid, accessToken = user.accessToken, platformCode = "P1", sealId = seals[0].sealToOrgId, signContinued = "00",
            hashCodeListV2 = new List<SignHashCodeDto> { new SignHashCodeDto { signKey = "AH-0001", signOriVal = Convert.ToBase64String(digest) } }
        };
        Assert.True(HttpRequestManagerV2.SetSignHashListToAppService(url, hash, out string signTid, out desc), desc);
        Assert.True(HttpRequestManagerV2.GetSignValue(url, signTid, out List<string> values, out desc), desc);

        // Detached, so the digest is the content the signature covers; CheckSignature(true)
        // verifies the signature alone, not the certificate chain.
        var cms = new SignedCms(new ContentInfo(digest), true);
        cms.Decode(Convert.FromBase64String(values[0]));
        cms.CheckSignature(true);
        // The signer certificate must be the one the login reported.
        Assert.Equal(user.certSn, cms.SignerInfos[0].Certificate.SerialNumber);
    }

    [Fact]
    public void BuyerSignsAndSeesThePhoneExit()
    {
        string url = _server.Url, desc;
        Assert.True(HttpRequestManager.GetSignQRCode(url, new BuyerSignQRCodeDto { platformCode = "P1", toolCode = "SJLMDMA" }, out BuyerQRCodeVo qr, out desc), desc);
        Assert.True(HttpRequestManager.GetQRCodeIsScanned(url, new BuyerScanStatusDto { tid = qr.tid }, out BuyerScanStatusVo scan, out desc), desc);
        Assert.Equal("01", scan.scannedStatus);
        Assert.True(HttpRequestManager.GetSealUserInfo(url, new BuyerSignUserInfoDto { tid = qr.tid, pid = qr.pid }, out BuyerUserInfoVo user, out desc), desc);
        Assert.True(HttpRequestManager.GetSealImageListInfo(url, new BuyerSignImageListDto { accessToken = user.accessToken, platformCode = "P1", loginUserType = user.loginUserType }, out List<BuyerSignImageVo> seals, out desc), desc);
        // The buyer chain gets a SHA-256 digest, carried inside hashCodeList as a JSON string.
        string digest = Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("pdf bytes")));
        var hash = new BuyerSetSignHashDto { accessToken = user.accessToken, hashCodeList = "[{\"signKey\":\"AH-0001\",\"signOriVal\":\"" + digest + "\"}]", pId = qr.pid, sealId = seals[0].sealId, signContinued = "01", platformCode = "P1", toolCode = "SJLMDMA" };
        Assert.True(HttpRequestManager.SetSignHashListToAppService(url, hash, out string signTid, out desc), desc);
        Assert.True(HttpRequestManager.GetSignValue(url, new BuyerSignValueDto { tid = signTid }, out BuyerSignValueListVo value, out desc), desc);
        Assert.NotEmpty(value.signValueResults[0]);

        // Before the phone exits, the exit status has no pid.
        Assert.True(HttpRequestManager.GetIsExitSignCntn(url, new BuyerExitSignStatusDto { PId = qr.pid }, out BuyerExitSignStatusVo exit, out desc), desc);
        Assert.True(string.IsNullOrEmpty(exit.pid));
        _server.Phone("phone/exit?pid=" + qr.pid);
        Assert.True(HttpRequestManager.GetIsExitSignCntn(url, new BuyerExitSignStatusDto { PId = qr.pid }, out exit, out desc), desc);
        // After the exit the status names the session's pid.
        Assert.Equal(qr.pid, exit.pid);
    }

    [Fact]
    public void UnknownTidIsReportedAsFailure()
    {
        // An unknown tid fails with 9001 at the start of desc and an empty, non-null list.
        Assert.False(HttpRequestManagerV2.GetSignValue(_server.Url, "0000unknown", out List<string> values, out string desc));
        Assert.StartsWith("9001", desc);
        Assert.Empty(values);
    }
}

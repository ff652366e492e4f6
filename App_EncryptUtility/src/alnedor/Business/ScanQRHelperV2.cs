/*
 * Drives a QR-code scan flow against a remote service and shows its progress in two PictureBoxes.
 * Each constructor binds one request type to a pair of delegates: one fetches the QR code, and the
 * other polls for the final result. QRCodeLoad fetches and draws the code on a worker thread. With
 * a positive interval, timer1 then polls for the scan and hands over to timer2, which polls for
 * the result until it arrives, the countdown runs out or an error appears. Errors end in
 * Finish(Abort) and an arrived result in Finish(OK); Finish stops the timers and sets Result,
 * which raises OnQRScanOver.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using alnedor.Business;
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace alnedor.Business {
	/// <summary>
	/// 二维码业务共用类
	/// </summary>
	public class ScanQRHelperV2 {


		#region 字段属性

		/// <summary>
		/// Read in two places: StartScanQRCode, where 2 selects image mode when no server image is
		/// given, and timer2_Tick, which runs the exit-status check only when this is 0.
		/// </summary>
		public int appVersion = 0;

		private string _serviceUrl;

		private PictureBox _picQRCode;
		private PictureBox _picScanned;

		private LoginQRCodeDto _loginQRCodeDto;
		private SignQRCodeDto _signQRCodeDto;
		private RemoveSignQRCodeDto _removeSignQRCodeDto;
		private EncryptQRCodeDto _encryptQRCodeDto;
		private DecryptQRCodeDto _decryptQRCodeDto;
		private AuthorEncryptQRCodeDto _authorEncryptQRCodeDto;
		private AuthorDecryptQRCodeDto _authorDecryptQRCodeDto;

		private SetEncryptEnvelopeDto _setEncryptEnvelopeDto;

		/// <summary>
		/// Shared error channel: steps write failures here, and callers treat any non-blank text as
		/// a reason to Finish with Abort. ShowQRCodeImage resets it to empty on success.
		/// </summary>
		public string ErrorDesc { get; set; }

		/// <summary>
		/// Number of timer ticks each polling phase gets; for example, with a 3000 ms interval, 36
		/// ticks give about 108 seconds before the code expires.
		/// </summary>
		private const int overTimeLimit = 36;
		/// <summary>
		/// Ticks left in the current phase: reset to the limit when a code is shown and again when
		/// the scan is seen, and decremented at the end of each error-free tick.
		/// </summary>
		private int overTime = overTimeLimit;
		private delegate void GetQRCodeInfo();
		private delegate void GetUserCertInfo();
		/// <summary>
		/// Chosen by the constructor: getQRCodeInfo fills QRCode or ErrorDesc, and getUserCertInfo
		/// is polled by timer2 and calls Finish(OK) once its data is present.
		/// </summary>
		private GetQRCodeInfo getQRCodeInfo;
		private GetUserCertInfo getUserCertInfo;

		public QRCodeVo QRCode { get; set; }
		/// <summary>
		/// Setting Result raises OnQRScanOver through InvokeHelper on the QR PictureBox's thread,
		/// so each Finish call notifies subscribers; reading it has no side effect.
		/// </summary>
		public DialogResult Result {
			get { return result; }
			set {
				result = value;
				InvokeHelper.InvokeEvent(_picQRCode, OnQRScanOver, this);
			}
		}

		public UserInfoVo User { get; set; }
		public List<string> SignValueList { get; set; }
		public string PubCert { get; set; }
		public EncryptCertVo EncryptCert { get; set; }
		public AuthorEncryptCertVo AuthorEncryptCert { get; set; }
		public DecryptDataVo DecryptData { get; set; }

		public event EventHandler OnQRLoading;
		public event EventHandler OnQRTimeout;
		public event EventHandler OnQRLoaded;
		public event EventHandler OnQRScanned;
		public event EventHandler OnQRScanOver;

		/// <summary>
		/// Created only by QRCodeLoad when its interval is positive, which is why the methods that
		/// stop them test _interval first. System.Timers.Timer raises Elapsed on pool threads, so
		/// UI work goes through InvokeHelper.
		/// </summary>
		private System.Timers.Timer timer1;
		private System.Timers.Timer timer2;

		private DialogResult result = DialogResult.Abort;
		private Image ImgLogo { get; set; } = App_EncryptUtility.Properties.Resources.qr_logo;
		private Image ImgRefresh { get; set; } = App_EncryptUtility.Properties.Resources.qr_refresh;
		private Image ImgScanned { get; set; } = App_EncryptUtility.Properties.Resources.qr_scanned;
		/// <summary>
		/// Polling period in ms, overwritten by QRCodeLoad; 0 means the code is shown once, with no
		/// timers and no Finish(OK) from the result methods.
		/// </summary>
		private int _interval = 3000;
		#endregion

		#region 构造函数
		/// <summary>
		/// Login flow: the code comes from the login request and the result poll reads user info
		/// through GetUserInfo.
		/// </summary>
		public ScanQRHelperV2(string serviceUrl, LoginQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned) {
			_serviceUrl = serviceUrl;
			_loginQRCodeDto = qRCodeDto;
			_picQRCode = pictureQRCode;
			_picScanned = pictureScanned;

			this.getQRCodeInfo = GetLoginQRCode;
			this.getUserCertInfo = GetLoginUserInfo;
		}

		private void GetLoginQRCode() {
			string errMsg;
			// On success QRCode is replaced; on failure only ErrorDesc is set, which
			// StartScanQRCode checks right after this call.
			if (HttpRequestManagerV2.GetLoginQRCode(_serviceUrl, this._loginQRCodeDto, out QRCodeVo firstQR, out errMsg)) {
				QRCode = firstQR;
			} else {
				ErrorDesc = errMsg;
			}
		}

		public void GetLoginUserInfo() {
			GetUserInfo();
		}

		public ScanQRHelperV2(string serviceUrl, SignQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned) {
			_serviceUrl = serviceUrl;
			_signQRCodeDto = qRCodeDto;
			_picQRCode = pictureQRCode;
			_picScanned = pictureScanned;


			this.getQRCodeInfo = GetSignQRCode;
			this.getUserCertInfo = GetUserInfo;
		}

		private void GetSignQRCode() {
			string errMsg;
			if (HttpRequestManagerV2.GetSignQRCode(_serviceUrl, this._signQRCodeDto, out QRCodeVo firstQR, out errMsg)) {
				QRCode = firstQR;
			} else {
				ErrorDesc = errMsg;
			}
		}

		/// <summary>
		/// Asks for the user info bound to the code's tid. The scan counts as done once any of
		/// accessToken, idCardMD5 or legalCode is non-blank; an empty answer changes nothing, so
		/// the next timer2 tick asks again.
		/// </summary>
		public void GetUserInfo() {
			string errMsg;
			UserInfoDto infoDto = new UserInfoDto {
				tId = QRCode.tid
			};
			if (HttpRequestManagerV2.GetUserInfo(_serviceUrl, infoDto, out UserInfoVo userInfo, out errMsg)) {
				if (!string.IsNullOrWhiteSpace(userInfo.accessToken) || !string.IsNullOrWhiteSpace(userInfo.idCardMD5) || !string.IsNullOrWhiteSpace(userInfo.legalCode)) {
					User = userInfo;

					// With no polling, timer2 was never created, so the user is only stored and
					// the caller reads User.
					if (_interval == 0) {
						return;
					} else {
						timer2.Stop();
						Finish(DialogResult.OK);
					}
				}
			} else {
				ErrorDesc = errMsg;
			}
		}

		/// <summary>
		/// Removal-of-signature flow: the result poll collects signature values and the public
		/// certificate.
		/// </summary>
		public ScanQRHelperV2(string serviceUrl, RemoveSignQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned) {
			_serviceUrl = serviceUrl;
			_removeSignQRCodeDto = qRCodeDto;
			_picQRCode = pictureQRCode;
			_picScanned = pictureScanned;


			this.getQRCodeInfo = GetRemoveSignQRCode;
			this.getUserCertInfo = GetSignValue;
		}

		private void GetRemoveSignQRCode() {
			string errMsg;
			if (HttpRequestManagerV2.GetRemoveSignQRCode(_serviceUrl, this._removeSignQRCodeDto, out QRCodeVo firstQR, out errMsg)) {
				QRCode = firstQR;
			} else {
				ErrorDesc = errMsg;
			}
		}

		private void GetSignValue() {
			string errMsg;
			SignValueDto signValueDto = new SignValueDto {
				tId = QRCode.tid
			};
			if (HttpRequestManagerV2.GetSignValue(_serviceUrl, signValueDto, out SignValueListVo signValue, out errMsg)) {
				// An empty list or a blank first entry counts as not ready yet and leaves the next
				// tick to retry.
				if (signValue.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(signValue.signValueResults[0])) {
					SignValueList = signValue.signValueResults;
					PubCert = signValue.pubCert;
					if (_interval == 0) {
						return;
					} else {
						timer2.Stop();
						Finish(DialogResult.OK);
					}
				}
			} else {
				ErrorDesc = errMsg;
			}
		}

		public ScanQRHelperV2(string serviceUrl, EncryptQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned) {
			_serviceUrl = serviceUrl;
			_encryptQRCodeDto = qRCodeDto;
			_picQRCode = pictureQRCode;
			_picScanned = pictureScanned;

			this.getQRCodeInfo = GetEncryptQRCode;
			this.getUserCertInfo = GetEncCertInfo;
		}

		private void GetEncryptQRCode() {
			string errMsg;
			if (HttpRequestManagerV2.GetEncryptQRCode(_serviceUrl, this._encryptQRCodeDto, out QRCodeVo firstQR, out errMsg)) {
				QRCode = firstQR;
			} else {
				ErrorDesc = errMsg;
			}
		}

		public void GetEncCertInfo() {
			string errMsg;
			EncryptCertDto certDto = new EncryptCertDto {
				tId = QRCode.tid
			};
			if (HttpRequestManagerV2.GetEncCertInfo(_serviceUrl, certDto, out EncryptCertVo encCert, out errMsg)) {
				// Both encPubCert and caOrgType must be present before the certificate is
				// accepted; otherwise polling continues.
				if (!string.IsNullOrEmpty(encCert.encPubCert) && !string.IsNullOrEmpty(encCert.caOrgType)) {
					EncryptCert = encCert;
					if (_interval == 0) {
						return;
					} else {
						timer2.Stop();
						Finish(DialogResult.OK);
					}
				}
			} else {
				ErrorDesc = errMsg;
			}
		}

		/// <summary>
		/// The envelope passed here is uploaded by SetEnvelope right after the decrypt code, and
		/// with it the tid, is received.
		/// </summary>
		public ScanQRHelperV2(string serviceUrl, DecryptQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned, SetEncryptEnvelopeDto setEncryptEnvelopeDto) {
			_serviceUrl = serviceUrl;
			_decryptQRCodeDto = qRCodeDto;
			_picQRCode = pictureQRCode;
			_picScanned = pictureScanned;
			_setEncryptEnvelopeDto = setEncryptEnvelopeDto;

			this.getQRCodeInfo = GetDecryptQRCode;
			this.getUserCertInfo = GetDecryptedData;
		}

		private void GetDecryptQRCode() {
			string errMsg;
			if (HttpRequestManagerV2.GetDecryptQRCode(_serviceUrl, this._decryptQRCodeDto, out QRCodeVo firstQR, out errMsg)) {
				QRCode = firstQR;

				if (_interval > 0) {//无法继续操作时，就不必设置数据了
					SetEnvelope();
				}
			} else {
				ErrorDesc = errMsg;
			}
		}

		/// <summary>
		/// 设置信封数据，不使用二维码扫码模块推荐此方法设置
		/// 此方法应在二维码解密有Tid号后，下一步操作前执行
		/// </summary>
		public void SetEnvelope(SetEncryptEnvelopeDto setEncryptEnvelopeDto = null) {
			// The envelope is tagged with the code's tid, so QRCode must already be set.
			if (QRCode == null) {
				ErrorDesc = "二维码未赋值";
				return;
			}

			// Passing an envelope stores it in place of the stored one; either way the stored one
			// is then sent.
			if (setEncryptEnvelopeDto != null) {
				_setEncryptEnvelopeDto = setEncryptEnvelopeDto;
			} else if (_setEncryptEnvelopeDto == null) {
				ErrorDesc = "缺少信封数据";
				return;
			}
			_setEncryptEnvelopeDto.tId = QRCode.tid;

			// A failed upload only sets ErrorDesc; the tid returned by the request is not used
			// here.
			if (!HttpRequestManagerV2.SetEncryptEnvelopeInfo(_serviceUrl, this._setEncryptEnvelopeDto, out string tid, out string errMsg)) {
				ErrorDesc = errMsg;
			}
		}

		/// <summary>
		/// Shared by both decrypt constructors. Only the first element of the returned list is
		/// kept, and a null or empty list means not ready, so the next tick retries.
		/// </summary>
		public void GetDecryptedData() {
			string errMsg;
			DecryptDataDto decryptDataDto = new DecryptDataDto {
				tId = QRCode.tid
			};
			if (HttpRequestManagerV2.GetDecryptedData(_serviceUrl, decryptDataDto, out List<DecryptDataVo> decryptedData, out errMsg)) {
				if (decryptedData != null && decryptedData.Count > 0) {
					DecryptData = decryptedData[0];
					if (_interval == 0) {
						return;
					} else {
						timer2.Stop();
						Finish(DialogResult.OK);
					}
				}
			} else {
				ErrorDesc = errMsg;
			}
		}

		public ScanQRHelperV2(string serviceUrl, AuthorEncryptQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned) {
			_serviceUrl = serviceUrl;
			_authorEncryptQRCodeDto = qRCodeDto;
			_picQRCode = pictureQRCode;
			_picScanned = pictureScanned;

			this.getQRCodeInfo = GetAuthorEncryptQRCode;
			this.getUserCertInfo = GetAuthorEncCertInfo;
		}

		private void GetAuthorEncryptQRCode() {
			string errMsg;
			if (HttpRequestManagerV2.GetAuthorEncryptQRCode(_serviceUrl, this._authorEncryptQRCodeDto, out QRCodeVo firstQR, out errMsg)) {
				QRCode = firstQR;
			} else {
				ErrorDesc = errMsg;
			}
		}

		public void GetAuthorEncCertInfo() {
			string errMsg;
			AuthorEncryptCertDto certDto = new AuthorEncryptCertDto {
				tId = QRCode.tid
			};
			if (HttpRequestManagerV2.GetAuthorEncCertInfo(_serviceUrl, certDto, out AuthorEncryptCertVo encCert, out errMsg)) {
				if (!string.IsNullOrEmpty(encCert.encPubCert) && !string.IsNullOrEmpty(encCert.caOrgType)) {
					AuthorEncryptCert = encCert;
					if (_interval == 0) {
						return;
					} else {
						timer2.Stop();
						Finish(DialogResult.OK);
					}
				}
			} else {
				ErrorDesc = errMsg;
			}
		}

		/// <summary>
		/// Shares GetDecryptedData with the plain decrypt flow; its QR fetch does not upload the
		/// envelope, and GetQRCodeIsScanned does so when the service reports scan type 14.
		/// </summary>
		public ScanQRHelperV2(string serviceUrl, AuthorDecryptQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned, SetEncryptEnvelopeDto setEncryptEnvelopeDto) {
			_serviceUrl = serviceUrl;
			_authorDecryptQRCodeDto = qRCodeDto;
			_picQRCode = pictureQRCode;
			_picScanned = pictureScanned;
			_setEncryptEnvelopeDto = setEncryptEnvelopeDto;

			this.getQRCodeInfo = GetAuthorDecryptQRCode;
			this.getUserCertInfo = GetDecryptedData;
		}

		private void GetAuthorDecryptQRCode() {
			string errMsg;
			if (HttpRequestManagerV2.GetAuthorDecryptQRCode(_serviceUrl, this._authorDecryptQRCodeDto, out QRCodeVo firstQR, out errMsg)) {
				QRCode = firstQR;
			} else {
				ErrorDesc = errMsg;
			}
		}
		#endregion

		#region 二维码扫码逻辑
		/// <summary>
		/// A positive interval creates both timers with that period and attaches qRScanOver to
		/// OnQRScanOver; with 0 the code is only fetched and drawn. A custom refresh image replaces
		/// the one shown after expiry.
		/// </summary>
		public void QRCodeLoad(int interval = 0, Image imgRefreshQR = null, EventHandler qRScanOver = null) {
			if (imgRefreshQR != null) {
				ImgRefresh = imgRefreshQR;
			}
			_interval = interval;
			if (interval > 0) {
				timer1 = new System.Timers.Timer();
				timer1.Interval = interval;
				timer1.Elapsed += new System.Timers.ElapsedEventHandler(timer1_Tick);
				timer2 = new System.Timers.Timer();
				timer2.Interval = interval;
				timer2.Elapsed += new System.Timers.ElapsedEventHandler(timer2_Tick);

				if (qRScanOver != null) {
					OnQRScanOver += qRScanOver.Invoke;
				} else {
					LogInternal.AddLog("未设置扫码结束后的处理逻辑，无法判断扫码是否完成");
				}
			}

			// Fetching and drawing run on a new thread so the HTTP call does not block the UI;
			// control updates inside are marshalled through InvokeHelper.
			new System.Threading.Thread(new System.Threading.ThreadStart(StartScanQRCode)).Start();
		}

		/// <summary>
		/// 执行扫码流程
		/// </summary>
		private void StartScanQRCode() {
			// Events fire in this order: OnQRLoading, then OnQRLoaded only if the fetch left
			// ErrorDesc blank.
			InvokeHelper.InvokeEvent(_picQRCode, OnQRLoading, this);

			getQRCodeInfo();//扫码登录：_loginQRCodeDto;扫码签名：_signQRCodeDto
			if (!string.IsNullOrWhiteSpace(ErrorDesc)) {
				Finish(DialogResult.Abort);
				return;
			}
			InvokeHelper.InvokeEvent(_picQRCode, OnQRLoaded, this);

			bool isShowQRCodeImage;
			// A server-supplied base64 image is shown as is; without one, the content text is
			// rendered, and appVersion 2 selects image mode for that call.
			if (string.IsNullOrEmpty(QRCode.qrCodeImageBase64)) {
				isShowQRCodeImage = ShowQRCodeImage(QRCode.content, "", appVersion == 2);
			} else {
				isShowQRCodeImage = ShowQRCodeImage(QRCode.content, QRCode.qrCodeImageBase64, true);
			}

			if (isShowQRCodeImage == false) {
				Finish(DialogResult.Abort);
				return;
			}

			if (_interval == 0) {
				return;
			}

			// Each newly shown code gets a full countdown before timer1 starts polling for the
			// scan.
			overTime = overTimeLimit;
			timer1.Start();
		}

		private bool ShowQRCodeImage(string QRCodeContent, string QRCodeBase64Img, bool isImageMode = false) {
			Bitmap QRCodeBitmap;
			bool canLoad = false;
			string errMsg = "";
			try {
				if (isImageMode) {
					// A data URI prefix such as "data:image/png;base64," is stripped so only the
					// payload is decoded.
					if (QRCodeBase64Img.ToLower().Contains("base64,")) {
						QRCodeBase64Img = QRCodeBase64Img.Substring(QRCodeBase64Img.IndexOf("base64,") + "base64,".Length);
					}
					QRCodeBitmap = (Bitmap)Image.FromStream(new MemoryStream(Convert.FromBase64String(QRCodeBase64Img))); //双端返回图片

				} else {
					var writer = new BarcodeWriter();//ZXing的组件
					var options = new QrCodeEncodingOptions();
					options.DisableECI = true;
					//设置内容编码
					options.CharacterSet = "UTF-8";
					//设置二维码的宽度和高度
					options.Width = 300;
					options.Height = 300;
					//设置二维码的边距,单位不是固定像素
					options.Margin = 1;
					//设置二维码容错等级水平
					options.ErrorCorrection = ErrorCorrectionLevel.M;
					options.PureBarcode = false;
					writer.Options = options;
					writer.Format = BarcodeFormat.QR_CODE;
					QRCodeBitmap = writer.Write(QRCodeContent);

				}
				// The bitmap is built on the calling thread and handed to the PictureBox on its
				// own thread.
				InvokeHelper.Invoke(_picQRCode, delegate {
					_picQRCode.Image = QRCodeBitmap;   //输出二维码

					if (_picScanned != null && _picScanned.Visible) {
						//二维码超时后将扫码图标隐藏
						_picScanned.Visible = false;
					}
				});

				canLoad = true;
			} catch (Exception ex) {
				errMsg = "加载二维码图片:" + ex.Message;
				LogInternal.AddLog(ex.ToString());
			}
			// ErrorDesc is overwritten either way: cleared on success, or set to the load message,
			// which StartScanQRCode turns into Finish(Abort).
			ErrorDesc = errMsg;
			return canLoad;
		}

		/// <summary>
		/// Timers are stopped before Result is set and OnQRScanOver is raised.
		/// </summary>
		private void Finish(DialogResult dialogResult) {
			StopScanning();
			Result = dialogResult;
		}

		/// <summary>
		/// Also callable from outside to halt polling; with _interval 0 there are no timers to
		/// stop.
		/// </summary>
		public void StopScanning() {
			if (_interval == 0) {
				return;
			}
			timer2.Stop();   //关闭计时器
			timer1.Stop();
		}

		/// <summary>
		/// Bound only while the refresh image is shown. When overTime is still positive, the expiry
		/// steps run first. The handler is then unbound and a fresh code is fetched on the calling
		/// thread, which restarts timer1.
		/// </summary>
		public void PbxQRCode_Click(object sender, EventArgs e) {
			if (overTime > 0) {
				QRCodeOverTime();
				if (!string.IsNullOrWhiteSpace(ErrorDesc)) {
					Finish(DialogResult.Abort);
					return;
				}
			}

			_picQRCode.Click -= new System.EventHandler(PbxQRCode_Click);//PictureBox的Image设置为null或相同图片时，Click事件会失效，必须设置新图片才可用，所以此处只能先取消事件绑定再绑定；
			StartScanQRCode();
		}

		/// <summary>
		/// In order: pause 500 ms, raise OnQRTimeout, show the refresh image with the click handler
		/// bound, then stop both timers. An exception becomes ErrorDesc, which the tick handlers
		/// turn into Finish(Abort).
		/// </summary>
		private void QRCodeOverTime() {
			try {
				System.Threading.Thread.Sleep(500);
				InvokeHelper.InvokeEvent(_picQRCode, OnQRTimeout, this);//调用事件委托中的函数

				InvokeHelper.Invoke(_picQRCode, delegate {
					_picScanned.Visible = false;
					_picQRCode.Image = ImgRefresh;//过一定时间二维码超时失效后，将图片换为重新二维码的图片
					_picQRCode.Click += new System.EventHandler(PbxQRCode_Click);//必须设置新图片时再绑定Click事件，否则无效
				});

				StopScanning();
			} catch (Exception ex) {
				ErrorDesc = ex.Message;
				LogInternal.AddLog(ex.ToString());
			}
		}

		/// <summary>
		/// When the service reports isScanned "01", this shows the scanned badge and raises
		/// OnQRScanned. With polling on, it also resets the countdown and switches from timer1 to
		/// timer2. Any other status returns with ErrorDesc untouched, so the next tick asks again.
		/// </summary>
		public void GetQRCodeIsScanned() {
			string errMsg = "";
			try {
				ScanStatusDto scanStatusDto = new ScanStatusDto {
					tId = QRCode.tid
				};
				if (HttpRequestManagerV2.GetQRCodeIsScanned(_serviceUrl, scanStatusDto, out ScanStatusVo scanStatusVo, out errMsg)) {
					if (scanStatusVo.isScanned == "01") {
						//如果是安全容器解密扫码的情况下，需要对扫码获取的akey进行操作
						if (scanStatusVo.qrcodeType == "14") {
							// For scan type 14, the user's accessToken is fetched and copied into
							// the envelope, which is then uploaded. A failed fetch leaves its
							// errMsg for the check below, while SetEnvelope reports its own
							// failure through ErrorDesc.
							if (HttpRequestManagerV2.GetUserInfo(_serviceUrl, new UserInfoDto { tId = QRCode.tid }, out UserInfoVo userInfo, out errMsg)) {
								if (!string.IsNullOrWhiteSpace(userInfo.accessToken) || !string.IsNullOrWhiteSpace(userInfo.idCardMD5) || !string.IsNullOrWhiteSpace(userInfo.legalCode)) {
									User = userInfo;

									_setEncryptEnvelopeDto.tId = QRCode.tid;
									_setEncryptEnvelopeDto.accessToken = User.accessToken;
									SetEnvelope(_setEncryptEnvelopeDto);
								} else {
									errMsg = "扫码授权解密未成功获取accessToken";
								}
							}
						}
						System.Threading.Thread.Sleep(500);
						InvokeHelper.Invoke(_picQRCode, delegate {
							if (_picScanned.Image == null) {
								_picScanned.Image = ImgScanned;
							}
							_picScanned.Visible = true;//扫码标志显示
						});

						//调用扫码成功委托
						InvokeHelper.InvokeEvent(_picQRCode, OnQRScanned, this);

						// With interval 0, or when the type 14 token was not got, there is no phase
						// switch, only the error is passed back.
						if (_interval == 0 || !string.IsNullOrEmpty(errMsg)) {
							ErrorDesc = errMsg;
							return;
						}
						//重置超时时间
						overTime = overTimeLimit;
						// When called from timer1_Tick, that tick still decrements overTime
						// afterwards, so timer2 starts with 36 - 1 = 35 ticks.
						timer2.Start();
						timer1.Stop();//停止timer1，将其变为timer2
					}
					return;
				} else {
					// Appends to whatever message the failed request left; the combined text ends
					// the flow through ErrorDesc.
					errMsg += "检测扫码状态异常";
				}

			} catch (Exception ex) {
				errMsg = ex.Message;
				LogInternal.AddLog(ex.ToString());
			}
			ErrorDesc = errMsg;
		}

		/// <summary>
		/// With ticks left it polls the scan status; otherwise it expires the code. Error text ends
		/// the flow with Abort, and otherwise the countdown drops by one.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e) //timer1检查手机端是否扫码事件
		{
			if (overTime > 0) {
				GetQRCodeIsScanned();
			} else {
				QRCodeOverTime();
			}

			if (!string.IsNullOrWhiteSpace(ErrorDesc)) {
				Finish(DialogResult.Abort);
				return;
			}
			overTime--;
		}

		//timer2检查手机端是否签名成功事件
		private void timer2_Tick(object sender, EventArgs e) {
			if (overTime > 0) {
				if (appVersion == 0) {
					string errMsg;
					ExitSignStatusDto exitSignStatusDto = new ExitSignStatusDto {
						PId = QRCode.pid,
						tId = QRCode.tid
					};
					if (HttpRequestManagerV2.GetIsExitSignCntn(_serviceUrl, exitSignStatusDto, out ExitSignStatusVo exitSignStatusVo, out errMsg)) {
						if (exitSignStatusVo != null) {
							if (exitSignStatusVo.exit == "01") {
								if (!string.IsNullOrEmpty(exitSignStatusVo.msg)) {
									ErrorDesc = exitSignStatusVo.msg;
								} else {
									ErrorDesc = "取消扫码";
								}
							} else if (!string.IsNullOrEmpty(exitSignStatusVo.pid) || !string.IsNullOrEmpty(exitSignStatusVo.tid)) {
								exitSignStatusVo.exit = "01";
								if (string.IsNullOrEmpty(exitSignStatusVo.exitType)) {
									ErrorDesc = "取消扫码";
								} else {
									ErrorDesc = exitSignStatusVo.exitType;
								}
							}
						}
					} else
						ErrorDesc = errMsg;
					if (!string.IsNullOrWhiteSpace(ErrorDesc)) {
						Finish(DialogResult.Abort);
						return;
					}
				}

				// Calls Finish(OK) itself when the result is ready; a missing result waits for the
				// next tick.
				getUserCertInfo();
			} else {
				// Running out of ticks while waiting for the result also expires the code and
				// offers the refresh click.
				QRCodeOverTime();
			}

			if (!string.IsNullOrWhiteSpace(ErrorDesc)) {
				Finish(DialogResult.Abort);
				return;
			}
			overTime--;
		}

		#endregion

	}
}

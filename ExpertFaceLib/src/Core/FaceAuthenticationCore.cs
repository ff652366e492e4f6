/*
 * Runs a webcam face check on a Windows Forms form, either matching the live face against one
 * stored reference feature or capturing a photo with its feature. Init copies controls and
 * callbacks from a DTO into static fields and hooks their events. The start button opens the
 * camera, starts a one-second countdown timer and queues two thread-pool loops. Each repaint of
 * the video player stores the current frame in rgbVideoBitmap, detects faces and updates the track
 * dictionaries keyed by track ID. The liveness loop flags a live face, which lets the match loop
 * extract features and compare them, and a match closes the camera and calls VerifySuccessAction.
 * All state is static and shared by the UI thread and both loops; the frame is guarded by
 * rgbVideoImageLocker, and CloseVideo resets the session.
 */
using AForge.Controls;
using AForge.Video;
using AForge.Video.DirectShow;
using ArcFaceSDK;
using ArcFaceSDK.ArcSoftFace.Entity;
using ArcFaceSDK.Entity;
using ArcFaceSDK.SDKModels;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace ExpertFaceLib.Core
{
    /// <summary>
    /// Every member is static, so all forms that call Init share one set of fields. The static
    /// constructor starts the engines and creates the timer before the first Init.
    /// </summary>
    public class FaceAuthenticationCore
    {
        /// <summary>
        /// 设置参数
        /// </summary>
        private static bool IsVerify { get; set; }
        /// <summary>
        /// Reference feature from the DTO. Comparisons read leftImageFeatureList, which
        /// ChooseMultiImg fills from this value in verification mode.
        /// </summary>
        private static FaceFeature feature { get; set; }
        /// <summary>
        /// Optional control: it is hidden while the camera runs and shown again by CloseVideo. A
        /// null value is skipped.
        /// </summary>
        private static PictureBox pictureBox { get; set; }
        /// <summary>
        /// Host for the Invoke and BeginInvoke calls from worker code and for the error dialogs.
        /// </summary>
        private static UIForm form { get; set; }
        /// <summary>
        /// Player control. Its Paint event drives face detection, and its IsRunning state decides
        /// what the start button does.
        /// </summary>
        private static VideoSourcePlayer rgbVideoSource { get; set; }
        private static UIButton btnStartVideo { get; set; }
        private static UIButton btnPhoto { get; set; }
        private static UILabel lab_msg { get; set; }
        /// <summary>
        /// Shows the countdown. InitVideo shows it only when a camera is listed, and CloseVideo
        /// hides it.
        /// </summary>
        public static UILabel lab_timerInfo;
        /// <summary>
        /// 定时器之类获取当前时间
        /// </summary>
        private static int TimerTime { get; set; } = 0;
        /// <summary>
        /// 定时器最大时长
        /// </summary>
        private static int TimerTimeMax { get; set; } = 60;
        /// <summary>
        /// Called from a thread-pool thread in videoRGBFR after a match, not from the UI thread,
        /// and only when IsVerify is true.
        /// </summary>
        private static Action VerifySuccessAction { get; set; }
        /// <summary>
        /// Receives the cropped frame and its feature after a photo. btnPhoto_Click skips the
        /// capture when this is null.
        /// </summary>
        private static Action<Image, FaceFeature> PhotoSuccessAction { get; set; }
        /// <summary>
        /// Caption taken in Init so that CloseVideo can restore it. btnPhoto_Click compares the
        /// caption text to tell whether the camera is open.
        /// </summary>
        private static string startButtonText { get; set; }
        /// <summary>
        /// 个人信息认证-初始化定时器
        /// </summary>
        private static Timer timerGetTime;
        /// <summary>
        /// 活体检测是否成功
        /// </summary>
        private static bool IsVideoRGBLiveness { get; set; } = false;
        /// <summary>
        /// 提取特征休眠时间
        /// </summary>
        private static bool IsExtractFeatureSleep { get; set; } = false;
        /// <summary>
        /// 单张图片识别
        /// </summary>
        private static readonly FaceEngine imageEngine = new FaceEngine();
        /// <summary>
        /// 摄像头图片最大宽度
        /// </summary>
        private static int maxWidth = 1536;
        /// <summary>
        /// 摄像头图片最大高度
        /// </summary>
        private static int maxHeight = 1536;
        /// <summary>
        /// 比对的人脸特征列表
        /// </summary>
        private static List<FaceFeature> leftImageFeatureList = new List<FaceFeature>();
        /// <summary>
        /// 摄像头可见光视频流识别
        /// </summary>
        private static readonly FaceEngine videoEngine = new FaceEngine();
        /// <summary>
        /// RGB视频-可见光人脸识别
        /// </summary>
        private static readonly FaceEngine videoRGBImageEngine = new FaceEngine();

        /*
         *  摄像头列表，关于FilterCategory:
         *          包括视频输入（音视频）设备：FilterCategory.VideoInputDevice
         *          音频输入设备：FilterCategory.AudioInputDevice
         *          视频解压：FilterCategory.VideoCompressorCategory
         *          音频解压: FilterCategory.AudioCompressorCategory
         *          音频或视频的编码：FilterCategory. LegacyAmFilterCategory
         */
        private static FilterInfoCollection filterInfoCollection;

        /*
         *  摄像头设备，关于VideoCaptureDevice，有以下五种 
         *          10.1.1.1、LocalVideoCaptureDevice局部的视频捕捉设备，有一些方法需要有Windows标准化接口枚举 
         *          10.1.1.2、FileVideoSource视频捕捉设备，通过预先录制的.avi文件 
         *          10.1.1.3、JPEGStream数据源，MJPEG(Motion Jpeg)网络摄像机通过HTTP协议以Jpg格式传送视频流。它还会触发于一个新JPG图像一个新的帧准备好事件，该视频源实现起来比较简单 
         *          10.1.1.4、LANCameraStream字符串，具有JPEG视角大端RTP流协议的局域网摄像机（Sony、 Panasonic、 Axis等）的数据源。这是非常罕见的相机类型，很少人使用，所以使用JPEG视频源较多 
         *          10.1.1.5、MJPEGStream字符串， MJPEG(Motion JPEG)网络摄像机，通过HTTP协议以JPEG格式传送视频流。还提供了一个新的一个新的JPEG图像帧事件。对于验证来说是很简单，较多人在使用 
         */
        private static VideoCaptureDevice rgbDeviceVideo;
        /// <summary>
        /// 第几个摄像头，可以根据实际情况修改摄像头列表中的摄像头,本示例默认选择第一个摄像头
        /// </summary>
        private static int rgbCameraIndex = 0;

        /// <summary>
        /// 摄像头画面相关
        /// </summary>
        private static Object rgbVideoImageLocker = new object();
        /// <summary>
        /// Latest camera frame, replaced on every Paint under rgbVideoImageLocker. Readers clone it
        /// under the same lock and dispose only their clone. It is null until the first paint.
        /// </summary>
        private static Bitmap rgbVideoBitmap = null;

        #region 视屏追踪和活体检测-RGB

        /// <summary>
        /// Per-face state keyed by the engine's track ID: rectangle, orientation, liveness and
        /// match result. Paint adds and prunes entries, and both worker loops read them.
        /// </summary>
        private static DictionaryUnit<int, FaceTrackUnit> trackRGBUnitDict = new DictionaryUnit<int, FaceTrackUnit>();
        /// <summary>
        /// Feature-match attempts per track ID. A count of frMatchTime or more stops further
        /// attempts for that face, and a match sets the count straight to that limit.
        /// </summary>
        private static DictionaryUnit<int, int> rgbFeatureTryDict = new DictionaryUnit<int, int>();
        /// <summary>
        /// Liveness attempts per track ID. These work like the match counts, with liveMatchTime as
        /// the limit and a live result setting the count to it.
        /// </summary>
        private static DictionaryUnit<int, int> rgbLivenessTryDict = new DictionaryUnit<int, int>();
        /// <summary>
        /// Drawing resources created once here and reused by every Paint.
        /// </summary>
        private static Font font = new Font(FontFamily.GenericSerif, 10, FontStyle.Bold);
        private static SolidBrush redBrush = new SolidBrush(Color.Red);
        private static SolidBrush greenBrush = new SolidBrush(Color.Green);

        /// <summary>
        /// RGB视屏人脸识别状态线程标识退出
        /// </summary>
        private static bool exitVideoRGBFR = false;
        /// <summary>
        /// RGB视屏活体检测线程标识退出
        /// </summary>
        private static bool exitVideoRGBLiveness = false;
        /// <summary>
        /// Counts the camera starts. A matching thread ends once a later start has begun, so one
        /// that slept through a close and reopen does not run beside the new one.
        /// </summary>
        private static int videoRGBRun = 0;
        /// <summary>
        /// RGB视频特征匹配达到MatchTime不再进行特征匹配
        /// </summary>
        private static int frMatchTime = 100;
        /// <summary>
        /// RGB视频活体年配相似度达到MatchTime不再进行该人脸的检测
        /// </summary>
        private static int liveMatchTime = 100;

        #endregion
        /// <summary>
        /// 初始化FaceAuthenticationCore静态变量
        /// </summary>
        static FaceAuthenticationCore()
        {

            //开启引擎
            InitEngines();

            // A Windows Forms timer raises Tick on the UI thread, so HandleTime can update the
            // labels directly. The timer stays off until the start button starts it.
            timerGetTime = new System.Windows.Forms.Timer();

            //给Timer控件添加Tick()事件，表示计时周期到所执行的操作
            timerGetTime.Tick += new System.EventHandler(HandleTime);

            //设置Timer控件每周期是1000ms，即1s
            timerGetTime.Interval = 1000;

            //默认不启用Timer控件
            timerGetTime.Enabled = false;

        }

        /// <summary>
        /// Copies the DTO into the static fields, lists the cameras, hooks the player, button and
        /// form events, and then prepares either verification with one reference feature or photo
        /// mode. An exception, including one from a null control in the DTO, is logged, and the
        /// remaining steps are skipped.
        /// </summary>
        public static void Init(FaceAuthenticationCoreDto dto)
        {
            try
            {
                IsVerify = dto.IsVerify;
                feature = dto.feature;
                pictureBox = dto.pictureBox;
                form = dto.form;
                rgbVideoSource = dto.rgbVideoSource;
                btnStartVideo = dto.btnStartVideo;
                btnPhoto = dto.btnPhoto;
                lab_msg = dto.lab_msg;
                lab_timerInfo = dto.lab_timerInfo;
                VerifySuccessAction = dto.VerifySuccessAction;
                PhotoSuccessAction = dto.PhotoSuccessAction;
                // If btnStartVideo is null, this line throws and the catch logs it, so no events
                // are hooked.
                startButtonText = dto.btnStartVideo.Text;

                // 初始化摄像头参数
                InitVideo();

                //绑定通过引擎绘制人脸框
                rgbVideoSource.Paint += videoSource_Paint;
                //视频流程结束后调用
                rgbVideoSource.PlayingFinished += new PlayingFinishedEventHandler(videoSource_PlayingFinished);

                // Hiding the form and closing it both end in CloseVideo, so the camera and the
                // worker loops stop with the window.
                btnStartVideo.Click += btnStartVideo_Click;
                form.VisibleChanged += form_VisibleChanged;
                form.FormClosing += form_Closing;
                // The photo button is optional. Without it nothing in this class calls
                // PhotoSuccessAction.
                if (btnPhoto != null) btnPhoto.Click += btnPhoto_Click;

                //初始化RGB摄像头变量
                IsVideoRGBLiveness = false;
                // Clears the liveness result and sleep flag left by an earlier session, so the
                // match loop waits for liveness and sleeps again.
                IsExtractFeatureSleep = false;
                // In verification mode the reference feature becomes the only comparison target. A
                // null feature leaves the list empty, and ChooseMultiImg then disables the start
                // button.
                if (IsVerify) ChooseMultiImg(feature);
                else
                {
                    // Photo mode compares with nothing, so a feature left by an earlier
                    // verification is dropped.
                    leftImageFeatureList.Clear();
                    lab_msg.Text = "拍照过程请直视摄像头，不要遮挡五官";
                    lab_msg.Visible = true;

                }
            }
            catch (Exception ex)
            {
                // Failures are only logged. Init returns normally, so the caller cannot tell from
                // the call whether setup finished.
                LogAsyncWriter.Default.Error(ex, "Init摄像头");
            }

        }


        /// <summary>
        /// form可视化功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void form_VisibleChanged(object sender, EventArgs e)
        {
            // Only hiding stops anything; showing the form again does not restart the camera.
            if (!form.Visible)
            {
                CloseVideo();
            }
        }
        /// <summary>
        /// form关闭前功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void form_Closing(object sender, FormClosingEventArgs e)
        {
            CloseVideo();
        }
        /// <summary>
        /// 初始化引擎
        /// </summary>
        private static void InitEngines()
        {
            // Activates the SDK with the key for the process bitness, then starts three engines:
            // one for still images, one for detection on every paint, and one for liveness,
            // feature extraction and comparison on video frames. A failing step logs and returns,
            // and the engines after it are not initialised.
            try
            {
                string appId = Constant.APPID;
                string sdkKey64 = Constant.SDKKEY64;
                string sdkKey32 = Constant.SDKKEY32;
                // These config values replace the field defaults. This runs inside the static
                // constructor, so the values are set before any Init.
                rgbCameraIndex = Constant.RGB_CAMERA_INDEX;
                frMatchTime = Constant.FR_MATCH_TIME;
                liveMatchTime = Constant.LIVENESS_MATCH_TIME;

                // 检查64位还是32位平台
                bool is64CPU = Environment.Is64BitProcess;
                // Only the key that matches Environment.Is64BitProcess is checked; the other one
                // may be empty.
                if (string.IsNullOrWhiteSpace(appId) || string.IsNullOrWhiteSpace(is64CPU ? sdkKey64 : sdkKey32))
                {
                    LogAsyncWriter.Default.Error("请在App.config配置文件中先配置APP_ID和SDKKEY{0}!", is64CPU ? "64" : "32", "InitEngines");
                    return;
                }

                int retCode = 0;
                try
                {
                    //激活引擎
                    retCode = imageEngine.ASFOnlineActivation(appId, is64CPU ? sdkKey64 : sdkKey32);
                    //90114：SDK已激活
                    if (retCode != 0 && retCode != 90114)
                    {
                        LogAsyncWriter.Default.Error("激活SDK失败,错误码:" + retCode.ToString(), "InitEngines");
                        return;
                    }

                }
                catch (Exception ex)
                {
                    // The missing-DLL case is recognised only by this phrase in the exception
                    // message. Any other message gets the generic log line.
                    if (ex.Message.Contains("无法加载 DLL"))
                    {
                        LogAsyncWriter.Default.Error("请将SDK相关DLL放入bin对应的x86或x64下的文件夹中!", "InitEngines");
                    }
                    else
                    {
                        LogAsyncWriter.Default.Error("激活SDK失败,请先检查依赖环境及SDK的平台、版本是否正确!", "InitEngines");
                    }
                    return;
                }


                DetectionMode detectMode;
                ASF_OrientPriority imgOrientPriority, videoOrientPriority;
                int detectFaceScaleVal, combinedMask;
                int detectFaceMaxNum;

                //图片
                detectMode = DetectionMode.ASF_DETECT_MODE_IMAGE;
                imgOrientPriority = ASF_OrientPriority.ASF_OP_ALL_OUT;
                videoOrientPriority = ASF_OrientPriority.ASF_OP_ALL_OUT;
                // 16 is the engine's face scale value (how small a face it still finds); at most one
                // face is detected.
                detectFaceScaleVal = 16;
                detectFaceMaxNum = 1;
                // All three engines share the same scale value and face limit. Only the detection
                // mode and the mask change between them.
                combinedMask = 61;
                //初始化引擎，下载模型的时候需要选择对应的模型版本  
                if (!imageEngine.GetEngineStatus())
                {
                    // Only engines that are not yet running are initialised, so a repeated call
                    // leaves running engines untouched.
                    retCode = imageEngine.ASFInitEngine(detectMode, imgOrientPriority, detectFaceScaleVal, detectFaceMaxNum, combinedMask);
                    if (retCode != 0)
                    {
                        LogAsyncWriter.Default.Error("初始化图片处理引擎失败:" + retCode.ToString(), "InitEngines");
                        return;
                    }

                }



                //视频
                detectMode = DetectionMode.ASF_DETECT_MODE_VIDEO;
                // This engine is used only for face detection in Paint.
                combinedMask = 5;
                //初始化引擎，下载模型的时候需要选择对应的模型版本  
                if (!videoEngine.GetEngineStatus())
                {
                    retCode = videoEngine.ASFInitEngine(detectMode, videoOrientPriority, detectFaceScaleVal, detectFaceMaxNum, combinedMask);
                    if (retCode != 0)
                    {
                        LogAsyncWriter.Default.Error("初始化视频引擎失败:" + retCode.ToString(), "InitEngines");
                        return;
                    }
                }

                //视频RGB
                combinedMask = 133;
                // This engine serves the liveness checks, feature extraction and comparisons in
                // the worker loops. Its liveness thresholds are set only right after its own
                // successful init.
                if (!videoRGBImageEngine.GetEngineStatus())
                {
                    retCode = videoRGBImageEngine.ASFInitEngine(detectMode, videoOrientPriority, detectFaceScaleVal, detectFaceMaxNum, combinedMask);
                    if (retCode != 0)
                    {
                        LogAsyncWriter.Default.Error("初始化RGB视频引擎失败:" + retCode.ToString(), "InitEngines");
                        return;
                    }
                    //设置活体阀值：建议单目RGB活体阀值控制在0.6~0.9，该值越大，识别率越高，误识率越低
                    videoRGBImageEngine.ASFSetLivenessParam(0.85f, 0.7f);
                }

            }
            catch (Exception ex)
            {
                LogAsyncWriter.Default.Error(ex, "InitEngines");
            }
        }


        /// <summary>
        /// 初始化摄像头
        /// </summary>

        private static void InitVideo()
        {
            // Lists the video input devices again on each call, so a camera connected later is
            // found when the start button is pressed. With no camera the start button is disabled
            // and the countdown label hidden.
            try
            {
                //填充本机摄像头列表
                filterInfoCollection = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                btnStartVideo.Enabled = filterInfoCollection.Count != 0;
                lab_timerInfo.Visible = filterInfoCollection.Count != 0;
            }
            catch (Exception ex)
            {
                LogAsyncWriter.Default.Error(ex, "摄像头初始化失败");
            }
        }

        /// <summary>
        /// Queues a loop that every 200 ms clones the current frame and runs an RGB liveness check
        /// on each tracked face that still has attempts left. A live result sets
        /// IsVideoRGBLiveness, which releases the match loop, and uses up that face's attempts.
        /// Otherwise the count rises by one per pass until it reaches liveMatchTime. The loop
        /// returns only when exitVideoRGBLiveness is set.
        /// </summary>
        private static void videoRGBLiveness()
        {
            ThreadPool.QueueUserWorkItem(delegate (Object a)
            {
                while (true)
                {
                    // The sleep comes before the exit check, so a stop takes effect within about
                    // 200 ms.
                    System.Threading.Thread.Sleep(200);
                    if (exitVideoRGBLiveness)
                        return;

                    //RGB人脸追踪单位为空 或 没有人脸，直接退出
                    if (rgbLivenessTryDict.GetDictCount() <= 0) continue;
                    try
                    {
                        //RGB画面队列为空,复位属性
                        if (rgbVideoBitmap == null) continue;

                        //复制一份人脸追踪ID集合
                        List<int> _faceTrackKeys = new List<int>();
                        // The keys are copied first because Paint adds and removes entries on the
                        // UI thread while this loop walks them. Each key is checked again before
                        // use.
                        _faceTrackKeys.AddRange(rgbLivenessTryDict.GetAllElement().Keys);
                        foreach (int _faceTrackID in _faceTrackKeys)
                        {
                            if (!rgbLivenessTryDict.ContainsKey(_faceTrackID)) continue;
                            int livenessTryCount = rgbLivenessTryDict.GetElementByKey(_faceTrackID);

                            //该人员特征已被抓取则不再抓取
                            if (livenessTryCount >= liveMatchTime) continue;
                            // A counter whose track unit is gone is skipped here. The next Paint
                            // refresh drops the counter.
                            if (!trackRGBUnitDict.ContainsKey(_faceTrackID)) continue;
                            #region NoteThat

                            //此处将活体设置为“未知”状态，这样添加新的人严重依赖于活体检测
                            //如果不根据活体成功与否 进行禁止新增特征 则活体容易受攻击 而导致新增错误的人员
                            //后续业务逻辑需根据 用户操作习惯 设置跳过活体检测 或 等待一段时间再检测的情况
                            //如果此处不进行活体检测状态的重置，则相当于活体检测仅执行了一次，第一次执行成功后续则不再执行

                            #endregion
                            IsVideoRGBLiveness = false;

                            // The attempt is counted before the check runs, so a check that fails
                            // or throws still uses one of the liveMatchTime tries.
                            livenessTryCount++;

                            FaceTrackUnit faceUnit = trackRGBUnitDict.GetElementByKey(_faceTrackID);

                            // Rectangle and orientation come from the last Paint that saw this
                            // track ID, not from the frame cloned below.
                            SingleFaceInfo faceInfo = new SingleFaceInfo();
                            faceInfo.faceID = _faceTrackID;
                            faceInfo.faceOrient = faceUnit.FaceOrient;
                            faceInfo.faceRect = faceUnit.Rect;
                            Bitmap capturedImg = null;
                            try
                            {
                                int retCodeLiveness = -1;
                                // If the frame is gone, break leaves the loop over all faces, not
                                // just this one. The finally still stores the count.
                                lock (rgbVideoImageLocker)
                                {
                                    //判断图片合规性
                                    if (rgbVideoBitmap == null) break;
                                    capturedImg = (Bitmap)rgbVideoBitmap.Clone();
                                }
                                // 检测单目摄像头的连续帧中人脸的活体属性
                                LivenessInfo rgbLivenessInfo = FaceUtil.LivenessInfo_RGB(videoRGBImageEngine, capturedImg, faceInfo, out retCodeLiveness);
                                // The result is stored only if the track still exists after the
                                // check. The check is given a single face, so its first result is
                                // read.
                                if (retCodeLiveness == 0 && rgbLivenessInfo.num > 0 && trackRGBUnitDict.ContainsKey(_faceTrackID))
                                {
                                    //RGB人脸结果设置
                                    trackRGBUnitDict.GetElementByKey(_faceTrackID).RgbLiveness = rgbLivenessInfo.isLive[0];
                                    //二次判断避免重复处理
                                    if (rgbLivenessInfo.isLive[0] == 1)
                                    {
                                        // One live face is enough to release the match loop. A
                                        // count of liveMatchTime stops further checks for this
                                        // face until its counter is dropped.
                                        IsVideoRGBLiveness = true;
                                        livenessTryCount = liveMatchTime;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                //do nothing
                            }
                            finally
                            {
                                // The clone belongs to this thread and is disposed here. The
                                // counter is written back whether or not the check succeeded.
                                if (capturedImg != null) capturedImg.Dispose();
                                rgbLivenessTryDict.UpdateDictionaryElement(_faceTrackID, livenessTryCount);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        //do nothing
                    }
                }
            });
        }
        /// <summary>
        /// Queues the matching loop. It idles until the liveness loop reports a live face, then
        /// sleeps five seconds once per session. After that, every 200 ms it extracts a feature
        /// from a clone of the current frame for each tracked face and compares it with
        /// leftImageFeatureList. A match stores the index and similarity on the track and closes
        /// the camera. In verification mode it then calls VerifySuccessAction from this pool
        /// thread.
        /// </summary>
        private static void videoRGBFR()
        {
            // The count is read on the calling thread before the work is queued, so it holds the
            // value of the start that queued this loop.
            int run = videoRGBRun;
            ThreadPool.QueueUserWorkItem(delegate (Object a)
            {
                while (true)
                {
                    System.Threading.Thread.Sleep(200);
                    if (exitVideoRGBFR || run != videoRGBRun)
                        return;

                    //没有摄像头有活体,直接退出
                    if (!IsVideoRGBLiveness) continue;

                    //休眠5秒
                    if (!IsExtractFeatureSleep)
                    {
                        // For example, liveness found at t = 0 s gives the first feature attempt
                        // at about 5 s. The exit checks run again after the sleep because the
                        // camera may have been closed meanwhile.
                        System.Threading.Thread.Sleep(5000);
                        if (exitVideoRGBFR || run != videoRGBRun) return;
                        IsExtractFeatureSleep = true;
                    }

                    //RGB人脸追踪单位为空 或 没有人脸，直接退出
                    if (rgbFeatureTryDict.GetDictCount() <= 0) continue;
                    //算法检测人脸为空，直接退出
                    if (leftImageFeatureList.Count <= 0) continue;

                    // In photo mode leftImageFeatureList is empty, so this loop never gets past
                    // the check above, and capture is left to the photo button.
                    try
                    {
                        //RGB画面队列为空,复位属性
                        if (rgbVideoBitmap == null) continue;

                        //复制一份人脸追踪ID集合
                        List<int> _faceTrackKeys = new List<int>();
                        // The keys are copied for the same reason as in the liveness loop: Paint
                        // changes the dictionary on the UI thread.
                        _faceTrackKeys.AddRange(rgbFeatureTryDict.GetAllElement().Keys);
                        foreach (int _faceTrackID in _faceTrackKeys)
                        {
                            if (!rgbFeatureTryDict.ContainsKey(_faceTrackID)) continue;
                            int matchTryCount = rgbFeatureTryDict.GetElementByKey(_faceTrackID);

                            //该人员特征已被抓取则不再抓取
                            if (matchTryCount >= frMatchTime) continue;
                            if (!trackRGBUnitDict.ContainsKey(_faceTrackID)) continue;

                            FaceTrackUnit trackUnit = trackRGBUnitDict.GetElementByKey(_faceTrackID);
                            // The attempt is counted before extraction, so each pass uses one of
                            // the frMatchTime attempts whatever happens.
                            matchTryCount++;

                            // pid stays -1 and similarity 0 unless a comparison finds a match.
                            int pid = -1;
                            float similarity = 0;
                            SingleFaceInfo faceInfo = new SingleFaceInfo();
                            faceInfo.faceID = _faceTrackID;
                            faceInfo.faceOrient = trackUnit.FaceOrient;
                            faceInfo.faceRect = trackUnit.Rect;
                            Bitmap capturedImg = null;
                            try
                            {
                                // A missing frame, or a feature of size zero just below, breaks
                                // out of the pass over all faces. The next pass starts 200 ms
                                // later.
                                lock (rgbVideoImageLocker)
                                {
                                    //判断图片合规性
                                    if (rgbVideoBitmap == null) break;
                                    capturedImg = (Bitmap)rgbVideoBitmap.Clone();

                                }
                                //提取人脸特征
                                FaceFeature targetFaceFeature = FaceUtil.ExtractFeature(videoRGBImageEngine, capturedImg, faceInfo);

                                //判断图片合规性
                                if (targetFaceFeature.featureSize <= 0) break;

                                //比对操作
                                pid = compareFeature(targetFaceFeature, out similarity);
                                //pid > -1 时匹配成功
                                if (trackRGBUnitDict.ContainsKey(_faceTrackID))
                                {
                                    //触发RGB人脸匹配结果
                                    trackRGBUnitDict.GetElementByKey(_faceTrackID).SetFaceIndexAndSimilarity(pid, similarity.ToString("#0.00"));

                                    //人脸匹配成功，关闭摄像头并通知认证成功
                                    if (pid > -1)
                                    {
                                        //成功后不再抓取
                                        matchTryCount = frMatchTime;
                                        // CloseVideo sets exitVideoRGBFR, so this loop ends at its
                                        // next check while the rest of this pass still runs.
                                        // CloseVideo's form.Invoke blocks this pool thread until
                                        // the UI thread has run the UI part.
                                        CloseVideo();
                                        // The success callback runs about a second after the
                                        // close.
                                        System.Threading.Thread.Sleep(1000);
                                        if (IsVerify)
                                        {
                                            LogAsyncWriter.Default.Info("人脸识别成功", "ThreadPool.QueueUserWorkItem");
                                            // Runs on this pool thread. A handler that touches
                                            // controls has to marshal to the UI thread itself.
                                            VerifySuccessAction();
                                            
                                        }
                                        
                                    }
                                }

                                #region NoteThat

                                //针对某一特征有匹配失败的可能，通过多匹配几次的方式，提升成功率，因此在下一次循环开始之前，将该特征设置为待匹配状态.
                                //因为已解决了毫秒级的人脸丢失，因此该问题影响程度极低.

                                #endregion


                            }
                            catch (Exception ex)
                            {
                                // A failure for one face is logged, and the loop goes on with the
                                // next key.
                                LogAsyncWriter.Default.Error(ex, "videoRGBFR");
                            }
                            finally
                            {
                                if (capturedImg != null) capturedImg.Dispose();
                                // The count is written back in every case; after a match it equals
                                // frMatchTime.
                                rgbFeatureTryDict.UpdateDictionaryElement(_faceTrackID, matchTryCount);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        //do nothing
                    }
                }
            });
        }

        /// <summary>
        /// 采集图像数据与人员库图像数据比对
        /// </summary>
        /// <param name="feature">人脸特征</param>
        /// <param name="similarity">相似度</param>
        /// <returns>返回匹配的ID编号，匹配失败返回-1</returns>
        private static int compareFeature(FaceFeature feature, out float similarity)
        {
            // Compares the feature with each stored feature in order and returns the index of the
            // first whose similarity is 0.9 or more. The out value then holds that score; with no
            // match it holds the score of the last comparison. For example, one stored feature
            // scoring 0.93 gives pid 0 and similarity 0.93, while 0.88 gives -1 and 0.88. A null
            // or empty list, or an exception, returns -1.
            int pid = -1;
            similarity = 0;
            try
            {
                //leftImageFeatureList是待识别人脸的人脸特征值，WARNING:：对比比较器默认类型须与入库保持一致，入库若是VIDEO 则比对对象为视频流中摄取的VIDEO特征值
                if (leftImageFeatureList != null && leftImageFeatureList.Count > 0)
                {
                    //遍历人脸特征，每循环一次比对前端摄像头RGB引擎摄取的人脸特征与leftImageFeatureList中的特征值
                    for (int j = 0; j < leftImageFeatureList.Count; j++)
                    {
                        //人脸特征比对-人证合一，比对成功则直接返回
                        videoRGBImageEngine.ASFFaceFeatureCompare(feature, leftImageFeatureList[j], out similarity, ASF_CompareModel.ASF_LIFE_PHOTO);
                        // 人证对比阈值
                        // 如果相似度大于threshold（默认：0.9）则认为是同一个人
                        if (similarity >= 0.9f)
                        {
                            pid = j;
                            break;
                        }
                    }

                }
            }
            catch (Exception)
            {
            }
            return pid;
        }

        /// <summary>
        /// 视频窗口绘制识别结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void videoSource_Paint(object sender, PaintEventArgs e)
        {
            // Runs on the UI thread at every repaint of the player. It stores the current frame,
            // detects faces on a clone with videoEngine, draws a box for each face coloured by its
            // track state, and keeps the three dictionaries in step with the faces in this frame.
            // Exceptions are swallowed, so a failing frame does not escape the paint handler.
            try
            {
                // Nothing is grabbed while the player is stopped, so rgbVideoBitmap keeps the last
                // frame after a stop.
                if (!rgbVideoSource.IsRunning)
                {
                    return;
                }
                //获取可见光当时视频流的帧
                lock (rgbVideoImageLocker)
                {
                    // The latest frame is swapped in under the lock, because both worker threads
                    // clone it from their own threads. The previous frame is disposed here.
                    if (rgbVideoBitmap != null) rgbVideoBitmap.Dispose();
                    rgbVideoBitmap = rgbVideoSource.GetCurrentVideoFrame();
                }
                Bitmap _targetRGBVideoBitmap = null;
                try
                {
                    // A second clone gives detection its own bitmap, so the worker loops can clone
                    // the shared frame at the same time.
                    lock (rgbVideoImageLocker)
                    {
                        if (rgbVideoBitmap == null) return;
                        _targetRGBVideoBitmap = (Bitmap)rgbVideoBitmap.Clone();
                    }

                    //判断图片合规性
                    if (_targetRGBVideoBitmap == null) return;

                    //bitmap人脸检测
                    ArcFaceSDK.Entity.MultiFaceInfo multiFaceInfo = FaceUtil.DetectFace(videoEngine, _targetRGBVideoBitmap);

                    // Exactly one face is required. With none or several, the track units are
                    // cleared and nothing is drawn, but the try counters stay as they are because
                    // the refresh below is skipped.
                    if (multiFaceInfo.faceNum != 1)
                    {
                        trackRGBUnitDict.ClearAllElement();
                        return;
                    }

                    Graphics g = e.Graphics;
                    // These factors map bitmap coordinates onto the control. For example, a 640 px
                    // wide frame in a 320 px wide player gives scaleX 0.5, so a face with left 200
                    // and right 300 is drawn at x 100 with width 50.
                    float scaleX = rgbVideoSource.Width * 1.0f / _targetRGBVideoBitmap.Width;
                    float scaleY = rgbVideoSource.Height * 1.0f / _targetRGBVideoBitmap.Height;
                    List<int> _faceTrackKeys = new List<int>();

                    for (int t = 0; t < multiFaceInfo.faceNum; t++)
                    {
                        //RGB人脸数据处理
                        MRECT faceRect = multiFaceInfo.faceRects[t];
                        float x = faceRect.left * scaleX;
                        float rwidth = faceRect.right * scaleX - x;
                        float y = faceRect.top * scaleY;
                        float rheight = faceRect.bottom * scaleY - y;
                        int rgb_trackID = multiFaceInfo.faceID[t];

                        // The lookup comes before the track is created below, so a face seen for
                        // the first time gets a plain red box.
                        FaceTrackUnit faceTrackUnit = trackRGBUnitDict.GetElementByKey(rgb_trackID);

                        lock (rgbVideoImageLocker)
                        using (Pen p = new Pen(Color.Red, 1.0f))
                        {
                            if (faceTrackUnit != null)
                            {
                                // The box is green once CertifySuccess reports success for the
                                // track and red otherwise. The label is drawn 15 px above the box,
                                // and only when the box starts inside the control, with x and y
                                // above 0.
                                p.Color = faceTrackUnit.CertifySuccess() ? Color.Green : Color.Red;
                                g.DrawRectangle(p, x, y, rwidth, rheight);
                                if (!string.IsNullOrWhiteSpace(faceTrackUnit.GetCombineMessageV2()) && x > 0 && y > 0)
                                {
                                    g.DrawString(faceTrackUnit.GetCombineMessageV2(), font, faceTrackUnit.CertifySuccess() ? greenBrush : redBrush, x, y - 15);
                                }
                            }
                            else
                            {
                                g.DrawRectangle(p, x, y, rwidth, rheight);
                            }
                        }

                        // Negative track IDs are drawn but never tracked, so the refresh below
                        // also drops any entries they had.
                        if (rgb_trackID < 0) continue;

                        // New track IDs start with zero attempts in both counters. Existing counts
                        // are kept, so a face that stays in view keeps the attempts it has used.
                        if (!rgbFeatureTryDict.ContainsKey(rgb_trackID))
                            rgbFeatureTryDict.AddDictionaryElement(rgb_trackID, 0);
                        if (!rgbLivenessTryDict.ContainsKey(rgb_trackID))
                            rgbLivenessTryDict.AddDictionaryElement(rgb_trackID, 0);

                        //更新或重置追踪器
                        if (trackRGBUnitDict.ContainsKey(rgb_trackID))
                        {
                            // Known tracks get the latest rectangle and orientation, which the
                            // worker loops copy into their SingleFaceInfo.
                            trackRGBUnitDict.GetElementByKey(rgb_trackID).Rect = faceRect;
                            trackRGBUnitDict.GetElementByKey(rgb_trackID).FaceOrient = multiFaceInfo.faceOrients[t];

                        }
                        else
                        {
                            trackRGBUnitDict.AddDictionaryElement(rgb_trackID,
                                new FaceTrackUnit(rgb_trackID, faceRect, multiFaceInfo.faceOrients[t]));
                        }
                        _faceTrackKeys.Add(rgb_trackID);
                    }

                    //更新追踪器，移除本帧未出现的人脸
                    rgbFeatureTryDict.RefreshElements(_faceTrackKeys);
                    // Only IDs seen in this frame are kept. A face that leaves the view loses its
                    // counters and track unit, and it starts again from zero if it returns.
                    rgbLivenessTryDict.RefreshElements(_faceTrackKeys);
                    trackRGBUnitDict.RefreshElements(_faceTrackKeys);
                }
                catch
                {
                    //do nothing
                }
                finally
                {
                    // The detection clone is disposed here. The shared frame is disposed only when
                    // the next paint replaces it.
                    if (_targetRGBVideoBitmap != null) _targetRGBVideoBitmap.Dispose();
                }
            }
            catch (Exception)
            {
                //do nothing
            }
        }

        /// <summary>
        /// 视频流程结束后调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="reason"></param>
        private static void videoSource_PlayingFinished(object sender, ReasonToFinishPlaying reason)
        {
            // Stops both worker loops when the player reports the end of playback, whatever the
            // reason. It does not reset the dictionaries or flags; CloseVideo does that.
            try
            {
                // This static setting turns off the cross-thread check for every control in the
                // process, not only these.
                Control.CheckForIllegalCrossThreadCalls = false;
                exitVideoRGBFR = true;
                exitVideoRGBLiveness = true;
            }
            catch (Exception)
            {
                //do nothing
            }
        }
        /// <summary>
        /// 检测图片大小，过大的图片需要压缩 否则报错:image width larger than integer multiple of 4
        /// </summary>
        /// <param name="image"></param>
        private static void CheckImageWidthAndHeight(ref Image image)
        {
            // Scales the image down when either side exceeds 1536 px and replaces the caller's
            // reference through ref. For example, a 1920x1080 image exceeds the width and is
            // passed to ScaleImage with 1536 by 1536. A null image, or a scaling failure, leaves
            // the reference unchanged.
            if (image == null) return;
            try
            {
                if (image.Width > maxWidth || image.Height > maxHeight)
                {
                    image = ImageUtil.ScaleImage(image, maxWidth, maxHeight);
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }
        /// <summary>
        /// Replaces the comparison list with the single given feature. The finally runs even if
        /// clearing or adding throws. If the list ends up empty, it shows the failure text and
        /// disables the start button through form.Invoke.
        /// </summary>
        private static void ChooseMultiImg(FaceFeature feature)
        {
            try
            {
                leftImageFeatureList.Clear();
                if (feature != null) leftImageFeatureList.Add(feature);

            }
            finally
            {
                if (leftImageFeatureList.Count.Equals(0))
                {
                    form.Invoke(new Action(() =>
                    {
                        lab_msg.Text = "认证人脸图片注册失败，无法开启摄像头！";
                        lab_msg.Visible = true;
                        btnStartVideo.Enabled = false;
                    }));
                }
            }
        }


        /// <summary>
        /// Opens the configured camera, falling back to the first one when the index is past the
        /// end of the list, and picks a resolution. Among modes of at least 640x480 it takes the
        /// last in descending width-then-height order, which is the smallest that qualifies; if
        /// none qualify, it takes the largest mode. For example, 1920x1080, 1280x720 and 640x480
        /// give 640x480, while 320x240 and 160x120 give 320x240.
        /// </summary>
        private static VideoCaptureDevice SetRgbDeviceVideo()
        {
            int cameraCount = filterInfoCollection.Count;
            rgbDeviceVideo = new VideoCaptureDevice(filterInfoCollection[rgbCameraIndex < cameraCount ? rgbCameraIndex : 0].MonikerString);//连接摄像头。 
            var minWidth = 640;
            var minHeight = 480;
            //资源占用严重导致为内存溢出(OOM)，所以需要对摄像头的分辨率做限制
            if (rgbDeviceVideo.VideoCapabilities.OrderByDescending(a => a.FrameSize.Width).ThenByDescending(a => a.FrameSize.Height)
                                                .Where(a => a.FrameSize.Width >= minWidth && a.FrameSize.Height >= minHeight).Count() > 0)
            {
                rgbDeviceVideo.VideoResolution = rgbDeviceVideo.VideoCapabilities.OrderByDescending(a => a.FrameSize.Width).ThenByDescending(a => a.FrameSize.Height)
                                                        .Where(a => a.FrameSize.Width >= minWidth && a.FrameSize.Height >= minHeight).Last();
            }
            else
            {
                // With no reported capabilities First throws, and the start button handler's catch
                // logs it.
                rgbDeviceVideo.VideoResolution = rgbDeviceVideo.VideoCapabilities.OrderByDescending(a => a.FrameSize.Width).ThenByDescending(a => a.FrameSize.Height)
                                                      .First();
            }
            return rgbDeviceVideo;
        }

        /// <summary>
        /// 个人信息认证-定时器
        /// </summary>
        /// <param name="myObject"></param>
        /// <param name="myEventArgs"></param>
        private static void HandleTime(Object myObject, EventArgs myEventArgs)
        {
            // Ticks once a second while the camera is open. Each tick adds one until TimerTime
            // reaches TimerTimeMax, and the next tick closes the camera and reports failure. With
            // a maximum of 60, the label reads 59S after the first tick and 0S after the sixtieth,
            // and the sixty-first tick closes the camera about 61 s after the start.
            if (TimerTime >= TimerTimeMax)
            {
                //触发定时操作
                lab_timerInfo.Text = "";
                // CloseVideo stops the timer and zeroes TimerTime, so this branch runs once per
                // session.
                CloseVideo();
                lab_msg.Text = "人脸识别失败，请检查是否本人或请重新开启摄像头！";
                lab_msg.Visible = true;
            }
            else
            {
                TimerTime = TimerTime + 1;
                //将时间显示出来
                lab_timerInfo.Text = (TimerTimeMax - TimerTime).ToString() + "S";
            }
        }
        /// <summary>
        /// Ends a camera session from either thread. It clears the track data, raises both exit
        /// flags and resets the liveness and sleep flags directly. Through form.Invoke it then
        /// stops the player, restores the picture box, caption and labels, and stops and zeroes the
        /// timer. Errors from the UI part are ignored, and a full garbage collection runs on every
        /// call.
        /// </summary>
        private static void CloseVideo()
        {
            // Logs the current TimerTime value before the invoked block below resets it.
            LogAsyncWriter.Default.Info(string.Format("扫脸剩余时间{0}", TimerTime), "关闭摄像头");

            //清理追踪器
            trackRGBUnitDict.ClearAllElement();
            rgbFeatureTryDict.ClearAllElement();
            rgbLivenessTryDict.ClearAllElement();
            //设置退出人脸抓取状态
            exitVideoRGBFR = true;
            exitVideoRGBLiveness = true;

            //恢复变量初始状态
            IsVideoRGBLiveness = false;
            IsExtractFeatureSleep = false;
            try
            {
                // Invoke blocks a calling pool thread until the UI thread has run the block.
                // Called from the UI thread, it runs the block straight away.
                form.Invoke(new Action(() =>
                {
                    //关闭摄像头
                    if (rgbVideoSource.IsRunning)
                    {
                        //onPlayingFinished会自动调用pausePlaying,再次pausePlaying会出现Index was outside the bounds of the array 错误
                        rgbVideoSource.SignalToStop();
                        // SignalToStop only asks the player to stop and does not wait for it.
                        rgbVideoSource.Hide();
                    }

                    //恢复显示图片控件
                    if (pictureBox != null)
                    {
                        pictureBox.Visible = true;
                    }

                    // Restoring the caption also tells btnPhoto_Click that the camera is closed,
                    // since that handler checks the caption text.
                    btnStartVideo.Text = startButtonText;
                    lab_msg.Visible = true;
                    lab_timerInfo.Visible = false;

                    //停止定时器
                    if (timerGetTime != null)
                    {
                        timerGetTime.Stop();
                        TimerTime = 0;
                    }
                }));

            }
            catch (Exception)
            {
            }
            finally
            {
                //GC
                GC.Collect();
            }

        }

        /// <summary>
        /// Toggles the camera. In verification mode without a reference feature it refuses.
        /// Otherwise it refreshes the camera list, then either closes a running session or starts a
        /// new one in this order: timer, player, device, cleared exit flags, bumped run count, then
        /// both worker loops. The finally re-enables the button two seconds after every press.
        /// </summary>
        private static async void btnStartVideo_Click(object sender, EventArgs e)
        {
            try
            {
                if (IsVerify && leftImageFeatureList.Count <= 0)
                {
                    form.ShowErrorDialog("认证人脸图片注册失败，无法开启摄像头！");
                    lab_msg.Text = "认证人脸图片注册失败，无法开启摄像头！";
                    lab_msg.Visible = true;
                    return;
                }
                lab_msg.Visible = true;
                lab_msg.Text = "拍照过程请直视摄像头，不要遮挡五官";

                // InitVideo enables the button when a camera exists; it is disabled again just
                // below.
                InitVideo();
                //检查摄像头是否打开，没有的话会造成系统异常，闪退
                if (filterInfoCollection.Count == 0)
                {
                    form.ShowErrorDialog("未检测到摄像头，请确保已安装摄像头或驱动!");
                    return;
                }

                btnStartVideo.Enabled = false;

                // The player's running state decides which way the toggle goes, not the button
                // caption.
                if (rgbVideoSource.IsRunning)
                {
                    //关闭已打开的摄像头
                    CloseVideo();

                }
                else
                {
                    //重启定时器
                    if (timerGetTime != null)
                    {
                        // Start and the reset both run on the UI thread, so no tick can fall
                        // between them.
                        timerGetTime.Start();
                        TimerTime = 0;
                    }

                    rgbVideoSource.Show();
                    btnStartVideo.Text = "关闭摄像头";

                    //开启可见光摄像头识别采集
                    rgbVideoSource.VideoSource = SetRgbDeviceVideo();
                    // The exit flags are cleared and videoRGBRun bumped before the loops are
                    // queued, so the new loops start in the running state, and an older match loop
                    // that wakes later sees the changed count.
                    rgbVideoSource.Start();
                    //重置退出线程状态
                    exitVideoRGBFR = false;
                    exitVideoRGBLiveness = false;
                    videoRGBRun++;
                    //启动线程
                    videoRGBLiveness();
                    videoRGBFR();

                    //触发页面控制
                    form.BeginInvoke(new Action(() =>
                    {

                        //隐藏图片控件
                        if (pictureBox != null)
                        {
                            // Queued with BeginInvoke, so the picture box is hidden after this
                            // handler returns to the message loop.
                            pictureBox.Visible = false;
                        }

                    }));

                }


            }
            catch (Exception ex)
            {
                LogAsyncWriter.Default.Error(ex, "打开摄像头");
            }
            finally
            {

                // The await resumes on the UI thread, so the button is re-enabled there.
                await Task.Delay(2000);
                btnStartVideo.Enabled = true;
            }
        }
        /// <summary>
        /// Takes a photo from the running camera. It copies the current frame under the lock and
        /// runs ExtractFeature with cropping on. On success it closes the camera and passes the
        /// image and feature to PhotoSuccessAction; on failure it shows the error text. With no
        /// frame yet, or no callback, it does nothing. The button is re-enabled half a second after
        /// each press.
        /// </summary>
        private static async void btnPhoto_Click(object sender, EventArgs e)
        {
            try
            {
                btnPhoto.Enabled = false;

                //开关摄像头，用于获取建档照片
                if (btnStartVideo.Text == "关闭摄像头")
                {
                    if (rgbVideoBitmap != null && PhotoSuccessAction != null)
                    {
                        // The workers clone the shared frame and ExtractFeature disposes its image on
                        // failure, so it is given a copy taken under the lock.
                        Bitmap frame;
                        lock (rgbVideoImageLocker) frame = (Bitmap)rgbVideoBitmap.Clone();
                        //获取优化后的图片和特征值
                        (Image img, FaceFeature feature, string errMsg) = ExtractFeature(frame, true, false);
                        if (img != null)
                        {
                            // The camera is closed before the callback, so the callback runs after
                            // the session has ended.
                            CloseVideo();
                            PhotoSuccessAction(img, feature);
                        }
                        else
                        {
                            form.ShowErrorDialog(errMsg);
                        }
                    }
                }
                else
                {
                    form.ShowErrorDialog("请先点击【开始采集】按钮。");
                }
            }
            catch (Exception)
            {
                //do nothing
            }
            finally
            {
                await Task.Delay(500);
                btnPhoto.Enabled = true;
            }
        }

        /// <summary>
        /// 提取特征
        /// </summary>
        /// <param name="_image">图片</param>
        /// <param name="IsCur">是否截图</param>
        /// <param name="IsDrawFaceFrame">是否绘制人脸框</param>
        /// <returns></returns>
        public static (Image img, FaceFeature feature, string errMsg) ExtractFeature(Object _image, bool IsCur = false, bool IsDrawFaceFrame = false)
        {
            // Takes a file path, an Image or a Bitmap and returns the image, its feature and a
            // message. On failure the image and feature are null, and only the message says why.
            // The image is shrunk to at most 1536 px per side, narrowed to a width that is a
            // multiple of 4, and run through the still-image engine. It can then be outlined and
            // cropped around the first face with a 100 px margin.
            try
            {
                // The type test is exact, so Image subclasses other than Bitmap get the type
                // error.
                if (_image.GetType() != typeof(string) && _image.GetType() != typeof(Image) && _image.GetType() != typeof(Bitmap))
                    return (null, null, "数据类型错误！");
                // A string is read from that file path through ImageUtil.ReadFromFile. A passed-in
                // image is used as the caller's own object.
                Image image = _image.GetType() == typeof(string) ? ImageUtil.ReadFromFile(_image.ToString()) : (Image)_image;
                if (image == null) return (null, null, "读取图片对象失败！");
                // For example, a width of 642 px after the size check is rescaled to 640 px, since
                // 642 % 4 is 2.
                try
                {
                    //人脸识别要求图片宽高4字节对齐，摄像头图片过大导致报错，对拍照的图片进行缩放
                    CheckImageWidthAndHeight(ref image);
                }
                catch (Exception)
                {
                    return (null, null, "校验图片宽高失败！");
                }

                //非4整除的自动裁切以便
                if (image.Width % 4 != 0) image = ImageUtil.ScaleImage(image, image.Width - image.Width % 4, image.Height);
                // 特征提取测试
                int retCode = -1;

                //人脸特征检测
                FaceFeature targetFaceFeature = FaceUtil.ExtractFeature(imageEngine, image, out SingleFaceInfo faceInfo, ref retCode, out ArcFaceSDK.Entity.MultiFaceInfo multiFaceInfo);
                // Success needs a zero return code, a non-empty feature and at least one detected
                // face. After this only the first face's rectangle is used.
                if (retCode != 0 || targetFaceFeature.featureSize.Equals(0) || multiFaceInfo.faceNum.Equals(0))
                {
                    // For a passed-in Image or Bitmap this disposes the caller's object, unless
                    // scaling has already replaced it.
                    if (image != null) image.Dispose();
                    return (null, null, "检测人脸特征失败！");
                }

                MRECT rect = multiFaceInfo.faceRects[0];
                if (IsDrawFaceFrame)
                {
                    // The box uses image pixels, not control coordinates, because it is drawn on
                    // the image itself.
                    float x = rect.left;
                    float rwidth = rect.right - x;
                    float y = rect.top;
                    float rheight = rect.bottom - y;

                    Graphics g = Graphics.FromImage(image);
                    lock (rgbVideoImageLocker)
                    {
                        Pen p = new Pen(Color.Red, 1.0f);
                        g.DrawRectangle(p, x, y, rwidth, rheight);
                    }
                }

                if (IsCur)
                {
                    // For example, a face with left 300, top 200, right 500 and bottom 450 passes
                    // 200, 100, 600 and 550. How a margin past the image edge is handled is up to
                    // ImageUtil.CutImage.
                    image = ImageUtil.CutImage(image, rect.left - 100, rect.top - 100, rect.right + 100, rect.bottom + 100);
                }

                // The feature was extracted from the uncropped image, so it still describes the
                // face found before any crop.
                return (image, targetFaceFeature, "检测成功");
            }
            catch (Exception)
            {
                // Any other exception returns a null image and feature with a generic message.
                return (null, null, "检测失败");
            }

        }

    }
}

/*
 * Runs a camera screen that either checks a live face against one stored face feature or takes a
 * photo and pulls a face feature from it, with all state held in static fields. The static
 * constructor activates the face SDK, sets up three engines and starts a one-second countdown
 * timer in the stopped state. Init binds the caller's controls and callbacks; in verify mode it
 * also loads the reference feature. The video player's Paint handler refreshes the shared frame
 * under a lock, detects faces and keeps per-track dictionaries. When the camera starts, two
 * thread-pool loops read those dictionaries: one checks liveness, and the other, once liveness
 * passes, compares features and ends the session on a match. CloseVideo clears the tracking state,
 * signals both loops to exit, stops the camera and resets the countdown.
 */
using AForge.Controls;
using AForge.Video;
using AForge.Video.DirectShow;
using ArcFaceSDK;
using ArcFaceSDK.ArcSoftFace.Entity;
using ArcFaceSDK.ArcSoftFace.Utils;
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

namespace ExpertFaceLib.Core
{
    /// <summary>
    /// Every member is static, so one camera screen at a time shares the engines, the current
    /// frame, the track dictionaries and the bound controls; calling Init again rebinds them to new
    /// controls.
    /// </summary>
    public class PhotographCore
    {
        //本类是个静态工具类，所以所有的参数都赋予默认值
        private static bool IsVerify = false;
        /// <summary>
        /// Reference feature that ChooseMultiImg puts into leftImageFeatureList; it is only used
        /// when IsVerify is true.
        /// </summary>
        private static FaceFeature feature;
        private static PictureBox pictureBox;
        private static UIForm form;
        private static VideoSourcePlayer rgbVideoSource;
        private static UIButton btnStartVideo;
        private static UIButton btnPhoto;
        private static UILabel lab_msg;
        /// <summary>
        /// Public so the caller can place it; HandleTime rewrites it every second with the seconds
        /// remaining.
        /// </summary>
        public static UILabel lab_timerInfo;
        /// <summary>
        /// Invoked from the feature-comparison worker thread, not from the UI thread, after a match
        /// in verify mode.
        /// </summary>
        private static Action VerifySuccessAction;
        /// <summary>
        /// Called by btnPhoto_Click with the cropped face image and its feature, after CloseVideo
        /// has run.
        /// </summary>
        private static Action<Image, FaceFeature> PhotoSuccessAction;

        /// <summary>
        /// Captured in Init because btnStartVideo_Click replaces the button text while the camera
        /// runs and CloseVideo must put the original text back.
        /// </summary>
        private static string startButtonText;
        /// <summary>
        /// Seconds elapsed in the current camera session; HandleTime increments it and CloseVideo
        /// or a new start resets it to 0.
        /// </summary>
        static int TimerTime = 0;
        /// <summary>
        /// Countdown length in seconds: the label shows 59S after the first tick and 0S after the
        /// sixtieth, and the next tick closes the camera, so a session lasts about 61 seconds
        /// without a match.
        /// </summary>
        static int TimerTimeMax = 60;
        /// <summary>
        /// A WinForms timer raises Tick on the UI thread, so HandleTime can touch labels directly.
        /// </summary>
        static System.Windows.Forms.Timer timerGetTime = new System.Windows.Forms.Timer();//设置无操作的时间


        /// <summary>
        /// Runs once, before the first use of the class, so engine activation happens only once per
        /// process; a failure there is only logged and is never retried.
        /// </summary>
        static PhotographCore()
        {
            // Engine setup comes before the timer wiring, and an early return inside InitEngines
            // does not stop the timer from being configured.
            InitEngines();
            // Attaching the handler here keeps it to a single subscription no matter how often
            // Init is called.
            timerGetTime.Tick += new EventHandler(HandleTime);
            timerGetTime.Interval = 1000;
            timerGetTime.Enabled = false;
        }

        /// <summary>
        /// Must be called after the dto's controls exist; any exception, such as a null control, is
        /// logged and the remaining bindings are skipped.
        /// </summary>
        public static void Init(PhotographCoreDto dto)
        {
            try
            {
                //初始化成员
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

                // Reading the text through the dto means a missing start button throws here,
                // before any handler is attached.
                startButtonText = dto.btnStartVideo.Text;

                // Enumerates cameras first so the start button is disabled when none is present.
                InitVideo();
                // Paint is where frames are captured and faces tracked, so the worker loops get no
                // data unless the player paints.
                rgbVideoSource.Paint += videoSource_Paint;
                rgbVideoSource.PlayingFinished += videoSource_PlayingFinished;
                btnStartVideo.Click += btnStartVideo_Click;
                form.FormClosing += form_Closing;
                // The photo button is optional; verify-only screens pass none.
                if (btnPhoto != null) btnPhoto.Click += btnPhoto_Click;

                // Clearing both gates makes the comparison loop wait for a fresh liveness pass and
                // repeat its startup pause.
                IsVideoRGBLiveness = false;
                IsExtractFeatureSleep = false;

                // In verify mode the passed feature becomes the only comparison target.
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
                // Logged only, so the screen stays with whatever was bound before the failure.
                LogAsyncWriter.Default.Error(ex, "Init摄像头");
            }
        }


        /// <summary>
        /// 关闭摄像头功能
        /// </summary>
        private static void form_Closing(object sender, FormClosingEventArgs e)
        {
            // Stopping on close also sets the exit flags, so both worker loops end after their
            // next 200 ms sleep.
            CloseVideo();
        }

        /// <summary>
        /// 初始化引擎
        /// </summary>
        private static void InitEngines()
        {
            // Any exception is caught and logged, leaving the engines that were not yet
            // initialized in their unready state.
            try
            {
                //直接获取Constant.cs appid&key
                string appId = Constant.APPID;
                string SDKKEY64 = Constant.SDKKEY64;
                string SDKKEY32 = Constant.SDKKEY32;


                // A configured camera index past the number of devices falls back to device 0 in
                // SetRgbDeviceVideo.
                rgbCameraIndex = Constant.RGB_CAMERA_INDEX;

                // These two values cap the per-track attempts in the comparison and liveness
                // loops.
                frMatchTime = Constant.FR_MATCH_TIME;
                liveMatchTime = Constant.LIVENESS_MATCH_TIME;

                // The SDK key is picked by process bitness, not by the bitness of the OS.
                var is64CPU = Environment.Is64BitProcess;
                // Without an app id or the key for this bitness, no engine is initialized at all.
                if (string.IsNullOrWhiteSpace(appId) || string.IsNullOrWhiteSpace(is64CPU ? SDKKEY64 : SDKKEY32))
                {
                    // The second argument fills the {0} placeholder with 64 or 32 to name the
                    // missing key.
                    LogAsyncWriter.Default.Error("请在App.config配置文件中先配置APP_ID和SDKKEY{0}!", is64CPU ? "64" : "32", "InitEngines");
                    return;
                }

                int retCode = 0;
                try
                {
                    //激活引擎    如果已经激活过，可直接调用 UnInitEngine方法反激活后，再重新激活;也可以直接调用引擎初始化接口，若返回不是0或90114，则激活失败
                    retCode = imageEngine.ASFOnlineActivation(appId, is64CPU ? SDKKEY64 : SDKKEY32);
                    // Any code other than 0 and 90114 ends setup here, before any engine is
                    // initialized.
                    if (retCode != 0 && retCode != 90114)
                    {
                        LogAsyncWriter.Default.Error("激活SDK失败,错误码:" + retCode, "InitEngines");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // A missing native DLL is told apart from other activation errors by checking
                    // the exception message text.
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

                // The video and RGB engines track faces across frames, which is where the face IDs
                // used as dictionary keys come from; the image engine handles single still images.
                DetectionMode detectMode = DetectionMode.ASF_DETECT_MODE_VIDEO;
                ASF_OrientPriority videoDetectOrientPriority = ASF_OrientPriority.ASF_OP_ALL_OUT;
                ASF_OrientPriority imageDetectOrientPriority = ASF_OrientPriority.ASF_OP_ALL_OUT;
                //人脸最小尺寸
                int detectFaceScaleVal = 16;
                //用于控制最大检测人脸个数，取值范围[1-50]
                int detectFaceMaxNum = 1;


                // Each engine is initialized only when it is not already running, so repeated
                // calls leave running engines alone.
                if (!imageEngine.GetEngineStatus())
                {
                    // Besides detection and recognition, this mask adds age, gender and 3D angle;
                    // ExtractFeature uses this engine for still images and camera snapshots.
                    int mask = (int)(EnumHelper.FaceEngineMask.ASF_FACE_DETECT | EnumHelper.FaceEngineMask.ASF_FACERECOGNITION | EnumHelper.FaceEngineMask.ASF_AGE | EnumHelper.FaceEngineMask.ASF_GENDER | EnumHelper.FaceEngineMask.ASF_FACE3DANGLE);
                    retCode = imageEngine.ASFInitEngine(DetectionMode.ASF_DETECT_MODE_IMAGE, imageDetectOrientPriority, detectFaceScaleVal, detectFaceMaxNum, mask);
                    if (retCode != 0)
                    {
                        LogAsyncWriter.Default.Error("初始化图片处理引擎失败:" + retCode, "InitEngines");
                        return;
                    }
                }
                //RGB视频检测
                if (!videoEngine.GetEngineStatus())
                {
                    // Detection only matters for this engine: Paint uses it to find faces and
                    // their track IDs in each frame.
                    int mask = (int)(EnumHelper.FaceEngineMask.ASF_FACE_DETECT | EnumHelper.FaceEngineMask.ASF_FACERECOGNITION);
                    retCode = videoEngine.ASFInitEngine(detectMode, videoDetectOrientPriority, detectFaceScaleVal, detectFaceMaxNum, mask);

                    if (retCode != 0)
                    {
                        LogAsyncWriter.Default.Error("初始化视频引擎失败:" + retCode, "InitEngines");
                        return;
                    }
                }
                //RGB视频数据处理FR & Liveness
                if (!videoRGBImageEngine.GetEngineStatus())
                {
                    // This engine serves both worker loops and compareFeature, so its mask
                    // includes liveness along with recognition.
                    int mask = (int)(EnumHelper.FaceEngineMask.ASF_FACE_DETECT | EnumHelper.FaceEngineMask.ASF_FACERECOGNITION | EnumHelper.FaceEngineMask.ASF_LIVENESS);
                    retCode = videoRGBImageEngine.ASFInitEngine(detectMode, videoDetectOrientPriority, detectFaceScaleVal, detectFaceMaxNum, mask);
                    if (retCode != 0)
                    {
                        LogAsyncWriter.Default.Error("初始化RGB视频引擎失败:" + retCode, "InitEngines");
                        return;
                    }
                    // Liveness thresholds are set only after a successful init, so an engine that
                    // was already running keeps its existing settings.
                    videoRGBImageEngine.ASFSetLivenessParam(0.85f, 0.7f);
                }
            }
            catch (Exception ex)
            {
                LogAsyncWriter.Default.Error(ex, "InitEngines");
            }
        }

        #region 视频摄像头 RGB视频对象


        /// <summary>
        /// 初始化摄像头 列表等
        /// </summary>
        private static void InitVideo()
        {
            // Runs again on each start click, so a camera plugged in after Init is found.
            try
            {
                filterInfoCollection = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                // With no device found the start button is disabled; btnStartVideo_Click checks
                // the count again itself.
                btnStartVideo.Enabled = filterInfoCollection.Count != 0;
            }
            catch (Exception ex)
            {
                LogAsyncWriter.Default.Error(ex, "摄像头初始化失败");
            }
        }

        /// <summary>
        /// RGB视频活体数据处理
        /// </summary>
        private static void videoRGBLiveness()
        {
            // Each pass, every 200 ms, gives each tracked face one liveness attempt until it has
            // used liveMatchTime attempts; with the default of 100, that is about 20 seconds of
            // tries per face.
            ThreadPool.QueueUserWorkItem((a) =>
            {
                while (true)
                {
                    Thread.Sleep(200);
                    // The flag is read after each sleep, so the loop ends within about 200 ms of
                    // CloseVideo or PlayingFinished setting it.
                    if (exitVideoRGBLiveness) return;
                    // No tracked faces means nothing to check; Paint adds an entry for each new
                    // track ID.
                    if (rgbLivenessTryDict.GetDictCount() <= 0) continue;

                    try
                    {
                        if (rgbVideoBitmap == null)
                        {
                            continue;
                        }
                        // The keys are copied because Paint adds and refreshes entries on the UI
                        // thread while this loop runs.
                        List<int> tryIdkeys = new List<int>();
                        tryIdkeys.AddRange(rgbLivenessTryDict.GetAllElement().Keys);
                        foreach (int tryTrackId in tryIdkeys)
                        {
                            // A key in the snapshot may have been removed by Paint since the copy
                            // was taken.
                            if (!rgbLivenessTryDict.ContainsKey(tryTrackId)) continue;
                            int tryCount = rgbLivenessTryDict.GetElementByKey(tryTrackId);
                            if (tryCount >= liveMatchTime) continue;

                            // Only faces present in the track dictionary have a rectangle and
                            // orientation to check.
                            if (!trackRGBUnitDict.ContainsKey(tryTrackId))
                            {
                                continue;
                            }
                            // Cleared before each attempt, so the comparison loop stays paused
                            // until an attempt succeeds; a failed attempt leaves it false.
                            IsVideoRGBLiveness = false;
                            tryCount++;
                            FaceTrackUnit trackUnit = trackRGBUnitDict.GetElementByKey(tryTrackId);
                            SingleFaceInfo singleFaceInfo = new SingleFaceInfo();
                            singleFaceInfo.faceID = tryTrackId;
                            singleFaceInfo.faceOrient = trackUnit.FaceOrient;
                            singleFaceInfo.faceRect = trackUnit.Rect;

                            Bitmap bitmap = null;
                            try
                            {
                                //后面方便调试最新的帧，所以这里克隆了一帧图片
                                lock (rgbVideoImageLocker)
                                {
                                    if (rgbVideoBitmap == null)
                                    {
                                        // This ends the pass over the tracks; the finally block
                                        // below still stores the incremented count.
                                        break;
                                    }
                                    // The frame is cloned under the lock that Paint uses when it
                                    // disposes and replaces the frame, and the check runs on the
                                    // clone outside the lock.
                                    bitmap = (Bitmap)rgbVideoBitmap.Clone();
                                }
                                int errorCode = -1;
                                LivenessInfo liveInfo = FaceUtil.LivenessInfo_RGB(videoRGBImageEngine, bitmap, singleFaceInfo, out errorCode);
                                // The result is stored only if the track still exists, since Paint
                                // may have dropped it while the check ran.
                                if (errorCode.Equals(0) && liveInfo.num > 0 && trackRGBUnitDict.ContainsKey(tryTrackId))
                                {
                                    trackRGBUnitDict.GetElementByKey(tryTrackId).RgbLiveness = liveInfo.isLive[0];
                                    if (liveInfo.isLive[0].Equals(1))
                                    {
                                        //RGB活体检测成功，设置为true
                                        IsVideoRGBLiveness = true;
                                        // Setting the count to the maximum stops further liveness
                                        // tries for this face once it is found live.
                                        tryCount = liveMatchTime;
                                    }
                                }
                            }
                            catch (Exception) { }
                            finally
                            {
                                // Whatever the outcome, the clone is disposed and the count is
                                // written back, so failed and throwing attempts each use up one
                                // try.
                                if (bitmap != null) bitmap.Dispose();
                                //判断是否需要把tryCount清空
                                rgbLivenessTryDict.UpdateDictionaryElement(tryTrackId, tryCount);
                            }
                        }
                    }
                    catch (Exception) { }
                }
            });
        }

        /// <summary>
        /// RGB视频特征比对
        /// </summary>
        private static void videoRGBFR()
        {
            // Every 200 ms, once liveness has passed, it extracts each tracked face's feature from
            // a cloned frame and compares it with the references; a match closes the camera and,
            // in verify mode, calls VerifySuccessAction.
            ThreadPool.QueueUserWorkItem((a) =>
            {
                while (true)
                {
                    Thread.Sleep(200);
                    if (exitVideoRGBFR) return;

                    //获取RGB活体成功后开始进行特征对比
                    if (!IsVideoRGBLiveness) continue;

                    //如果 没有睡眠 则睡眠5S,主要是用来休息再做特征处理，以防RGB开摄像头后立马进行特征处理
                    if (!IsExtractFeatureSleep)
                    {
                        // The flag is set after a single wait, so each camera session pauses once;
                        // CloseVideo and Init clear it again.
                        Thread.Sleep(5000);
                        IsExtractFeatureSleep = true;
                    }


                    if (rgbFeatureTryDict.GetDictCount() <= 0) continue;
                    // In photo mode the reference list is empty, so the loop only sleeps until the
                    // exit flag is set.
                    if (leftImageFeatureList.Count <= 0) continue;

                    try
                    {
                        if (rgbVideoBitmap == null)
                        {
                            continue;
                        }
                        List<int> tryIdkeys = new List<int>();
                        tryIdkeys.AddRange(rgbFeatureTryDict.GetAllElement().Keys);
                        foreach (int tryTrackId in tryIdkeys)
                        {
                            if (!rgbFeatureTryDict.ContainsKey(tryTrackId)) continue;
                            int tryCount = rgbFeatureTryDict.GetElementByKey(tryTrackId);
                            // With the default frMatchTime of 100, a face gets at most 100
                            // comparisons per session.
                            if (tryCount >= frMatchTime) continue;

                            if (!trackRGBUnitDict.ContainsKey(tryTrackId))
                            {
                                continue;
                            }
                            FaceTrackUnit rgbTrackUnit = trackRGBUnitDict.GetElementByKey(tryTrackId);
                            // The count is raised before the attempt, so an exception in
                            // extraction still uses up one try.
                            tryCount++;

                            int index = -1;
                            float similarity = 0;
                            SingleFaceInfo rgbSingleFaceInfo = new SingleFaceInfo();
                            rgbSingleFaceInfo.faceID = tryTrackId;
                            rgbSingleFaceInfo.faceOrient = rgbTrackUnit.FaceOrient;
                            rgbSingleFaceInfo.faceRect = rgbTrackUnit.Rect;

                            Bitmap bitmap = null;
                            try
                            {
                                //后面方便调试最新的帧，所以这里克隆了一帧图片
                                lock (rgbVideoImageLocker)
                                {
                                    if (rgbVideoBitmap == null)
                                    {
                                        // This ends the pass over the tracks; the finally block
                                        // still records the attempt.
                                        break;
                                    }
                                    bitmap = (Bitmap)rgbVideoBitmap.Clone();
                                }
                                //RGB视频里面抓拍的人脸信息
                                FaceFeature rgbFeature = FaceUtil.ExtractFeature(videoRGBImageEngine, bitmap, rgbSingleFaceInfo);
                                // A feature size of zero or less means extraction found nothing;
                                // this ends the pass, and the finally block still records the
                                // attempt.
                                if (rgbFeature.featureSize <= 0) break;

                                // Gives the index of the first reference that scores at least 0.9,
                                // or -1 if none does.
                                index = compareFeature(rgbFeature, out similarity);


                                if (trackRGBUnitDict.ContainsKey(tryTrackId))
                                {
                                    // A score of 0.934 is stored as "0.93"; Paint draws it through
                                    // GetCombineMessageV2 above the face box.
                                    trackRGBUnitDict.GetElementByKey(tryTrackId).SetFaceIndexAndSimilarity(index, similarity.ToString("#0.00"));
                                    //只有比对成功才停止检测
                                    if (index > -1)
                                    {
                                        // Setting the count to the maximum stops further tries for
                                        // this track, and CloseVideo then sets the exit flag that
                                        // ends this loop.
                                        tryCount = frMatchTime;
                                        CloseVideo();
                                        // Runs on this thread-pool thread, so any UI work in the
                                        // callback has to be marshalled by the callback.
                                        if (IsVerify) VerifySuccessAction();
                                    }
                                }
                            }
                            catch (Exception) { }
                            finally
                            {
                                if (bitmap != null) bitmap.Dispose();
                                //判断是否需要把tryCount清空
                                rgbFeatureTryDict.UpdateDictionaryElement(tryTrackId, tryCount);
                            }
                        }
                    }
                    catch (Exception) { }
                }
            });
        }

        /// <summary>
        /// 对比特征
        /// </summary>
        private static int compareFeature(FaceFeature feature, out float similarity)
        {
            // Scans the references in order and returns the first index scoring 0.9 or more;
            // similarity holds the last score computed, so with one reference scoring 0.87 it
            // returns -1 with similarity 0.87.
            int index = -1;
            similarity = 0;
            try
            {
                if (leftImageFeatureList != null && leftImageFeatureList.Count > 0)
                {
                    for (int i = 0; i < leftImageFeatureList.Count; i++)
                    {
                        // Scores use the SDK's life-photo comparison model.
                        videoRGBImageEngine.ASFFaceFeatureCompare(feature, leftImageFeatureList[i], out similarity, ASF_CompareModel.ASF_LIFE_PHOTO);
                        if (similarity >= 0.9f)
                        {
                            index = i;
                            break;
                        }
                    }
                }
            }
            catch (Exception) { }
            // -1 is also returned if the comparison throws, because the exception is swallowed.
            return index;
        }

        /// <summary>
        /// 摄像头显示回调
        /// </summary>
        private static void videoSource_Paint(object sender, PaintEventArgs e)
        {
            // Runs on the UI thread for each repaint of the player: it stores the new frame,
            // detects faces in a clone, draws their boxes and updates the tracking dictionaries
            // the worker loops read.
            try
            {
                // With the player stopped, the last frame is kept and no tracking is updated.
                if (!rgbVideoSource.IsRunning) return;

                lock (rgbVideoImageLocker)
                {
                    // Paint is where the shared frame is refreshed. Both worker loops clone
                    // whatever frame was stored here last, under the same lock. The previous
                    // frame is disposed here.
                    if (rgbVideoBitmap != null) rgbVideoBitmap.Dispose();
                    rgbVideoBitmap = rgbVideoSource.GetCurrentVideoFrame();
                }

                // Detection runs on a clone outside the lock, so the worker loops are not held up
                // while the SDK works.
                Bitmap bitmap = null;
                try
                {
                    lock (rgbVideoImageLocker)
                    {
                        if (rgbVideoBitmap == null) return;
                        bitmap = (Bitmap)rgbVideoBitmap.Clone();
                    }
                    if (bitmap == null) return;
                    MultiFaceInfo multiFaceInfo = FaceUtil.DetectFace(videoEngine, bitmap);


                    //只处理画面中恰好一张人脸的情况
                    if (multiFaceInfo.faceNum != 1)
                    {
                        // Zero or several faces clear the track dictionary, so both worker loops
                        // skip every ID until exactly one face is seen; the try-count dictionaries
                        // keep their entries.
                        trackRGBUnitDict.ClearAllElement();
                        return;
                    }

                    Graphics graphics = e.Graphics;

                    // Maps frame pixels to control pixels: a 640x480 frame shown in a 320x240
                    // player gives 0.5 on both axes, so a face left edge at 200 is drawn at x 100.
                    float scaleX = rgbVideoSource.Width * 1f / bitmap.Width;
                    float scaleY = rgbVideoSource.Height * 1f / bitmap.Height;

                    List<int> keys = new List<int>();
                    for (int i = 0; i < multiFaceInfo.faceNum; i++)
                    {
                        MRECT rect = multiFaceInfo.faceRects[i];
                        float x = rect.left * scaleX;
                        float width = rect.right * scaleX - x;
                        float y = rect.top * scaleY;
                        float height = rect.bottom * scaleY - y;
                        int trackId = multiFaceInfo.faceID[i];
                        // This is null for a track ID first seen in this frame, which gets a red
                        // box with no text.
                        FaceTrackUnit face = trackRGBUnitDict.GetElementByKey(trackId);
                        lock (rgbVideoImageLocker)
                        using (System.Drawing.Pen pen = new System.Drawing.Pen(Color.Red, 1f))
                        {
                            if (face != null)
                            {
                                // The box turns green when the track's stored result counts as a
                                // success, and stays red otherwise.
                                pen.Color = face.CertifySuccess() ? Color.Green : Color.Red;
                                graphics.DrawRectangle(pen, x, y, width, height);

                                //绘制FR信息
                                string msg = face.GetCombineMessageV2();
                                // Text goes 15 px above the box and is skipped when the box
                                // touches the top or left edge.
                                if (!string.IsNullOrWhiteSpace(msg) && x > 0 && y > 0)
                                {
                                    graphics.DrawString(msg, font, face.CertifySuccess() ? greenBrush : redBrush, x, y - 15);
                                }
                            }
                            else
                            {
                                graphics.DrawRectangle(pen, x, y, width, height);
                            }
                        }

                        //跳过无效的跟踪ID
                        if (trackId < 0) continue;

                        // A track ID seen for the first time starts with zero attempts in both
                        // loops.
                        if (!rgbFeatureTryDict.ContainsKey(trackId)) rgbFeatureTryDict.AddDictionaryElement(trackId, 0);
                        if (!rgbLivenessTryDict.ContainsKey(trackId)) rgbLivenessTryDict.AddDictionaryElement(trackId, 0);

                        // An existing track keeps its stored liveness and comparison results; only
                        // its position and orientation are updated.
                        if (trackRGBUnitDict.ContainsKey(trackId))
                        {
                            //这样就可以用FaceTrackUnit类的Rect同步用facerects信息
                            trackRGBUnitDict.GetElementByKey(trackId).Rect = rect;
                            trackRGBUnitDict.GetElementByKey(trackId).FaceOrient = multiFaceInfo.faceOrients[i];
                        }
                        else
                        {
                            trackRGBUnitDict.AddDictionaryElement(trackId, new FaceTrackUnit(trackId, rect, multiFaceInfo.faceOrients[i]));
                        }

                        keys.Add(trackId);
                    }

                    // All three dictionaries receive the same list of IDs seen in this frame.
                    rgbFeatureTryDict.RefreshElements(keys);
                    rgbLivenessTryDict.RefreshElements(keys);
                    trackRGBUnitDict.RefreshElements(keys);
                }
                catch { }
                finally
                {
                    // Only the clone is disposed; rgbVideoBitmap stays for the worker loops and
                    // the photo button.
                    if (bitmap != null) bitmap.Dispose();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 用于处理特征图片过大导致识别失败的问题，放到成功的地方赋值即可
        /// </summary>
        private static void CheckImageWidthAndHeight(ref Image image)
        {
            // Because the image is passed by ref, the caller gets the scaled image when either
            // side is over 1536; a 2000x1000 image is passed to ScaleImage with 1536 as both
            // bounds.
            if (image == null) return;
            try
            {
                if (image.Width > maxWidth || image.Height > maxHeight)//图片宽度限制
                {
                    image = ImageUtil.ScaleImage(image, maxWidth, maxHeight);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 视频停止后，停止处理
        /// </summary>
        private static void videoSource_PlayingFinished(object sender, ReasonToFinishPlaying reason)
        {
            // Fires when the video source stops for any reason, and sets only the exit flags; the
            // tracking dictionaries are cleared by CloseVideo.
            try
            {
                Control.CheckForIllegalCrossThreadCalls = false;
                exitVideoRGBFR = true;
                exitVideoRGBLiveness = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 处理图片队列
        /// </summary>
        /// <param name="feature"></param>
        private static void ChooseMultiImg(FaceFeature feature)
        {
            // Replaces the reference list with the single given feature; a null feature leaves the
            // list empty.
            try
            {
                leftImageFeatureList.Clear();
                if (feature != null) leftImageFeatureList.Add(feature);
            }
            finally
            {
                // This check is in the finally block, so it also runs if Clear or Add throws.
                if (leftImageFeatureList.Count.Equals(0))
                {
                    // Invoke runs the update on the form's UI thread, blocking the caller until it
                    // is done.
                    form.Invoke(new Action(() => {
                        lab_msg.Text = "认证人脸图片注册失败，无法开启摄像头！";
                        lab_msg.Visible = true;
                        btnStartVideo.Enabled = false;
                    }));
                }
            }
        }

        /// <summary>
        /// 设定摄像头
        /// </summary>
        private static VideoCaptureDevice SetRgbDeviceVideo()
        {
            // Picks the configured camera, or device 0 when the configured index is past the end;
            // with one camera and index 2, device 0 is opened.
            int count = filterInfoCollection.Count;
            rgbDeviceVideo = new VideoCaptureDevice(filterInfoCollection[rgbCameraIndex < count ? rgbCameraIndex : 0].MonikerString); //检查是否有视频输入设备

            int minWidth = 640;
            int minHeight = 480;
            //寻找分辨率大于640*480的摄像头支持功能
            //当没有达到该分辨率的摄像头时默认选择第一个
            int largeEnoughCount = rgbDeviceVideo.VideoCapabilities.OrderByDescending(a => a.FrameSize.Width).ThenByDescending(a => a.FrameSize.Height).Where(a => a.FrameSize.Width >= minWidth && a.FrameSize.Height >= minHeight).Count();
            if (largeEnoughCount > 0)
            {
                rgbDeviceVideo.VideoResolution = rgbDeviceVideo.VideoCapabilities.OrderByDescending(a => a.FrameSize.Width).ThenByDescending(a => a.FrameSize.Height)
                              .Where(a => a.FrameSize.Width >= minWidth && a.FrameSize.Height >= minHeight).Last();
            }
            else
            {
                // With nothing at least 640x480, the largest mode is used; a device that reports
                // no modes makes First throw, which btnStartVideo_Click catches and logs.
                rgbDeviceVideo.VideoResolution = rgbDeviceVideo.VideoCapabilities.OrderByDescending(a => a.FrameSize.Width).ThenByDescending(a => a.FrameSize.Height).First();
            }
            return rgbDeviceVideo;
        }

        //计时显示
        static void HandleTime(Object myObject, EventArgs myEventArgs)
        {
            // At 60 elapsed seconds the session is closed and the failure message shown.
            if (TimerTime >= TimerTimeMax)
            {
                lab_timerInfo.Text = "";
                // CloseVideo hides lab_msg, so the message is set after it to show again; Invoke
                // on the UI thread runs the closing code at once.
                CloseVideo();
                lab_msg.Text = "人脸识别失败，请检查是否本人或请重新开启摄像头！";
                lab_msg.Visible = true;
                return;
            }
            TimerTime += 1;
            // After the tick that reaches 13 elapsed seconds, the label shows 47S.
            lab_timerInfo.Text = (TimerTimeMax - TimerTime).ToString() + "S";

        }

        /// <summary>
        /// 关闭摄像头
        /// </summary>
        private static void CloseVideo()
        {
            // The tracking state and flags are reset first, so any pass still running in a worker
            // loop finds no tracks, and both loops stop at their next exit check.
            trackRGBUnitDict.ClearAllElement();
            rgbFeatureTryDict.ClearAllElement();
            rgbLivenessTryDict.ClearAllElement();
            exitVideoRGBFR = true;
            exitVideoRGBLiveness = true;
            IsVideoRGBLiveness = false;
            IsExtractFeatureSleep = false;
            try
            {
                // Invoke lets this run from the comparison worker thread as well as from UI
                // handlers.
                form.Invoke(new Action(() =>
                {
                    // The camera and photo buttons are switched only when the player was running;
                    // the picture box and labels are reset in every case.
                    if (rgbVideoSource.IsRunning)
                    {
                        rgbVideoSource.SignalToStop();
                        rgbVideoSource.Hide();
                        btnStartVideo.Visible = true;
                        if (btnPhoto != null) btnPhoto.Visible = false;
                    }
                    if (pictureBox != null)
                    {
                        pictureBox.Visible = true;
                    }
                    // Restores the text captured in Init, which btnPhoto_Click uses to tell
                    // whether the camera is running.
                    btnStartVideo.Text = startButtonText;

                    lab_msg.Visible = false;

                    if (timerGetTime != null)
                    {
                        // Stopping the timer and zeroing the count means the next session starts a
                        // full 60 seconds again.
                        timerGetTime.Stop();
                        TimerTime = 0;
                    }
                }));
            }
            catch (Exception) { }
            finally { 
                // A full collection is forced after every close, including one where the UI update
                // threw.
                GC.Collect(); 
            }
        }

        /// <summary>
        /// 开启摄像头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static async void btnStartVideo_Click(object sender, EventArgs e)
        {
            // Starts the camera session when the player is stopped and closes it when running; the
            // finally block re-enables the button two seconds later on every path, early returns
            // included.
            try
            {
                // In verify mode there is nothing to compare against without a loaded reference.
                if (IsVerify && leftImageFeatureList.Count <= 0)
                {
                    form.ShowErrorDialog("认证人脸图片注册失败，无法开启摄像头！", false);
                    lab_msg.Text = "认证人脸图片注册失败，无法开启摄像头！";
                    lab_msg.Visible = true;
                    return;
                }
                lab_msg.Visible = true;
                lab_msg.Text = "拍照过程请直视摄像头，不要遮挡五官";
                // Lists the cameras again so the count check below sees the current devices.
                InitVideo();
                //没有摄像头，返回
                if (filterInfoCollection.Count == 0)
                {
                    form.ShowErrorDialog("未检测到摄像头，请确保已安装摄像头或驱动!", false);
                    return;
                }

                // Disabling the button until the delay in finally keeps repeated clicks from
                // starting overlapping sessions.
                btnStartVideo.Enabled = false;
                if (rgbVideoSource.IsRunning)
                {
                    CloseVideo();
                }
                else
                {
                    if (timerGetTime != null)
                    {
                        // The countdown starts before the video, and TimerTime is reset so the
                        // full 60 seconds apply.
                        timerGetTime.Start();
                        TimerTime = 0;
                    }


                    rgbVideoSource.Show();
                    btnStartVideo.Text = "关闭摄像头";
                    btnStartVideo.Visible = false;
                    if (btnPhoto != null) btnPhoto.Visible = true;
                    // The device is chosen and assigned before Start, because the player needs a
                    // source to start.
                    rgbVideoSource.VideoSource = SetRgbDeviceVideo();
                    rgbVideoSource.Start();
                    // The exit flags are cleared before the loops start, or each loop would return
                    // at its first check.
                    exitVideoRGBFR = false;
                    exitVideoRGBLiveness = false;
                    videoRGBLiveness();
                    videoRGBFR();

                    // BeginInvoke posts the change to the UI message queue without waiting for it.
                    form.BeginInvoke(new Action(() =>
                    {
                        if (pictureBox != null) pictureBox.Visible = false;
                    }));
                }
            }
            catch (Exception ex)
            {
                LogAsyncWriter.Default.Error(ex, "打开摄像头");
            }
            finally
            {
                // Awaiting here returns control to the UI thread while the button stays disabled.
                await Task.Delay(2000);
                btnStartVideo.Enabled = true;
            }
        }

        /// <summary>
        /// 拍照按钮点击
        /// </summary>
        /// <returns></returns>
        private static async void btnPhoto_Click(object sender, EventArgs e)
        {
            // Takes the current frame as a photo only while a session runs; on success the session
            // is closed and the cropped face and its feature go to PhotoSuccessAction.
            try
            {
                btnPhoto.Enabled = false;
                // Running state is read from the button text that btnStartVideo_Click sets and
                // CloseVideo restores.
                if (btnStartVideo.Text == "关闭摄像头")
                {
                    if (rgbVideoBitmap != null && PhotoSuccessAction != null)
                    {
                        // The workers clone the shared frame and ExtractFeature disposes its image on
                        // failure, so it is given a copy taken under the lock.
                        Bitmap frame;
                        lock (rgbVideoImageLocker) frame = (Bitmap)rgbVideoBitmap.Clone();
                        // IsCur crops around the face, and no box is drawn, so the photo stays
                        // unmarked.
                        var (img, feature, errMsg) = ExtractFeature(frame, IsCur: true, IsDrawFaceFrame: false);
                        if (img != null)
                        {
                            // The camera is closed before the callback, so the callback sees the
                            // stopped screen.
                            CloseVideo();
                            PhotoSuccessAction(img, feature);
                        }
                        else
                        {
                            // errMsg tells which stage of ExtractFeature failed.
                            form.ShowErrorDialog(errMsg, false);
                        }
                    }
                }
                else
                {
                    form.ShowErrorDialog("请先点击【开始采集】按钮。", false);
                }
            }
            catch (Exception) { }
            finally
            {
                // The short delay keeps a double click from taking two photos.
                await Task.Delay(500);
                btnPhoto.Enabled = true;
            }
        }

        #region 提取特征工具类

        /// <summary>
        /// Accepts a file path, an Image or a Bitmap of exactly those runtime types; it limits the
        /// size, trims the width to a multiple of 4, extracts one face feature and optionally draws
        /// a box or crops. On failure the image is null and errMsg says which stage failed.
        /// </summary>
        public static (Image img, FaceFeature feature, string errMsg) ExtractFeature(object _image, bool IsCur = false, bool IsDrawFaceFrame = false)
        {
            try
            {
                // The check compares exact runtime types, so other Image subclasses are rejected,
                // and a null argument throws and ends in the outer catch.
                if (_image.GetType() != typeof(string) && _image.GetType() != typeof(Image) && _image.GetType() != typeof(Bitmap))
                    return (null, null, "数据类型错误！");

                // A string is read from disk; the other two accepted types are cast directly.
                Image image = _image.GetType() == typeof(string) ? ImageUtil.ReadFromFile(_image.ToString()) : (Image)_image;
                if (image == null) return (null, null, "读取图片对象失败！");

                //检验图片宽度限制
                try
                {
                    CheckImageWidthAndHeight(ref image);
                }
                catch (Exception) { return (null, null, "校验图片宽高失败！"); }


                //调整图像宽度 必须是4的倍数 否则会提取特征处理会报错
                if (image.Width % 4 != 0) image = ImageUtil.ScaleImage(image, image.Width - image.Width % 4, image.Height);


                int retCode = -1;
                SingleFaceInfo rgbSingleFaceInfo = new SingleFaceInfo();
                // The image engine runs in image mode and finds at most one face, so the face
                // information that comes back covers that face.
                FaceFeature faceFeature = FaceUtil.ExtractFeature(imageEngine, image, out rgbSingleFaceInfo, ref retCode, out MultiFaceInfo multiFaceInfo);
                // A non-zero return code, an empty feature or no detected face all count as
                // failure.
                if (retCode != 0 || faceFeature.featureSize.Equals(0) || multiFaceInfo.faceNum.Equals(0))
                {
                    if (image != null) image.Dispose();
                    return (null, null, "检测人脸特征失败！");
                }

                // The first face rectangle is used for both the drawn box and the crop.
                MRECT faceRect = multiFaceInfo.faceRects[0];
                //IsCur 判断是否为摄像头实时提取的照片，决定开启不开启切割头的功能

                //绘制人脸框
                if (IsDrawFaceFrame)
                {
                    float x = faceRect.left;
                    float w = faceRect.right - x;
                    float y = faceRect.top;
                    float h = faceRect.bottom - y;
                    // The box is drawn onto the image that is returned, so the caller receives the
                    // marked picture.
                    Graphics graphics = Graphics.FromImage(image);//给图片画图
                    lock (rgbVideoImageLocker)
                    {
                        System.Drawing.Pen pen = new System.Drawing.Pen(Color.Red, 1f);
                        graphics.DrawRectangle(pen, x, y, w, h);
                    }
                }
                if (IsCur)
                {
                    // Keeps a 100 px margin around the face: a face at left 300, top 200, right
                    // 500 and bottom 450 gives the bounds 200, 100, 600, 550.
                    image = ImageUtil.CutImage(image, faceRect.left - 100, faceRect.top - 100, faceRect.right + 100, faceRect.bottom + 100);
                }
                return (image, faceFeature, "检测成功");
            }
            catch (Exception)
            {
                // Any exception, including a null argument, ends up here with a general failure
                // message.
                return (null, null, "检测失败");
            }
        }

        #endregion

        /*----------------------公共对象----------------------*/
        #region 公共对象
        private static FaceEngine imageEngine = new FaceEngine();
        /// <summary>
        /// Used only for face detection and tracking in Paint.
        /// </summary>
        private static FaceEngine videoEngine = new FaceEngine();
        /// <summary>
        /// Shared by the liveness loop, the comparison loop and compareFeature.
        /// </summary>
        private static FaceEngine videoRGBImageEngine = new FaceEngine();

        /// <summary>
        /// 处理图片宽度过大导致识别失败的问题
        /// </summary>
        static int maxWidth = 1536;
        /// <summary>
        /// Images up to 1536 on both sides pass through CheckImageWidthAndHeight unchanged.
        /// </summary>
        static int maxHeight = 1536;

        /// <summary>
        /// 人脸特征比对队列
        /// </summary>
        private static List<FaceFeature> leftImageFeatureList = new List<FaceFeature>();
        #endregion

        /*----------------------视频摄像头对象区域----------------------*/
        #region 视频摄像头对象区域
        //视频源
        private static FilterInfoCollection filterInfoCollection;

        //选中的摄像设备
        private static VideoCaptureDevice rgbDeviceVideo = null;

        //摄像头位置
        private static int rgbCameraIndex = 0;

        //视频源锁
        private static object rgbVideoImageLocker = new object();

        //视频图片
        private static Bitmap rgbVideoBitmap = null;

        /// <summary>
        /// Keyed by track ID: Paint writes the rectangle and orientation, and the worker loops
        /// store liveness and comparison results.
        /// </summary>
        private static DictionaryUnit<int, FaceTrackUnit> trackRGBUnitDict = new DictionaryUnit<int, FaceTrackUnit>();

        /// <summary>
        /// Comparison attempts per track ID; an entry at frMatchTime or above is skipped.
        /// </summary>
        private static DictionaryUnit<int, int> rgbFeatureTryDict = new DictionaryUnit<int, int>();

        /// <summary>
        /// Liveness attempts per track ID; an entry at liveMatchTime or above is skipped.
        /// </summary>
        private static DictionaryUnit<int, int> rgbLivenessTryDict = new DictionaryUnit<int, int>();

        /// <summary>
        /// Font and brushes are created once and reused on every paint.
        /// </summary>
        private static Font font = new Font(FontFamily.GenericSerif, 10, FontStyle.Bold);
        private static SolidBrush redBrush = new SolidBrush(Color.Red);
        private static SolidBrush greenBrush = new SolidBrush(Color.Green);

        /// <summary>
        /// Set by CloseVideo and PlayingFinished, and cleared by the start click before the loop is
        /// queued.
        /// </summary>
        private static bool exitVideoRGBFR = false;

        private static bool exitVideoRGBLiveness = false;

        /// <summary>
        /// Set by the liveness loop when a face is found live; the comparison loop does nothing
        /// while it is false.
        /// </summary>
        private static bool IsVideoRGBLiveness = false;

        /// <summary>
        /// RGB特征比对最大次数
        /// </summary>
        private static int frMatchTime = 100;

        /// <summary>
        /// RGB活体比对最大次数
        /// </summary>
        private static int liveMatchTime = 100;

        /// <summary>
        /// Records that this session's five-second pause before the first comparison has already
        /// happened.
        /// </summary>
        private static bool IsExtractFeatureSleep = false;
        #endregion

        #endregion
    }

}

// Stand-in for the AForge.NET camera libraries (AForge.Video, AForge.Video.DirectShow, AForge.Controls),
// whose DirectShow capture works on Windows only. The one camera here is a still image: when the
// environment variable CAMERA_IMAGE names an image file, one video input device is listed and it plays
// that image as its frames; otherwise no device is listed.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using AForge.Video;

namespace AForge.Video
{
    public enum ReasonToFinishPlaying { EndOfStreamReached, StoppedByUser, DeviceLost, VideoSourceError }

    public delegate void PlayingFinishedEventHandler(object sender, ReasonToFinishPlaying reason);

    /// <summary>Called with each new frame; the receiver copies what it keeps.</summary>
    public delegate void NewFrameEventHandler(object sender, Bitmap frame);

    public interface IVideoSource
    {
        event NewFrameEventHandler NewFrame;
        event PlayingFinishedEventHandler PlayingFinished;
        bool IsRunning { get; }
        void Start();
        void SignalToStop();
    }
}

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public string Name { get; }
        public string MonikerString { get; }

        public FilterInfo(string name, string monikerString)
        {
            Name = name;
            MonikerString = monikerString;
        }
    }

    /// <summary>The devices of a category: the image camera when CAMERA_IMAGE names a file.</summary>
    public class FilterInfoCollection : List<FilterInfo>
    {
        public FilterInfoCollection(Guid category)
        {
            string path = Environment.GetEnvironmentVariable("CAMERA_IMAGE");
            if (category == FilterCategory.VideoInputDevice && !string.IsNullOrEmpty(path) && File.Exists(path))
                Add(new FilterInfo("Image camera", path));
        }
    }

    public class VideoCapabilities
    {
        public Size FrameSize { get; }
        public int AverageFrameRate { get; }

        public VideoCapabilities(Size frameSize, int averageFrameRate)
        {
            FrameSize = frameSize;
            AverageFrameRate = averageFrameRate;
        }
    }

    /// <summary>Plays the image file named by the moniker as frames, 25 per second.</summary>
    public class VideoCaptureDevice : IVideoSource
    {
        private readonly string source;
        private volatile bool stop;
        private Thread thread;

        /// <summary>
        /// Handlers receive the Bitmap itself, whereas AForge passes a NewFrameEventArgs that holds
        /// the frame.
        /// </summary>
        public event NewFrameEventHandler NewFrame;
        public event PlayingFinishedEventHandler PlayingFinished;

        public VideoCaptureDevice(string deviceMoniker)
        {
            source = deviceMoniker;
            // The moniker is opened as an image file, so one that is not a readable image throws
            // here. In AForge the moniker names a DirectShow device, and the capabilities come
            // from that device.
            using (var img = Image.FromFile(source))
                VideoCapabilities = new[] { new VideoCapabilities(img.Size, 25) };
        }

        public VideoCapabilities[] VideoCapabilities { get; }
        public VideoCapabilities VideoResolution { get; set; }
        public bool IsRunning => thread != null && thread.IsAlive;

        public void Start()
        {
            if (IsRunning) return;
            stop = false;
            thread = new Thread(Play) { IsBackground = true };
            thread.Start();
        }

        public void SignalToStop()
        {
            stop = true;
        }

        private void Play()
        {
            var reason = ReasonToFinishPlaying.StoppedByUser;
            try
            {
                Size size = (VideoResolution ?? VideoCapabilities[0]).FrameSize;
                using (var img = Image.FromFile(source))
                using (var frame = new Bitmap(img, size))
                {
                    while (!stop)
                    {
                        // Every frame hands over the same Bitmap, which is disposed only when
                        // playing ends. AForge gives a new bitmap for each frame and disposes it
                        // after the handlers return.
                        NewFrame?.Invoke(this, frame);
                        Thread.Sleep(40);
                    }
                }
            }
            catch (Exception)
            {
                reason = ReasonToFinishPlaying.VideoSourceError;
            }
            PlayingFinished?.Invoke(this, reason);
        }
    }
}

namespace AForge.Controls
{
    /// <summary>Shows the frames of a video source; the Paint event follows the frame's drawing.</summary>
    public class VideoSourcePlayer : Control
    {
        private readonly object frameLock = new object();
        private Bitmap currentFrame;
        private IVideoSource videoSource;

        public event PlayingFinishedEventHandler PlayingFinished;

        public VideoSourcePlayer()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
        }

        public IVideoSource VideoSource
        {
            get { return videoSource; }
            set
            {
                if (videoSource != null)
                {
                    videoSource.NewFrame -= source_NewFrame;
                    videoSource.PlayingFinished -= source_PlayingFinished;
                }
                videoSource = value;
                if (videoSource != null)
                {
                    videoSource.NewFrame += source_NewFrame;
                    videoSource.PlayingFinished += source_PlayingFinished;
                }
            }
        }

        public bool IsRunning => videoSource != null && videoSource.IsRunning;

        public void Start()
        {
            videoSource?.Start();
        }

        public void SignalToStop()
        {
            videoSource?.SignalToStop();
        }

        /// <summary>A copy of the frame shown now, or null when there is none.</summary>
        public Bitmap GetCurrentVideoFrame()
        {
            lock (frameLock)
                return currentFrame == null ? null : (Bitmap)currentFrame.Clone();
        }

        private void source_NewFrame(object sender, Bitmap frame)
        {
            lock (frameLock)
            {
                currentFrame?.Dispose();
                currentFrame = (Bitmap)frame.Clone();
            }
            try
            {
                if (IsHandleCreated) BeginInvoke(new Action(Invalidate));
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void source_PlayingFinished(object sender, ReasonToFinishPlaying reason)
        {
            lock (frameLock)
            {
                currentFrame?.Dispose();
                currentFrame = null;
            }
            PlayingFinished?.Invoke(this, reason);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            lock (frameLock)
            {
                if (currentFrame != null)
                    e.Graphics.DrawImage(currentFrame, ClientRectangle);
            }
            base.OnPaint(e);
        }
    }
}

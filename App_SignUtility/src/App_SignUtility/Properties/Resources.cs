/*
 * Loads PNG images embedded in the assembly on first use and caches them by name, so each property
 * returns the same shared Bitmap on every read.
 */
using System.Collections.Generic;
using System.Drawing;

namespace App_SignUtility.Properties
{
    /// <summary>
    /// 图片资源（程序集内嵌的 Properties/Images/*.png）
    /// </summary>
    internal static class Resources
    {
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        private static Bitmap Get(string name)
        {
            // The lock makes concurrent first reads of the same name create only one bitmap.
            lock (images)
            {
                if (!images.TryGetValue(name, out Bitmap bmp))
                {
                    // GDI+ reads the stream for the bitmap's lifetime, so it stays open
                    bmp = new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("App_SignUtility.Properties.Images." + name + ".png"));
                    // Callers share this instance, so disposing it would break every later read of
                    // the same name.
                    images[name] = bmp;
                }
                return bmp;
            }
        }

        /// <summary>
        /// Each property name is the resource file name without .png; for example, appcommon reads
        /// App_SignUtility.Properties.Images.appcommon.png.
        /// </summary>
        internal static Bitmap appcommon => Get("appcommon");
        internal static Bitmap appexpert => Get("appexpert");
        internal static Bitmap apptenderer => Get("apptenderer");
        internal static Bitmap action_loadfile => Get("action_loadfile");
        internal static Bitmap action_sign => Get("action_sign");
        internal static Bitmap action_stop => Get("action_stop");
        internal static Bitmap action_cancel => Get("action_cancel");
        internal static Bitmap action_output => Get("action_output");
        internal static Bitmap logo => Get("logo");
        internal static Bitmap qr_refresh => Get("qr_refresh");
        internal static Bitmap qr_scanned => Get("qr_scanned");
    }
}

/*
 * Loads embedded PNG images by name from the assembly's manifest resources. Each property read
 * calls Image.FromStream again, so every read returns a new Image.
 */
using System.Drawing;

namespace App_EncryptUtility.Properties
{
    /// <summary>
    /// 内嵌图片资源（Properties\*.png）
    /// </summary>
    internal class Resources
    {
        private static Image Get(string name)
        {
            // The resource name is built as prefix plus name plus ".png", so qr_logo resolves to
            // App_EncryptUtility.Properties.qr_logo.png.
            return Image.FromStream(typeof(Resources).Assembly.GetManifestResourceStream("App_EncryptUtility.Properties." + name + ".png"));
        }

        internal static Image qr_logo => Get("qr_logo");
        internal static Image qr_refresh => Get("qr_refresh");
        internal static Image qr_scanned => Get("qr_scanned");
        internal static Image Maximize => Get("Maximize");
        internal static Image Normalsize => Get("Normalsize");
        internal static Image viewFile => Get("viewFile");
    }
}

// Stand-in for the Sunny.UI WinForms control library (SunnyUI), which no package source here serves.
// Its controls are plain WinForms subclasses: the properties the designers set are kept without
// effect on drawing, and the behaviour the code uses is real (ShowErrorDialog, UIFlowLayoutPanel.Add).
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Sunny.UI
{
    public enum UIStyle { Custom }

    public enum UILineDashStyle { Solid, Dash }

    public class UIForm : Form
    {
        public bool AllowShowTitle { get; set; } = true;
        public bool ShowRadius { get; set; } = true;
        public bool ShowRect { get; set; } = true;
        public bool ShowShadow { get; set; }
        public bool ShowTitle { get; set; } = true;

        /// <summary>Shows an error message box over this form.</summary>
        public void ShowErrorDialog(string msg, bool showMask = false)
        {
            MessageBox.Show(this, msg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    public class UIButton : Button
    {
        public Color FillColor { get; set; }
        public Color FillDisableColor { get; set; }
        public Color ForeDisableColor { get; set; }
        public Color RectColor { get; set; }
        public Color RectDisableColor { get; set; }
        public UIStyle Style { get; set; }
        public bool StyleCustomMode { get; set; }
        public Font TipsFont { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    public class UILabel : Label
    {
        public UIStyle Style { get; set; }
        public bool StyleCustomMode { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    public class UICheckBox : CheckBox
    {
        public Color CheckBoxColor { get; set; }
        public UIStyle Style { get; set; }
        public bool StyleCustomMode { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    /// <summary>A clickable image (PictureBox, which is ISupportInitialize).</summary>
    public class UIImageButton : PictureBox
    {
        public UIImageButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public UIStyle Style { get; set; }
        public bool StyleCustomMode { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    /// <summary>A horizontal line across the middle of the control.</summary>
    public class UILine : Control
    {
        public UILine()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public Color FillColor { get; set; }
        public Color LineColor { get; set; } = Color.Silver;
        public UILineDashStyle LineDashStyle { get; set; }
        public UIStyle Style { get; set; }
        public bool StyleCustomMode { get; set; }
        public Rectangle ZoomScaleRect { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var pen = new Pen(LineColor) { DashStyle = LineDashStyle == UILineDashStyle.Dash ? DashStyle.Dash : DashStyle.Solid })
                e.Graphics.DrawLine(pen, 0, Height / 2, Width, Height / 2);
            base.OnPaint(e);
        }
    }

    public class UIFlowLayoutPanel : FlowLayoutPanel
    {
        public Color FillColor { get; set; }
        public int Radius { get; set; }
        public Color RectColor { get; set; }
        public bool ShowText { get; set; }
        public UIStyle Style { get; set; }
        public bool StyleCustomMode { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public Rectangle ZoomScaleRect { get; set; }

        /// <summary>Adds a control to the flow.</summary>
        public void Add(Control control)
        {
            Controls.Add(control);
        }
    }
}

// Stand-in for the DSkin WinForms control library, which no package source here serves.
// DSkinComboBox is a plain ComboBox with real data binding: DataBind() binds the DataSource given,
// showing DisplayMember and giving ValueMember as SelectedValue. The designer-only properties are
// kept without effect.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DSkin.Controls.DSkinComboBoxInn;
using DSkin.DirectUI;

namespace DSkin
{
    public enum ResizeGridLocation { LeftTop, LeftBottom, RightTop, RightBottom }

    /// <summary>Colours of the four borders.</summary>
    public class Borders
    {
        public Color AllColor { get; set; }
        public Color BottomColor { get; set; }
        public Color LeftColor { get; set; }
        public Color RightColor { get; set; }
        public Color TopColor { get; set; }
    }
}

namespace DSkin.DirectUI
{
    /// <summary>An image element drawn inside a DSkin control (not a window of its own).</summary>
    public class DuiPictureBox
    {
        public bool AutoSize { get; set; }
        public Font Font { get; set; }
        public Image Image { get; set; }
        public Image[] Images { get; set; }
        public Point Location { get; set; }
        public string Name { get; set; }
        public Size Size { get; set; }
        public PictureBoxSizeMode SizeMode { get; set; }
    }
}

namespace DSkin.Controls.DSkinComboBoxInn
{
    /// <summary>The combo's list part.</summary>
    public class InnerListBox : ListBox, ISupportInitialize
    {
        public InnerListBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public Borders Borders { get; } = new Borders();
        public int ScrollBarWidth { get; set; }
        public double Value { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>The combo's drop-down part.</summary>
    public class InnerToolStripDropDown : System.Windows.Forms.ToolStripDropDown
    {
        public Color BorderColor { get; set; }
        public bool Resizable { get; set; }
        public Color ResizeGridColor { get; set; }
        public Size ResizeGridSize { get; set; }
        public ResizeGridLocation WhereIsResizeGrid { get; set; }
    }
}

namespace DSkin.Controls
{
    public class DSkinComboBox : ComboBox
    {
        private object dataSource;

        public DSkinComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>The list to bind; it takes effect on DataBind().</summary>
        public new object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        /// <summary>Binds the items of DataSource (DisplayMember shown, ValueMember as value).</summary>
        public void DataBind()
        {
            base.DataSource = dataSource;
        }

        public InnerListBox InnerListBox { get; } = new InnerListBox();
        public InnerToolStripDropDown ToolStripDropDown { get; } = new InnerToolStripDropDown();
        public List<DuiPictureBox> DUIControls { get; } = new List<DuiPictureBox>();

        public bool AutoDrawSelecedItem { get; set; }
        public Color ButtonBorderColor { get; set; }
        public int ButtonBorderWidth { get; set; }
        public DialogResult DialogResult { get; set; }
        public Color HoverColor { get; set; }
        public Image HoverImage { get; set; }
        public bool IsDrawText { get; set; }
        public Color ItemHoverBackColor { get; set; }
        public Image NormalImage { get; set; }
        public int PaddingLeft { get; set; }
        public Color PressColor { get; set; }
        public Image PressedImage { get; set; }
        public int Radius { get; set; }
        public bool ShowArrow { get; set; }
        public bool ShowButtonBorder { get; set; }
        public ContentAlignment TextAlign { get; set; }
        public int TextPadding { get; set; }
    }
}

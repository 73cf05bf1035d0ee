// Stand-in for the Infragistics WinForms controls (Infragistics.Win): the shared appearance and enums
// that the project's controls set.
using System.Drawing;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }

    public enum UIElementBorderStyle { Default, None, Solid, Dotted }

    public enum GradientStyle { Default, None, Vertical, Horizontal }

    public enum GradientAlignment { Default, Element, Client, Form }

    public enum TextTrimming { Default, None, EllipsisCharacter }

    public enum HeaderStyle { Default, Standard, WindowsXPCommand, XPThemed }

    public enum HAlign { Default, Left, Center, Right }

    public enum VAlign { Default, Top, Middle, Bottom }

    public enum Alpha { Default, Transparent }

    public enum DropDownStyle { Default, DropDown, DropDownList }

    /// <summary>
    /// The order of a value list's items: by display text, or (DescendingByValue) by data value.
    /// </summary>
    public enum ValueListSortStyle { None, Ascending, Descending, DescendingByValue }

    public class FontData
    {
        public DefaultableBoolean Bold { get; set; }

        public string BoldAsString
        {
            get { return Bold.ToString(); }
            set { Bold = (DefaultableBoolean)System.Enum.Parse(typeof(DefaultableBoolean), value); }
        }
    }

    /// <summary>
    /// How an element looks. The grid reads the colours and the text alignment when it lays itself
    /// out; the label also the transparent back colour, the bold font, the vertical alignment and
    /// the image. The gradient and border settings are kept only.
    /// </summary>
    public class Appearance
    {
        public Color BackColor { get; set; }

        public Alpha BackColorAlpha { get; set; }

        public Color BackColor2 { get; set; }

        public GradientAlignment BackGradientAlignment { get; set; }

        public GradientStyle BackGradientStyle { get; set; }

        public Color BorderColor { get; set; }

        public FontData FontData { get; private set; } = new FontData();

        public Color ForeColor { get; set; }

        /// <summary>
        /// An Image, shown by a label; kept only elsewhere.
        /// </summary>
        public object Image { get; set; }

        public HAlign TextHAlign { get; set; }

        public string TextHAlignAsString
        {
            get { return TextHAlign.ToString(); }
            set { TextHAlign = (HAlign)System.Enum.Parse(typeof(HAlign), value); }
        }

        public TextTrimming TextTrimming { get; set; }

        public VAlign TextVAlign { get; set; }

        public string TextVAlignAsString
        {
            get { return TextVAlign.ToString(); }
            set { TextVAlign = (VAlign)System.Enum.Parse(typeof(VAlign), value); }
        }
    }
}

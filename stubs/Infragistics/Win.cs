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

    public enum HeaderStyle { Default, Standard, WindowsXPCommand }

    public enum HAlign { Default, Left, Center, Right }

    /// <summary>
    /// How an element looks. The grid reads the colours and the text alignment when it lays itself
    /// out; the gradient and border settings are kept only.
    /// </summary>
    public class Appearance
    {
        public Color BackColor { get; set; }

        public Color BackColor2 { get; set; }

        public GradientAlignment BackGradientAlignment { get; set; }

        public GradientStyle BackGradientStyle { get; set; }

        public Color BorderColor { get; set; }

        public Color ForeColor { get; set; }

        public HAlign TextHAlign { get; set; }

        public string TextHAlignAsString
        {
            get { return TextHAlign.ToString(); }
            set { TextHAlign = (HAlign)System.Enum.Parse(typeof(HAlign), value); }
        }

        public TextTrimming TextTrimming { get; set; }
    }
}

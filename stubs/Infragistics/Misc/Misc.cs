// Stand-in for the Infragistics WinForms controls (Infragistics.Win.Misc): the label over a Label
// and the button over a Button.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraLabel : Label
    {
        private Appearance appearance;

        /// <summary>
        /// Applied when set: the back colour (transparent for BackColorAlpha Transparent), the fore
        /// colour, a bold font, the image and the text alignment. Later changes to it are not seen.
        /// </summary>
        public Appearance Appearance
        {
            get { return appearance ?? (appearance = new Appearance()); }
            set
            {
                appearance = value;
                if (value == null)
                {
                    return;
                }
                if (!value.BackColor.IsEmpty)
                {
                    BackColor = value.BackColor;
                }
                if (value.BackColorAlpha == Alpha.Transparent)
                {
                    BackColor = Color.Transparent;
                }
                if (!value.ForeColor.IsEmpty)
                {
                    ForeColor = value.ForeColor;
                }
                if (value.FontData.Bold != DefaultableBoolean.Default)
                {
                    Font = new Font(Font, value.FontData.Bold == DefaultableBoolean.True ? Font.Style | FontStyle.Bold : Font.Style & ~FontStyle.Bold);
                }
                if (value.Image is Image)
                {
                    Image = (Image)value.Image;
                }
                if (value.TextHAlign != HAlign.Default || value.TextVAlign != VAlign.Default)
                {
                    int column = value.TextHAlign == HAlign.Center ? 1 : value.TextHAlign == HAlign.Right ? 2 : 0;
                    int row = value.TextVAlign == VAlign.Middle ? 1 : value.TextVAlign == VAlign.Bottom ? 2 : 0;
                    // ContentAlignment: TopLeft 1, TopCenter 2, TopRight 4, then times 16 per row.
                    TextAlign = (ContentAlignment)((1 << column) << (4 * row));
                }
            }
        }
    }

    public class UltraButton : Button
    {
    }
}

// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinEditors): the date and
// time editor over a DateTimePicker whose check box stands for a value: unchecked, the Value is null
// and the editor shows nothing.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraDateTimeEditor : DateTimePicker, ISupportInitialize
    {
        private object lastValue;
        private string maskInput;
        private bool setting;

        public UltraDateTimeEditor()
        {
            ShowCheckBox = true;
            Format = DateTimePickerFormat.Custom;
            MaskInput = "{date}";
            lastValue = Value;
        }

        /// <summary>
        /// The date (and time) that the editor holds, also while its Value is null.
        /// </summary>
        public DateTime DateTime
        {
            get { return base.Value; }
            set { Value = value; }
        }

        /// <summary>
        /// The input mask, shown as the picker's custom format: {date}, {time} and {longtime} become
        /// the culture's short date, short time and long time patterns; other text is taken as a
        /// DateTime format.
        /// </summary>
        public string MaskInput
        {
            get { return maskInput; }
            set
            {
                maskInput = value;
                ShowValue();
            }
        }

        /// <summary>
        /// Empty while the Value is null; set to null or empty, it clears the Value.
        /// </summary>
        public override string Text
        {
            get { return Checked ? base.Text : string.Empty; }
            set { Value = string.IsNullOrEmpty(value) ? null : (object)System.DateTime.Parse(value, CultureInfo.CurrentCulture); }
        }

        /// <summary>
        /// A DateTime, or null when the check box is cleared.
        /// </summary>
        public new object Value
        {
            get { return Checked ? (object)base.Value : null; }
            set
            {
                setting = true;
                try
                {
                    if (value != null)
                    {
                        base.Value = Convert.ToDateTime(value);
                    }
                    Checked = value != null;
                }
                finally
                {
                    setting = false;
                }
                Sync();
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            Sync();
        }

        // Mono's picker toggles its check box on the mouse and the space key without raising
        // ValueChanged; these overrides see the change.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Sync();
        }

        protected override void OnValueChanged(EventArgs eventargs)
        {
            if (!setting)
            {
                Sync();
            }
        }

        private void ShowValue()
        {
            string format = (maskInput ?? "{date}").Replace("{date}", CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern)
                .Replace("{time}", CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern)
                .Replace("{longtime}", CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern);
            CustomFormat = Checked ? format : " ";
        }

        /// <summary>
        /// Shows the value (or nothing) and raises ValueChanged once when the Value has changed.
        /// </summary>
        private void Sync()
        {
            ShowValue();
            object value = Value;
            if (!Equals(value, lastValue))
            {
                lastValue = value;
                base.OnValueChanged(EventArgs.Empty);
            }
        }
    }
}

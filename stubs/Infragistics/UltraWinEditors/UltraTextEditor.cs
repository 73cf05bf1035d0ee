// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinEditors): the text editor
// (a TextBox) and its editor buttons. Alone on a form it shows its ButtonsRight as small buttons at
// its right edge. The grid uses it as a cell editor: it masks the cell with the PasswordChar and
// shows the ButtonsRight while the cell is edited.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public delegate void EditorButtonEventHandler(object sender, EditorButtonEventArgs e);

    public class UltraTextEditor : TextBox, ISupportInitialize
    {
        public UltraTextEditor()
        {
            ButtonsRight = new EditorButtonsCollection(this);
        }

        public EditorButtonsCollection ButtonsRight { get; private set; }

        public ScrollBars Scrollbars
        {
            get { return ScrollBars; }
            set { ScrollBars = value; }
        }

        /// <summary>
        /// The text, or null when it is empty.
        /// </summary>
        public object Value
        {
            get { return Text.Length == 0 ? null : Text; }
            set { Text = Convert.ToString(value); }
        }

        public event EditorButtonEventHandler EditorButtonClick;

        /// <summary>
        /// Raised whenever the text changes.
        /// </summary>
        public event EventHandler ValueChanged;

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        internal void OnEditorButtonClick(EditorButtonEventArgs e)
        {
            EditorButtonClick?.Invoke(this, e);
        }

        /// <summary>
        /// Puts one Button per editor button at the right edge, in their order from left to right;
        /// a click raises EditorButtonClick with no context. Only a shown editor gets them.
        /// </summary>
        internal void ShowButtons()
        {
            if (!IsHandleCreated)
            {
                return;
            }
            foreach (Button old in Controls.OfType<Button>().ToList())
            {
                Controls.Remove(old);
                old.Dispose();
            }
            foreach (EditorButton editorButton in ButtonsRight)
            {
                var button = new CaptionButton { Caption = editorButton.Text, Dock = DockStyle.Right, BackColor = SystemColors.Control, Cursor = Cursors.Default, TabStop = false };
                button.Width = Math.Max(20, TextRenderer.MeasureText(editorButton.Text ?? string.Empty, Font).Width + 8);
                button.Click += (s, args) => OnEditorButtonClick(new EditorButtonEventArgs(editorButton, null));
                Controls.Add(button);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ShowButtons();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, e);
        }
    }

    /// <summary>
    /// A button that draws its own caption: at a text editor's height Mono's Button leaves its text out.
    /// </summary>
    internal class CaptionButton : Button
    {
        public string Caption { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Caption, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
        }
    }

    public class EditorButtonsCollection : Collection<EditorButton>
    {
        private readonly UltraTextEditor owner;

        internal EditorButtonsCollection(UltraTextEditor owner)
        {
            this.owner = owner;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            owner.ShowButtons();
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            base.InsertItem(index, item);
            owner.ShowButtons();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.ShowButtons();
        }

        protected override void SetItem(int index, EditorButton item)
        {
            base.SetItem(index, item);
            owner.ShowButtons();
        }
    }

    public class EditorButton
    {
        public EditorButton()
        {
        }

        public EditorButton(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public string Text { get; set; }
    }

    public class EditorButtonEventArgs : EventArgs
    {
        public EditorButtonEventArgs(EditorButton button, object context)
        {
            Button = button;
            Context = context;
        }

        public EditorButton Button { get; private set; }

        /// <summary>
        /// What the editor edits: the grid's cell (UltraGridCell) when it edits one, else null.
        /// </summary>
        public object Context { get; private set; }
    }
}

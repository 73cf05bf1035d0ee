// Stand-in for the Infragistics WinForms controls (Infragistics.Win.UltraWinEditors): the text editor
// (a TextBox) and its editor buttons. The grid uses it as a cell editor: it masks the cell with the
// PasswordChar and shows the ButtonsRight while the cell is edited.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public delegate void EditorButtonEventHandler(object sender, EditorButtonEventArgs e);

    public class UltraTextEditor : TextBox
    {
        public List<EditorButton> ButtonsRight { get; private set; } = new List<EditorButton>();

        public event EditorButtonEventHandler EditorButtonClick;

        internal void OnEditorButtonClick(EditorButtonEventArgs e)
        {
            EditorButtonClick?.Invoke(this, e);
        }
    }

    public class EditorButton
    {
        public EditorButton(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }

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
        /// What the editor edits: the grid's cell (UltraGridCell) when it edits one.
        /// </summary>
        public object Context { get; private set; }
    }
}

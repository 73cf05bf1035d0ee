using System.Windows.Forms;

namespace Zenvatec
{
    /// <summary>
    /// Helpers of the presentation controls.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs the method on the control's thread: queued when called from another thread, at once
        /// otherwise, and at once when there is no control or it has no window (not yet shown, or
        /// closed), as Windows Forms' InvokeRequired answers for such a control.
        /// </summary>
        public static void BeginInvokeIfRequired(this Control control, MethodInvoker method)
        {
            if (control != null && control.IsHandleCreated && control.InvokeRequired)
            {
                control.BeginInvoke(method);
            }
            else
            {
                method();
            }
        }

        /// <summary>
        /// Runs the method on the control's thread and waits for it when called from another thread;
        /// at once as BeginInvokeIfRequired does.
        /// </summary>
        public static void InvokeIfRequired(this Control control, MethodInvoker method)
        {
            if (control != null && control.IsHandleCreated && control.InvokeRequired)
            {
                control.Invoke(method);
            }
            else
            {
                method();
            }
        }

        /// <summary>
        /// The form that holds the control, or null.
        /// </summary>
        public static Form GetParentForm(this Control control)
        {
            return control.FindForm();
        }
    }
}

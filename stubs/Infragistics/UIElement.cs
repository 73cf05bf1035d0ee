// Stand-in for the Infragistics WinForms controls (Infragistics.Win): the UI element of a control's
// point, as far as the project asks it what it shows (the grid's row there).
using System;
using System.Drawing;

namespace Infragistics.Win
{
    public class UIElement
    {
        private readonly object context;
        private readonly Func<Point, UIElement> elementAt;

        internal UIElement(object context, Func<Point, UIElement> elementAt)
        {
            this.context = context;
            this.elementAt = elementAt;
        }

        /// <summary>
        /// The element at a point of the control's client area, or null.
        /// </summary>
        public UIElement ElementFromPoint(Point point)
        {
            return elementAt == null ? null : elementAt(point);
        }

        /// <summary>
        /// What the element shows, if it is of the type asked for (the grid: its row); else null.
        /// </summary>
        public object GetContext(Type type)
        {
            return type.IsInstanceOfType(context) ? context : null;
        }
    }

    /// <summary>
    /// A list of values to choose from, as a filter drop-down offers; the sort style is kept only.
    /// </summary>
    public class ValueList
    {
        public ValueListSortStyle SortStyle { get; set; }
    }
}

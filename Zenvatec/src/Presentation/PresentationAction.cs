/*
 * Describes a command that a grid shows as a button column: its group and name, the header caption
 * and button text, a column size, and the delegate that runs with the clicked row's object.
 */
using System;

namespace Zenvatec.Presentation
{
    public class PresentationAction
    {
        /// <summary>
        /// Chains to the five-argument constructor first, then sets CanPerformAction, whose private
        /// setter means a constructor is the only place it can be given.
        /// </summary>
        public PresentationAction(string group, string name, string displayName, string caption, FieldSize size, Predicate<object> canPerformAction) : this(group, name, displayName, caption, size)
        {
            this.CanPerformAction = canPerformAction;
        }

        public PresentationAction(string group, string name, string displayName, string caption, FieldSize size) : this()
        {
            this.Group = group;
            this.Name = name;
            this.DisplayName = displayName;
            this.Caption = caption;
            this.Size = size;
        }

        public PresentationAction() { }

        /// <summary>
        /// No constructor sets this, so it must be assigned before Grid's button click handler
        /// invokes it with the row's bound object.
        /// </summary>
        public Action<object> Action { get; set; }

        public Predicate<object> CanPerformAction { get; private set; }

        public string Caption { get; set; }

        public string DisplayName { get; set; }

        public string Group { get; set; }

        public bool Hidden { get; set; }

        public string Name { get; set; }

        public char PasswordCharacter { get; set; }

        public FieldSize Size { get; set; }
    }
}

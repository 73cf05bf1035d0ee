using System;

namespace Zenvatec.Presentation
{
    /// <summary>
    /// Describes one field of an entity's presentation: its group, name, caption and width, how
    /// its value is read and written, and where it is shown.
    /// </summary>
    public class PresentationField
    {
        public PresentationField()
        {
            FileBrowserInfo = new FileBrowserInfo();
        }

        public PresentationField(PresentationFieldGroup group, string name, string displayName, FieldSize size, Type componentType, Type propertyType)
            : this()
        {
            Group = group;
            Name = name;
            DisplayName = displayName;
            Size = size;
            ComponentType = componentType;
            PropertyType = propertyType;
        }

        public Type ComponentType { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// A file picker for the field's value is offered when its InitialDirectory is set.
        /// </summary>
        public FileBrowserInfo FileBrowserInfo { get; set; }

        public Func<object, object> Getter { get; set; }

        public PresentationFieldGroup Group { get; set; }

        /// <summary>
        /// Hides the field's grid column, as IsShownInGrid false does.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Whether a value from outside (InputRequested of the presentation) may be entered into
        /// the field's active grid cell.
        /// </summary>
        public bool IsExternalInputAllowed { get; set; }

        public bool IsSelectionDisplayMember { get; private set; }

        public bool IsSelectionValueMember { get; private set; }

        public bool IsShownInDetail { get; private set; }

        public bool IsShownInGrid { get; private set; }

        public bool IsShownInSelection { get; private set; }

        public string Name { get; set; }

        /// <summary>
        /// The character that masks the field's value; char.MinValue shows it plain.
        /// </summary>
        public char PasswordCharacter { get; set; }

        public Type PropertyType { get; set; }

        /// <summary>
        /// The list that the field's value is chosen from (its presentation gives the value and
        /// display members), or null.
        /// </summary>
        public object SelectionDataSource { get; set; }

        public Action<object, object> Setter { get; set; }

        public FieldSize Size { get; set; }

        public void SetDisplay(bool isShownInGrid, bool isShownInDetail, bool isShownInSelection)
        {
            SetDisplay(isShownInGrid, isShownInDetail, isShownInSelection, false, false);
        }

        /// <summary>
        /// Where the field is shown, and whether it is the value or the text of a selection list.
        /// </summary>
        public void SetDisplay(bool isShownInGrid, bool isShownInDetail, bool isShownInSelection, bool isSelectionValueMember, bool isSelectionDisplayMember)
        {
            IsShownInGrid = isShownInGrid;
            IsShownInDetail = isShownInDetail;
            IsShownInSelection = isShownInSelection;
            IsSelectionValueMember = isSelectionValueMember;
            IsSelectionDisplayMember = isSelectionDisplayMember;
        }

        /// <summary>
        /// A descriptor that binds the field by its getter and setter.
        /// </summary>
        public PropertyDescriptor ToPropertyDescriptor()
        {
            return new PropertyDescriptor(Name, DisplayName, ComponentType, PropertyType)
            {
                Getter = Getter,
                Setter = Setter
            };
        }
    }
}

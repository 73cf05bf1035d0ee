namespace Zenvatec.Presentation
{
	/// <summary>
	/// Represents a detail view of an object of the Group type.
	/// </summary>
	public class GroupPresentation : PresentationBase
	{
		private PresentationField _name;

		/// <summary>
		/// Initializes a new instance of the GroupPresentation class.
		/// </summary>
		public GroupPresentation()
		{
		    // The getter and setter cast the component to Group and the value to string. Any other
		    // type throws InvalidCastException.
		    this._name = new PresentationField(PresentationFieldGroup.Main, "Name", "Name", FieldSize.Medium, typeof(Group), typeof(string));
			this._name.SetDisplay(true, true, true);
			this._name.Getter = component => ((Group)component).Name;
			this._name.Setter = (component, value) => ((Group)component).Name = (string)value;
		}
		
		/// <summary>
		/// Gets the Name presentation property.
		/// </summary>
		public PresentationField Name
		{
			get { return this._name; }
			private set { this._name = value; }
		}
    }
}

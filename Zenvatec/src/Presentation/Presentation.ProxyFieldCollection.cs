/*
 * Exposes a proxy's fields as a bindable list through ITypedList. One entry is added per field of
 * the presentation, and binding code reads each entry through three synthetic columns, Group,
 * Caption and Value, instead of reflecting over the entry type.
 */
using System.ComponentModel;
using System.Linq;

namespace Zenvatec.Presentation
{
	public class PresentationProxyFieldCollection : EntityList<PresentationProxyField>, ITypedList
	{
		public PresentationProxyFieldCollection(PresentationProxy proxy, PresentationBase presentation)
		{
			foreach (var field in presentation.Fields)
			{
				Add(new PresentationProxyField(proxy, proxy, field));
			}
		}

		public PropertyDescriptorCollection GetItemProperties(System.ComponentModel.PropertyDescriptor[] listAccessors)
		{
			var groupPropertyDescriptor = new Presentation.PropertyDescriptor("Group", "Group", typeof(PresentationField), typeof(string))
			{
				Getter = component => ((PresentationProxyField)component).Group,
			};

			var captionPropertyDescriptor = new Presentation.PropertyDescriptor("Caption", "Caption", typeof(PresentationField), typeof(string))
			{
				Getter = component => ((PresentationProxyField)component).Caption,
			};

			// Only Value is given a Setter, so Group and Caption report IsReadOnly as true and
			// Value is the only editable column.
			var valuePropertyDescriptor = new Presentation.PropertyDescriptor("Value", "Value", typeof(PresentationField), typeof(object))
			{
				Getter = component => ((PresentationProxyField)component).Value,
				Setter = (component, value) => ((PresentationProxyField)component).Value = value
			};

			var descriptors = new EntityCollection<System.ComponentModel.PropertyDescriptor>
				{
					groupPropertyDescriptor,
					captionPropertyDescriptor,
					valuePropertyDescriptor,
				};

			// A new descriptor collection is built on every call. listAccessors is ignored, so any
			// nested list request gets the same three columns.
			return new PropertyDescriptorCollection(descriptors.ToArray());
		}

		public string GetListName(System.ComponentModel.PropertyDescriptor[] listAccessors)
		{
			return "Properties";
		}
	}
}

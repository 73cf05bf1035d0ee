/*
 * Answers ITypedList requests from a PresentationBase, so bound lists take their columns and name
 * from the presentation.
 */
using System;
using System.ComponentModel;
using Zenvatec.Presentation;

namespace Zenvatec.Mixins
{
    [Serializable]
    public class TypedListMixin : ITypedList
    {
        public TypedListMixin(PresentationBase presentation)
        {
            this.Presentation = presentation;
        }

        public PresentationBase Presentation { get; private set; }

        public System.ComponentModel.PropertyDescriptorCollection GetItemProperties(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            // listAccessors is ignored, so nested list requests get the same top-level
            // descriptors.
            return this.Presentation.PropertyDescriptors;
        }

        public string GetListName(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            return this.Presentation.Caption;
        }
    }
}

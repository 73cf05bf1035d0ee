/*
 * Attribute with a settable integer Order and no other data.
 */
namespace Zenvatec.Presentation
{
    using System;

    public class PresentationFieldAttribute : Attribute
    {
        public int Order { get; set; }

        public PresentationFieldAttribute()
        {
        }
    }
}

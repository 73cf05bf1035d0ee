/*
 * Attribute with a settable integer Order and no other data.
 */
namespace Zenvatec.Presentation
{
    using System;

    public class PresentationListAttribute : Attribute
    {
        public PresentationListAttribute()
        {
        }

        public int Order { get; set; }
    }
}

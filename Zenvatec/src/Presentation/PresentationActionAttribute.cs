/*
 * Attribute with a settable integer Order and no other data.
 */
namespace Zenvatec.Presentation
{
    using System;

    public class PresentationActionAttribute : Attribute
    {
        public PresentationActionAttribute()
        {
        }

        public int Order { get; set; }
    }
}

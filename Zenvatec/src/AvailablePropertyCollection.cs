/*
 * Gives List<AvailableProperty> its own type name, adding no members.
 */
using System.Collections.Generic;

namespace Zenvatec
{
    public class AvailablePropertyCollection : List<AvailableProperty>
    { }
}

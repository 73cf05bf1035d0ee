/*
 * Builds Group and Node entities through Generator, binding each to the given data context before
 * assigning its values.
 */
using System;

namespace Zenvatec
{
    /// <summary>
    /// Provides utility methods for commonly used entity services.
    /// </summary>
    public static class EntityUtility
    {
        public static Group CreateGroup( object dataContext, Guid id, string name )
        {
            Group group = Generator.CreateInstance<Group>();
            // Binding comes before the property sets, so Name and the data ID are assigned to an
            // entity already tied to dataContext.
            group.ToBindable().Initialize( dataContext );
            group.Name = name;
            group.SetDataID( id );
            return group;
        }

        public static Node CreateNode( object dataContext, Guid id, string caption, string type, object item )
        {
            Node node = Generator.CreateInstance<Node>();
            node.ToBindable().Initialize( dataContext );
            node.Item = item;
            node.Caption = caption;
            return node;
        }
    }
}

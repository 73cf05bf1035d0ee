using System;

namespace Zenvatec
{
    /// <summary>
    /// Encapsulates a node as a recursive data structure containing an item which can
    /// be an object or a reference.
    /// </summary>
    public class Node
    {
        private NodeCollection _children;
        private object _item;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the node data structure.
        /// </summary>
        public Node()
        {
            // The collection is given this node, so every node starts with a non-null, empty child
            // collection.
            this.Children = Generator.CreateInstance<NodeCollection>(this);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the caption of the node.
        /// </summary>
        public virtual string Caption
        {
            get
            {
                // Both a null item and an item equal to the empty string give an empty caption. An
                // item without ICaption falls back to ToString.
                if (this.Item == null || this.Item.Equals(string.Empty)) return string.Empty;
                if (!this.Item.Implements(typeof(ICaption))) return this.Item.ToString();
                return (this.Item as ICaption).Caption;
            }
            set
            {
                // The setter does nothing when the item is null or does not implement ICaption.
                if (this.Item != null && this.Item.Implements(typeof(ICaption)))
                {
                    (this.Item as ICaption).Caption = value;
                }
            }
        }

        /// <summary>
        /// Gets the inherently recursive data structure of the node.
        /// </summary>
        public virtual NodeCollection Children
        {
            get { return this._children; }
            private set { this._children = value; }
        }

        /// <summary>
        /// Gets or sets an object representing the item that a node is wrapped around.
        /// </summary>
        public virtual object Item
        {
            get { return this._item; }
            set { this._item = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Creates a new node containing the item, and then adds it to the collection of children.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public virtual Node AddNode(object item)
        {
            // Create the node instance.
            Node node = Generator.CreateInstance<Node>(this.Children);

            // Initialize the hierarchy.
            node.ToNestable().SetParent(this.Children.ToNestable());

            // Initialize the data context.
            node.ToBindable().Initialize(this.ToBindable().DataContext);

            // Initialize the data source and data model.
            var itemDataSource = item.ToBindable().DataSource;
            // The item's DataSource must have a public property named ID holding a Guid. Otherwise
            // the lookup or the cast throws before the node is added to Children.
            object id = itemDataSource.GetType().GetProperty("ID").GetValue(itemDataSource, null);
            // The node is initialised and fetched before it joins Children, and Item is assigned
            // last.
            node.ToBindable().Fetch((Guid)id);

            // Add the child.
            this.Children.Add(node);

            // Set the item.
            node.Item = item;

            // Return the reference of the added node.
            return node;
        }

        #endregion
    }
}

using System;

namespace Zenvatec
{
    /// <summary>
    /// A named group of items in a tree of nodes. Created by the Generator, its ID and Name are
    /// read from and written to its record through the binding adapter registered for Group.
    /// </summary>
    public class Group : ICaption
    {
        public virtual Guid ID { get; set; }

        public virtual string Name { get; set; }

        public string Caption
        {
            get { return Name; }
            set { Name = value; }
        }

        public virtual void SetDataID(Guid id)
        {
            ID = id;
        }
    }
}

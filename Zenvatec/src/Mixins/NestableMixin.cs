using System;

namespace Zenvatec.Mixins
{
    /// <summary>
    /// Gives a generated object its place in the hierarchy, as BusinessBase has it.
    /// </summary>
    [Serializable]
    public class NestableMixin : INestable
    {
        public bool IsRoot { get; set; }

        public INestable Parent { get; private set; }

        /// <summary>
        /// A root returns its Parent; a non-root without a parent throws while walking up.
        /// </summary>
        public INestable Root
        {
            get { return IsRoot ? Parent : Parent.Root; }
        }

        public void SetParent(INestable entityParent)
        {
            Parent = entityParent;
        }
    }
}

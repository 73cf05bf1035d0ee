namespace Zenvatec
{
    /// <summary>
    /// An object in the object model's hierarchy: an entity in its parent collection, a child
    /// collection under its parent entity.
    /// </summary>
    public interface INestable
    {
        INestable Parent { get; }

        INestable Root { get; }

        void SetParent(INestable entityParent);
    }
}

namespace Zenvatec.Presentation
{
    /// <summary>
    /// The width class of a field's or action's column.
    /// </summary>
    public enum FieldSize
    {
        Tiny,
        Small,
        Medium,
        Large,
        Huge
    }
}

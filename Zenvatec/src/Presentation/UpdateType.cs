namespace Zenvatec.Presentation
{
    /// <summary>
    /// What an update request asks of the active presentation control.
    /// </summary>
    public enum UpdateType
    {
        Apply,
        Delete,
        UpdateAndClose,
        UpdateAndNew
    }
}

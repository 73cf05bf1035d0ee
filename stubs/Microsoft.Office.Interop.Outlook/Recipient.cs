// Stand-in for Outlook's Recipient (Microsoft.Office.Interop.Outlook): the type only, which the
// program names in an alias; a mail item here keeps its recipients as the To text.
namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>A recipient of an item.</summary>
    public interface Recipient
    {
    }
}

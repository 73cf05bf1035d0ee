// Stand-in for Outlook's Application (Microsoft.Office.Interop.Outlook): the application object,
// which here makes mail items only and needs no running Outlook.
using System;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>The kinds of item that CreateItem makes; only mail here.</summary>
    public enum OlItemType
    {
        olMailItem = 0
    }

    /// <summary>Outlook's application object.</summary>
    public interface Application
    {
        /// <summary>A new, empty item of the kind (a MailItem for olMailItem).</summary>
        object CreateItem(OlItemType ItemType);
    }

    /// <summary>The creatable class of the application object.</summary>
    public class ApplicationClass : Application
    {
        public object CreateItem(OlItemType ItemType)
        {
            if (ItemType != OlItemType.olMailItem)
                throw new ArgumentOutOfRangeException("ItemType", ItemType, "Only mail items can be made.");
            return new OutboxMailItem();
        }
    }
}

/*
 * A drop-down held to its list that offers connection methods. It holds fixed automatic, direct
 * and TapWatchCom choices, an IP choice when the security client allows IP connections, and then
 * each modem that RAS reports. Each entry uses the same string for its display text and its value,
 * so the stored last-used method can be matched back to an entry. Populate is internal and clears
 * the list first, so other code can rebuild it.
 */
using DotRas;
using System.ComponentModel;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.Security;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Databases.Properties;

namespace Zenvatec.Combos
{
    public sealed class RdlConnectionMethodCombo : UltraComboEditor
    {
        //-- -- -- -- -- -- --
        // Constructors
        //-------------

        public RdlConnectionMethodCombo()
        {
            DropDownStyle = DropDownStyle.DropDownList;
            LimitToList = true;
            
            Populate();
        }

        internal void Populate()
        {
            if (LicenseManager.UsageMode != LicenseUsageMode.Runtime)
                return;

            Items.Clear();
            this.Items.Add(Resources.AutoText, Resources.AutoText);
            this.Items.Add(Resources.DirectConnectionText, Resources.DirectConnectionText);
            this.Items.Add(Resources.TapWatchComConnectionText, Resources.TapWatchComConnectionText);
            if (SecurityClient.IsAllowIpConnect)
                this.Items.Add(Resources.IPConnectionText, Resources.IPConnectionText);
            // Any error while listing RAS devices is ignored, which leaves only the fixed entries.
            try
            {
                foreach (RasDevice device in RasDevice.GetDevices())
                {
                    if (device.DeviceType == RasDeviceType.Modem)
                        this.Items.Add(device.Name, device.Name);
                }
            }
            catch
            {
                // do nothing
            }

            // The first entry stays selected when the last-used method matches nothing, for
            // example a modem that is no longer listed.
            base.SelectedItem = Items[0];

            // At runtime, do something more useful: select the item last used.
            string lastUsedRdl = DataLoggerClient.GetRdlConnectionMethod();
            for (int i = 0; i < Items.Count; i++)
            {
                // The match is exact string equality on the value, so a stored name that differs
                // in case or spacing leaves the first entry selected.
                if ((string) Items[i].DataValue == lastUsedRdl)
                {
                    base.SelectedItem = Items[i];
                    break;
                }
            }
        }
    }
}

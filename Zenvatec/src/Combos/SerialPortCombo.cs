/*
 * A drop-down held to its list that offers connection ports: a probe entry, an IP-through-RDL
 * entry, and then every serial port name the system reports. At runtime it reads the stored serial
 * port from the cached system settings, creating and saving default settings when none exist. It
 * selects the entry matching the stored port, otherwise the first entry.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec;
using Zenvatec.TapWatch.Databases.Properties;
using Zenvatec.TapWatch.Databases.DataEntities;
using System.Data.Linq;

namespace Zenvatec.Combos
{
    public sealed class SerialPortCombo : UltraComboEditor
    {
        //-- -- -- -- -- -- --
        // Constructors
        //-------------

        public SerialPortCombo()
        {
            DropDownStyle = DropDownStyle.DropDownList;
            LimitToList = true;

            Populate();
        }

        void Populate()
        {
            if (LicenseManager.UsageMode != LicenseUsageMode.Runtime)
                return;

            Items.Clear();
            Items.Add(Resources.ProbeText, Resources.ProbeText);
            Items.Add(Resources.IPConnectionThroughRDLText, Resources.IPConnectionThroughRDLText);
            // GetPortNames does not guarantee any order, and an empty array leaves only the two
            // fixed entries.
            String[] ports = SerialPort.GetPortNames();
            foreach (string port in ports)
                Items.Add(port, port);

            // Default selection to the radio serial port
            base.SelectedIndex = 0;

            // Now try to do something more useful
            using (var dc = Context.GetCacheDataContext())
            {
                SystemSettings ss = dc.SystemSettings.FirstOrDefault();
                // When no settings row exists, a default one is saved here, so later reads of the
                // cache find one.
                if (ss == null)
                {
                    ss = new SystemSettings();
                    ss.Initialize();
                    dc.SystemSettings.InsertOnSubmit(ss);
                    dc.SubmitChanges();
                }

                for (int i = 0; i < Items.Count; i++)
                {
                    // The stored port is compared as an exact string, so a port that is no longer
                    // present leaves index 0 selected.
                    if ((String)Items[i].DataValue == ss.SerialPort)
                    {
                        base.SelectedIndex = i;
                        break;
                    }
                }

                dc.Connection.Close();
            }
        }
    }
}

/*
 * A drop-down of network models whose device type is repeater, ordered by name, each with its ID
 * as the value and its name as the display text. It can be built with or without a repeater model
 * ID. Setting ExistingRepeaterModelID stores the new ID and rebuilds the list. At design time the
 * list stays empty, and the style and list restriction keep their defaults.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.Databases.RepeaterModelModules;
namespace Zenvatec.Combos
{
    public class RepeaterModelCombo : UltraComboEditor
    {
        //-- -- -- -- -- -- --
        // Instance Variables (private)
        //-------------

        private Guid existingRepeaterModelID;

        //-- -- -- -- -- -- --
        // Constructors
        //-------------
        public RepeaterModelCombo(Guid existingRepeaterModelID)
        {
            this.existingRepeaterModelID = existingRepeaterModelID;
            Populate();
        }
        public RepeaterModelCombo()
        {
            Populate();
        }

        //-- -- -- -- -- -- --
        // Properties
        //-------------

        public Guid ExistingRepeaterModelID
        {
            get
            {
                return existingRepeaterModelID;
            }
            set {
                // Each assignment reruns Populate, which clears and refills the items.
                existingRepeaterModelID = value;
                Populate();
            }
        }

        public void Populate()
        {
            // The drop-down style and list restriction are set inside this runtime check rather
            // than in the constructors, so they take effect only at runtime.
            if (LicenseManager.UsageMode != LicenseUsageMode.Runtime)
                return;

            // Set defaults
            DropDownStyle = DropDownStyle.DropDownList;
            LimitToList = true;
            // Clearing first stops repeated calls through the property setter from adding
            // duplicate entries.
            Items.Clear();

            // Choose the repeater models.
            var networkModels = from t
                                in NetworkModel.ListByRdlId.Values
                                where t.DeviceType == (int)DeviceType.Repeater
                                orderby t.Name
                                select new { t.ID, t.Name };

            // Insert the matching models into the dropdown.
            foreach (var networkModel in networkModels)
            {
                // No entry is selected after filling, so the combo starts with nothing chosen.
                Items.Add(networkModel.ID, networkModel.Name);
            }
        }
    }
}

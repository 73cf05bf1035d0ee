/*
 * Fills a combo with utility types ordered by name, optionally narrowed to those that match one
 * meter model. With no model ID, or with one particular fixed ID, all types are listed. Otherwise
 * the model's UtilityTypeCode is looked up and compared with each type's TapWatch2Index.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.Combos
{
    /// <summary>
    /// UtilityType select combo box.
    /// </summary>
    public class UtilityTypeCombo : UltraComboEditor
    {
        /// <summary>
        /// Holds Guid.Empty when the control is built without an argument, which selects the
        /// unfiltered list.
        /// </summary>
        private Guid filterMeterModelID;

        /// <summary>
        /// Constructor.
        /// </summary>
        public UtilityTypeCombo()
        {
            Populate();
        }
        public UtilityTypeCombo(Guid filterMeterModelID)
        {
            this.filterMeterModelID = filterMeterModelID;
            Populate();
        }
        protected void Populate()
        {
            // This step is skipped in design mode, so the designer never reads the data lists.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
                DropDownStyle = DropDownStyle.DropDown;
                LimitToList = true;

                if (filterMeterModelID.Equals(Guid.Empty) || filterMeterModelID.Equals(new Guid("2e736371-01c9-4c06-afbc-b515328f03e9")))
                {
                    var items = 
                        from u in UtilityType.ListByRdlId.Values 
                        orderby u.Name 
                        select new { u.ID, u.Name };
                    foreach (var i in items)
                        Items.Add(i.ID, i.Name);
                }
                else
                {
                    // Takes the first model with the given ID from MeterModel.ListByRdlId, and
                    // only its UtilityTypeCode is used.
                    string utilityTypeCode = MeterModel.ListByRdlId.Values.Where(m => m.ID.Equals(filterMeterModelID)).FirstOrDefault().UtilityTypeCode;
                    var items = 
                        from u in UtilityType.ListByRdlId.Values 
                        where u.TapWatch2Index.Equals(utilityTypeCode)
                        orderby u.Name 
                        select new { u.ID, u.Name };
                    foreach (var i in items)
                        Items.Add(i.ID, i.Name);
                }
            }
        }
    }
}

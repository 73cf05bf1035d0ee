/*
 * A drop-down held to its own list, whose entries are the values of the FASiteTypes enumeration,
 * bound as its data source when it is built.
 */
using System;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Zenvatec;
using Zenvatec.Security;
using Zenvatec.TapWatch.Databases.DataEntities;
using Zenvatec.TapWatch.LoggerWare.PgDatabase;

namespace Zenvatec.Combos
{

    public sealed class FaTxIdFormatCombo : UltraComboEditor
    {
        //-- -- -- -- -- -- --
        // Constructors
        //-------------

        public FaTxIdFormatCombo()
        {
            DropDownStyle = DropDownStyle.DropDownList;
            LimitToList = true;

            // Enum.GetValues returns the values in ascending order of their underlying numbers, so
            // the list follows that order.
            this.DataSource =
                Enum.GetValues(typeof(TapWatchProperty.FASiteTypes));
        }
    }
}

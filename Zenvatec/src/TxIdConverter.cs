/*
 * A form that lists one property's transmitters and repeaters from a database and rewrites the
 * serial numbers of the selected rows by adding or removing a fixed offset. PropertyId is the
 * shared state that ties the handlers together: it is set by the constructor or by picking a file,
 * and every query and update filters on it. Each handler opens its own data context on the path
 * held in SelectedFileTextBox. After a file is chosen or a conversion is processed,
 * UpdateDataGridView reloads the Devices list bound to the grid. A separate button writes the
 * chosen serial number type back to the property.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Zenvatec.TapWatch.Databases;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec
{
    public partial class TxIdConverter : Form
    {
        #region Fields

        /// <summary>
        /// Nullable; while it is null, the property and device filters match no rows and the grid
        /// stays empty.
        /// </summary>
        private Guid? PropertyId;

        /// <summary>
        /// Bound to the grid as its data source, so clearing and refilling it replaces what the
        /// grid shows.
        /// </summary>
        internal SortableBindingList<DeviceDetail> Devices = new SortableBindingList<DeviceDetail>();
        private List<String> SerialNumberTypes = new List<String>();

        #endregion Fields



        #region Constructor

        /// <summary>
        /// When enableControls is false, propertyId must already identify a property in the cache
        /// database.
        /// </summary>
        public TxIdConverter(bool enableControls, Guid? propertyId)
        {
            InitializeComponent();

            PropertyId = propertyId;

            // When these controls are disabled, the converter works on the cache database and the
            // caller must have already set up the device list.
            SelectFileButton.Enabled = RemoveOffsetCheckBox.Enabled = SelectedFileTextBox.Enabled = enableControls;
            if (!enableControls) SelectedFileTextBox.Text = new CacheDB(Program.ApplicationConnectionSettings).ConnectionString;

            // The combo box text is written unchanged into the property by
            // ChangeSerialNumberTypeButton_Click.
            SerialNumberTypes.Add("Conventional");
            SerialNumberTypes.Add("Enhanced");
            SerialNumberTypes.Add("Enhanced + Offset");
            SerialNumberTypes.Add("Dual");
            SerialNumberTypeComboBox.DataSource = SerialNumberTypes;
        }

        #endregion



        #region Events handlers

        #region Convert Button

        private void ProcessButton_Click(object sender, EventArgs e)
        {

            if (String.IsNullOrEmpty(SelectedFileTextBox.Text))
            {
                MessageBox.Show("No file selected");
                return;
            }

            if (DeviceDataGridView == null || DeviceDataGridView.SelectedRows.Count < 1)
            {
                MessageBox.Show("No rows selected");
                return;
            }

            int                     numberOfRowsProcessed   = 0;

            using (WaitCursor waitCursor = new WaitCursor())
            {
                using (TapWatchDataContext dataContext = new TapWatchDataContext(SelectedFileTextBox.Text))
                {
                    foreach (DataGridViewRow row in DeviceDataGridView.SelectedRows)
                    {
                        DeviceDetail rowDevice = row.DataBoundItem as DeviceDetail;
                        if (rowDevice == null)
                            continue;

                        // A serial number that is not a plain integer throws here; the exception
                        // leaves the loop before SubmitChanges, so none of the edits are saved.
                        Int64 oldSerialNumber       = Int64.Parse(rowDevice.SerialNumber);
                        // The result is kept to 24 bits, and adding then removing the offset gives
                        // back the old value. Example: adding to 0x123456 gives 0x573456, and
                        // removing from 0x100000 gives -0x350000, which the mask turns into
                        // 0xCB0000.
                        Int64 newSerialNumber       = RemoveOffsetCheckBox.Checked ? ((oldSerialNumber - 0x450000) & 0xFFFFFF) : ((oldSerialNumber + 0x450000) & 0xFFFFFF);

                        if (rowDevice.Type == "Transmitter")
                        {
                            // Looks up the stored record by Id; if it is gone, the row is skipped
                            // and is not counted.
                            var transmitter     = dataContext.Transmitters.Where(t => t.ID == rowDevice.Id).FirstOrDefault();
                            if (transmitter == null)
                                continue;

                            transmitter.SerialNumber    = newSerialNumber.ToString("0");
                        }
                        else if (rowDevice.Type == "Repeater")
                        {
                            var repeater        = dataContext.Repeaters.Where(t => t.ID == rowDevice.Id).FirstOrDefault();
                            if (repeater == null)
                                continue;

                            repeater.SerialNumber = newSerialNumber.ToString("0");
                        }
                        numberOfRowsProcessed++;
                    }
                    // All edits are committed in one call after the loop.
                    dataContext.SubmitChanges();

                    // Reloads through the same context so the grid shows the new serial numbers.
                    UpdateDataGridView(dataContext);
                }
            }

            MessageBox.Show(numberOfRowsProcessed + " rows processed");
        }

        #endregion

        public void UpdateDataGridView(TapWatchDataContext dataContext)
        {
            Zenvatec.TapWatch.Databases.Update.LoadLookupTables(dataContext);
            // This is null when no property matches PropertyId.
            SerialNumberTypeLabel.Text = dataContext.Properties.Where(p => p.ID == PropertyId).Select(p => p.SerialNumberType).FirstOrDefault();

            // The list is cleared first, so repeated reloads do not duplicate rows.
            Devices.Clear();

            // Transmitters come first, then repeaters; each group is ordered by its serial number
            // string.
            Devices.AddRange(dataContext.Transmitters.Where(t => t.PropertyID == PropertyId)
                .OrderBy(t => t.SerialNumber)
                .Select(t => new DeviceDetail
                {
                    Type                        = "Transmitter",
                    Model                       = t.TransmitterModel.Name,
                    PropertyName                = t.Property.Name,
                    BuildingName                = t.Meter.Unit.Building.Name,
                    UnitName                    = t.Meter.Unit.Name,
                    SerialNumber                = t.SerialNumber,
                    Id                          = t.ID,
                })
                .ToList());

            // Being an inner join, this drops repeaters with no matching network model; building
            // and unit names stay unset for repeaters.
            Devices.AddRange(dataContext.Repeaters.Where(t => t.PropertyID == PropertyId)
                .Join(dataContext.NetworkModels, t => t.NetworkModelID, nm => nm.ID, (t, nm) => new { t, nm })
                .OrderBy(h => h.t.SerialNumber)
                .Select(h => new DeviceDetail
                {
                    Type                        = "Repeater",
                    Model                       = h.nm.Name,
                    PropertyName                = h.t.Property.Name,
                    SerialNumber                = h.t.SerialNumber,
                    Id                          = h.t.ID,
                })
                .ToList());

            DeviceDataGridView.DataSource = Devices;

            // This runs after the data source is set, so that the Id column exists; Id stays on
            // each bound item for ProcessButton_Click.
            DeviceDataGridView.Columns["Id"].Visible = false;

            DeviceDataGridView.Invalidate();
        }

        #region SelectFile Button

        private void SelectFileButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog              dialog          = new OpenFileDialog();

            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            SelectedFileTextBox.Text    = dialog.FileName;

            using (TapWatchDataContext dataContext = new TapWatchDataContext(dialog.FileName))
            {
                // Only the first property in the file is used. If the file has no property, this
                // comes back null and nothing is loaded.
                Property property           = dataContext.Properties.FirstOrDefault();
                if (property == null)
                {
                    MessageBox.Show("No property found");
                    return;
                }
                PropertyId                  = property.ID;
                SerialNumberTypeLabel.Text  = property.SerialNumberType;

                UpdateDataGridView(dataContext);
            }
        }

        #endregion

        #region ChangeSerialNumberType Button

        private void ChangeSerialNumberTypeButton_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(SelectedFileTextBox.Text))
                return;

            using (TapWatchDataContext dataContext = new TapWatchDataContext(SelectedFileTextBox.Text))
            {
                // Updates only the stored value; SerialNumberTypeLabel keeps its old text until
                // the grid is next reloaded.
                Property property = dataContext.Properties.FirstOrDefault(p => p.ID == PropertyId);
                if (property != null)
                {
                    property.SerialNumberType = SerialNumberTypeComboBox.Text;
                    dataContext.SubmitChanges();
                }
            }
        }

        #endregion

        #endregion
    }
}

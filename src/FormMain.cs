using Modbus.Data;
using Modbus.Device;
using ModbusNetworkSimulator.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace ModbusNetworkSimulator
{
    public class FormMain : System.Windows.Forms.Form
    {
        #region Fields

        #region Private Fields

        /// <summary>
        /// Row index of the slave whose Edit cell was clicked last. SaveButton_Click writes to the
        /// HoldingRegisters entry and the TimeOutList entry at this index.
        /// </summary>
        private int slaveIndex;
        private Button buttonStart;
        private RadListView radListViewStatus;
        private BackgroundWorker backgroundWorkerExecuteListener;
        private RadMenuItem radMenuItem1;
        private Button buttonStop;
        private RadMenuItem closeButton;
        private RadGridView radGridViewSimulator;
        private System.ComponentModel.IContainer components = null;
        private Panel configurationpPanel;
        private Label label2;
        private Label label1;
        private Button saveButton;
        private DataGridView holdingRegistersDataGrid;
        private Label slaveAddressLabel;
        private RadMenuButtonItem resetButton;
        private RadMenuButtonItem radMenuButtonItem1;
        private RadMenuItem radMenuItemAbout;
        private RadMenuButtonItem resetRadMenuButtonItem;
        /// <summary>
        /// Filled by StartModbusSlave on the worker thread and emptied at the end of that method,
        /// so the list is non-empty only while the simulator runs.
        /// </summary>
        private List<ModbusTcpSlave> RunningSlaves = new List<ModbusTcpSlave>();
        /// <summary>
        /// One listener per distinct port. Every slave on that port shares it, and it is stopped
        /// after the slaves are disposed.
        /// </summary>
        private List<TcpListener> RunningTcpListeners = new List<TcpListener>();
        private ContextMenuStrip contextMenuStripForHoldingRegisterGrid;
        private ToolStripMenuItem editCellValuesToolStripMenuItem;
        private DataGridViewTextBoxColumn registerNumber;
        private DataGridViewTextBoxColumn registerValues;
        private Button buttonAddNewSlave;
        /// <summary>
        /// Outer index is the grid row. Each inner list holds registers 1..1000 at positions 0..999
        /// and starts as 1..1000, so register 5 starts with the value 5.
        /// </summary>
        private List<List<int>> HoldingRegisters = new List<List<int>>();
        private RadMenu radMenu1;
        private Button buttonClearList;
        private NumericUpDown timeoutNumericUpDown;

        #endregion Private Fields

        #endregion Fields

        #region Constructors

        public FormMain()
        {
            // Controls must exist before InitializeGrid fills the grid and disables the panel.
            InitializeComponent();
            InitializeGrid();
        }

        #endregion Constructors

        #region Methods

        #region Private Methods

        private void InitializeGrid()
        {
            // Clearing first lets the method rebuild the grid from the settings alone.
            // HoldingRegisters is not cleared here, so this runs once, from the constructor.
            this.radGridViewSimulator.Columns.Clear();
            radGridViewSimulator.Rows.Clear();
            CreateColumns();

            // The count comes from SlaveAddressList, and PortList is read at the same index. The
            // two lists must have equal length and hold numeric text, or the lookup or int.Parse
            // throws.
            for (int i = 0; i < MBSim.Default.SlaveAddressList.Count; i++)
            {
                CreateNewRow(int.Parse(MBSim.Default.SlaveAddressList[i]), int.Parse(MBSim.Default.PortList[i]));
            }

            // The panel stays disabled until an Edit cell sets slaveIndex, so Save can never use a
            // stale or unset row.
            configurationpPanel.Enabled = false;
        }

        private void CreateColumns()
        {
            // Other methods read cells by position: 0 is the address, 1 the port and 2 the Edit
            // command, so this order must stay. CellValueChanged also matches on these header
            // texts.
            GridViewDataColumn deviceSlaveAddress = AppendNewColumn("NumericText", this.radGridViewSimulator);
            deviceSlaveAddress.HeaderText = "Slave Address";

            GridViewDataColumn devicePort = AppendNewColumn("NumericText", this.radGridViewSimulator);
            devicePort.HeaderText = "Port";

            GridViewDataColumn deviceEdit = AppendNewColumn("Command", this.radGridViewSimulator);
            deviceEdit.HeaderText = "Edit";
        }

        private void CreateNewRow(int slaveAddress, int portNumber)
        {
            // AddNewRow and InitializeHoldingRegisters run together, so HoldingRegisters keeps
            // exactly one list per grid row at the same index.
            GridViewRowInfo newRow = this.radGridViewSimulator.Rows.AddNew();
            InitializeHoldingRegisters();
            newRow.Cells[0].Value = slaveAddress;
            newRow.Cells[1].Value = portNumber;
            // These style flags on the port cell only change how it is drawn; no value depends on
            // them.
            newRow.Cells[1].Style.DrawFill = true;
            newRow.Cells[1].Style.CustomizeFill = true;
            newRow.Cells[2].Value = "edit";
        }

        private void InitializeHoldingRegisters()
        {
            List<int> registerList = new List<int>();

            // Starting at 1 gives each register its own number as its initial value, which makes
            // it easy to see which register a master read.
            for (int i = 1; i <= 1000; i++)
            {
                registerList.Add(i);
            }
            HoldingRegisters.Add(registerList);
        }

        private GridViewDataColumn AppendNewColumn(string columnType, RadGridView grid)
        {
            // An unlisted columnType leaves this null, so the HeaderText assignment below throws a
            // NullReferenceException.
            GridViewDataColumn column = null;

            switch (columnType)
            {
                case "Decimal":
                    column = new GridViewDecimalColumn();
                    ((GridViewDecimalColumn)column).DecimalPlaces = 0;
                    column.ReadOnly = true;
                    column.TextAlignment = ContentAlignment.MiddleRight;
                    column.FieldName = "Decimal";
                    break;

                case "Command":
                    column = new GridViewCommandColumn();
                    ((GridViewCommandColumn)column).TextAlignment = ContentAlignment.MiddleCenter;
                    column.FieldName = "Command";
                    break;

                case "DateTime":
                    column = new GridViewDateTimeColumn();
                    column.FormatString = "{0:MM-dd-yyyy}";
                    column.TextAlignment = ContentAlignment.MiddleRight;
                    column.FieldName = "DateTime";
                    break;

                case "CheckBox":
                    column = new GridViewCheckBoxColumn();
                    column.Width = 50;
                    column.FieldName = "CheckBox";
                    break;

                case "Text":
                    column = new GridViewTextBoxColumn();
                    column.FieldName = "Text";
                    column.Width = 80;
                    break;

                case "NumericText":
                    column = new GridViewMaskBoxColumn();
                    ((GridViewMaskBoxColumn)column).Mask = "f0";
                    column.TextAlignment = ContentAlignment.MiddleCenter;
                    column.Width = 80;
                    column.FieldName = "NumericText";
                    break;

                case "Image":
                    column = new GridViewImageColumn();
                    ((GridViewImageColumn)column).ImageLayout = ImageLayout.Center;
                    column.Width = 40;
                    column.FieldName = "Image";
                    break;
            }

            // The header defaults to the type name, and callers such as CreateColumns overwrite it
            // afterwards.
            column.HeaderText = columnType;
            grid.Columns.Add(column);

            return column;
        }

        private void ButtonStart_Click(object sender, System.EventArgs e)
        {
            // A set of the port numbers is built. If any port is repeated, the set ends up smaller
            // than the row count. For example, ports 502, 503 and 502 give a count of 2 against 3
            // rows.
            var myHash = new System.Collections.Generic.HashSet<int>();

            for (int i = 0; i < this.radGridViewSimulator.Rows.Count; i++)
            {
                myHash.Add(int.Parse(this.radGridViewSimulator.Rows[i].Cells[1].Value.ToString()));
            }

            // With zero rows both counts are 0, so the duplicate check passes and the empty check
            // below catches the case.
            if (myHash.Count != this.radGridViewSimulator.Rows.Count)
            {
                MessageBox.Show("Two or more slaves have the same Port Number");
                return;
            }
            else if (this.radGridViewSimulator.Rows.Count == 0)
            {
                MessageBox.Show("Slave list is empty!");
                return;
            }

            try
            {
                // The status line is added only when the worker is idle. When it is busy,
                // RunWorkerAsync throws InvalidOperationException and the catch shows the message
                // instead.
                if (!this.backgroundWorkerExecuteListener.IsBusy)
                {
                    this.radListViewStatus.Items.Insert(0, new ListViewDataItem("Modbus Simulator Started With " + radGridViewSimulator.Rows.Count.ToString() + " Active Nodes"));
                }

                this.backgroundWorkerExecuteListener.RunWorkerAsync();
            }
            catch
            {
                MessageBox.Show("Process is already Running. Please stop the process to start it again");
            }
        }

        /// <summary>
        /// Runs on the worker thread. It builds one ModbusPortMap per distinct port and puts each
        /// row's address and TimeOutList delay into that port's SlaveMap, keeping row order.
        /// </summary>
        private void BackgroundWorkerExecuteListener_DoWork(object sender, DoWorkEventArgs e)
        {
            var portList = new List<ModbusPortMap>();

            for (int i = 0; i < this.radGridViewSimulator.Rows.Count; i++)
            {
                // Convert.ToSingle accepts both the int a row starts with and the string that
                // CellValueChanged writes back, then truncates to int.
                var portCellValue = (int)Convert.ToSingle(this.radGridViewSimulator.Rows[i].Cells[1].Value);
                // Find returns default(ModbusPortMap) when there is no match, so a comparison with
                // default tells new ports from known ones.
                ModbusPortMap modbusPortMap = portList.Find(pt => pt.Port == portCellValue);

                ModbusPortMap map;

                if (!modbusPortMap.Equals(default(ModbusPortMap)))
                {
                    // The copy shares its SlaveMap list with the entry in portList, so the Add
                    // below also reaches the stored entry.
                    map = modbusPortMap;
                }
                else
                {
                    map = default(ModbusPortMap);
                    map.Port = (int)Convert.ToSingle(this.radGridViewSimulator.Rows[i].Cells[1].Value);
                    map.SlaveMap = new List<ModbusSlaveMap>();
                }

                var slaveMap = default(ModbusSlaveMap);
                // TimeOutList is indexed by row, so it must have at least as many entries as the
                // grid has rows.
                slaveMap.Delay = int.Parse(MBSim.Default.TimeOutList[i]);
                slaveMap.Slave = (int)Convert.ToSingle(this.radGridViewSimulator.Rows[i].Cells[0].Value);

                map.SlaveMap.Add(slaveMap);

                // Only a port seen for the first time is added, so each port appears once in
                // portList, in first-seen order.
                if (modbusPortMap.Equals(default(ModbusPortMap)))
                {
                    portList.Add(map);
                }
            }

            this.StartModbusSlave(portList);
        }

        private void StartModbusSlave(List<ModbusPortMap> modbusPorts)
        {
            // One delegate instance is used for every slave, so the same handler serves all
            // slaves.
            EventHandler<ModbusSlaveRequestEventArgs> masterRequestReceived = Slave_ModbusSlaveRequestReceived;

            try
            {
                // Position of the current port in modbusPorts. Start rejects duplicate ports, so
                // each port has one slave and this position equals its grid row. That is why it
                // indexes HoldingRegisters.
                int portListCounter = 0;

                foreach (var port in modbusPorts)
                {
                    IPAddress ipAddress = IPAddress.Parse("127.0.0.1");
                    TcpListener tcpListener = new TcpListener(ipAddress, port.Port);
                    RunningTcpListeners.Add(tcpListener);

                    foreach (var server in port.SlaveMap)
                    {
                        // Convert.ToByte throws OverflowException for an address above 255, and
                        // the catch below reports the message.
                        var slave = ModbusTcpSlave.CreateTcp(Convert.ToByte(server.Slave), tcpListener);
                        slave.DataStore = DataStoreFactory.CreateDefaultDataStore();
                        RunningSlaves.Add(slave);

                        // Register i gets list entry i - 1. For example, register 1 gets
                        // HoldingRegisters[row][0], which is 1 unless it was edited.
                        for (int i = 1; i <= 1000; i++)
                        {
                            slave.DataStore.HoldingRegisters[i] = (ushort)this.HoldingRegisters[portListCounter][i - 1];
                        }

                        // The delay is stored in the slave's own data store, where the request
                        // handler reads it on each request.
                        slave.DataStore.HoldingRegisters[1001] = Convert.ToUInt16(server.Delay); //The 1001st holdingregister value is the delay in responses
                        // Listen binds the shared listener. A second port that is already in use
                        // fails here and lands in the catch.
                        slave.Listen();
                        slave.ModbusSlaveRequestReceived += masterRequestReceived;
                    }

                    portListCounter = portListCounter + 1;
                }

                // The worker only polls for cancellation, so a stop takes effect within about 100
                // ms of CancelAsync.
                while (!this.backgroundWorkerExecuteListener.CancellationPending)
                {
                    Thread.Sleep(100);
                }
            }
            catch (System.Exception ex)
            {
                // A startup failure, such as a port already in use, is shown in the status list.
                this.backgroundWorkerExecuteListener.ReportProgress(0, ex.Message);
            }

            // Cleanup runs after a normal stop and after a startup failure. Any slaves and
            // listeners already created are closed before the lists are cleared for the next
            // Start.
            for (int i = 0; i < RunningSlaves.Count; i++)
            {
                RunningSlaves[i].Dispose();
            }

            for (int i = 0; i < RunningTcpListeners.Count; i++)
            {
                RunningTcpListeners[i].Stop();
            }

            // The Masters collections are read again after each slave has been disposed, and every
            // connection found there is disposed.
            for (int i = 0; i < RunningSlaves.Count; i++)
            {
                for (int ii = 0; ii < RunningSlaves[i].Masters.Count; ii++)
                {
                    RunningSlaves[i].Masters[ii].Dispose();
                }
            }

            RunningSlaves.Clear();
            RunningTcpListeners.Clear();
        }

        /// <summary>
        /// Raised for each request a slave receives. Slaves on one port share a listener, so each
        /// one checks the request's unit id against its own.
        /// </summary>
        private void Slave_ModbusSlaveRequestReceived(object sender, ModbusSlaveRequestEventArgs e)
        {
            try
            {
                ModbusTcpSlave slave = (ModbusTcpSlave)sender;

                // A request addressed to another unit makes this slave drop its first master's
                // socket and stop handling the request.
                if (slave.UnitId != e.Message.SlaveAddress)
                {
                    slave.Masters[0].Client.Disconnect(true);
                    return;
                }

                // The text shows the request, the local endpoint it came in on and the delay in
                // seconds, and goes to the status list through ProgressChanged.
                var progressReport = e.Message.ToString() + " IP: " + slave.Masters[0].Client.LocalEndPoint.ToString() + " Delay: " 
                    + slave.DataStore.HoldingRegisters[1001].ToString();
                this.backgroundWorkerExecuteListener.ReportProgress(0, progressReport);

                // The delay is given in seconds, so 3 in register 1001 sleeps 3000 ms. It holds up
                // the thread that raised the event, and the timeout box allows up to 10000.
                Thread.Sleep(slave.DataStore.HoldingRegisters[1001] * 1000);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread, so it can touch the list safely. Insert at 0 puts the newest
        /// message on top.
        /// </summary>
        private void BackgroundWorkerExecuteListener_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.radListViewStatus.Items.Insert(0, new ListViewDataItem(e.UserState.ToString()));
        }

        private void RadGridViewSimulator_CommandClick(object sender, System.EventArgs e)
        {
            configurationpPanel.Enabled = true;

            // The row index picks the slave. The timeout box and the register grid are filled from
            // TimeOutList and HoldingRegisters at that same index.
            if (e is GridViewCellEventArgs commandCell)
            {
                slaveIndex = commandCell.RowIndex;

                slaveAddressLabel.Text = "Slave Address-" + this.radGridViewSimulator.Rows[commandCell.RowIndex].Cells[0].Value?.ToString()
                    + "  Port-" + this.radGridViewSimulator.Rows[commandCell.RowIndex].Cells[1].Value?.ToString();
                timeoutNumericUpDown.Value = int.Parse(MBSim.Default.TimeOutList[slaveIndex]);

                holdingRegistersDataGrid.Rows.Clear();

                // Rows 0..999 show register numbers 1..1000 next to their values, the same mapping
                // SaveButton_Click reads back.
                for (int i = 0; i < 1000; i++)
                {
                    holdingRegistersDataGrid.Rows.Add(i + 1, HoldingRegisters[slaveIndex][i]);
                }
            }
        }

        private void BackgroundWorkerExecuteListener_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.radListViewStatus.Items.Insert(0, new ListViewDataItem("Modbus Simulator Stopped"));
        }

        /// <summary>
        /// An async void handler: the await lets the UI keep painting the countdown between ticks,
        /// and any exception after it is raised on the UI thread.
        /// </summary>
        private async void ButtonStop_Click(object sender, EventArgs e)
        {
            if (backgroundWorkerExecuteListener.IsBusy)
            {
                // CancelAsync only sets CancellationPending. The teardown in StartModbusSlave runs
                // on the worker, and RunWorkerCompleted then logs the stop.
                backgroundWorkerExecuteListener.CancelAsync();

                // The five-second wait is fixed and does not track when the worker actually
                // finishes. Meanwhile, every control is disabled so Start cannot be pressed again.
                int countdown = 5;
                CountDownMessageBoxForm countdownForm = new CountDownMessageBoxForm();
                countdownForm.Show();

                // Disable all UI controls
                foreach (System.Windows.Forms.Control control in this.Controls)
                {
                    control.Enabled = false;
                }
                while (countdown > 0)
                {
                    countdownForm.UpdateCountdown($"Process is stopping in {countdown} seconds");
                    await Task.Delay(1000); // Wait for 1 second
                    countdown--;
                }

                countdownForm.Close();

                // Enable all UI controls
                foreach (System.Windows.Forms.Control control in this.Controls)
                {
                    control.Enabled = true;
                }
            }
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Disposing the form tears down its window, and with it the application if this is the
            // main form.
            Dispose(true);
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // The timeout is read first but written only after every register value has parsed.
            var waitTime = (int)timeoutNumericUpDown.Value;

            //Copy the holding register values from the data grid
            foreach (DataGridViewRow row in holdingRegistersDataGrid.Rows)
            {
                if (!row.IsNewRow)
                {
                    object holdingRegisterValue = row.Cells[1].Value; //Cell-0 is the register number (column Header), Cell-1 is values (Column Value)
                    // Row n corresponds to register n + 1. Edits stay in memory only, and the next
                    // launch refills every list with 1..1000. A register holds 0 to 65535, so Save
                    // stops at the first other entry, before the timeout is saved.
                    if (!ushort.TryParse(Convert.ToString(holdingRegisterValue), out ushort registerValue))
                    {
                        MessageBox.Show("Value of the register " + (row.Index + 1) + " should be a number from 0 to 65535");
                        return;
                    }
                    HoldingRegisters[slaveIndex][row.Index] = registerValue;
                }
            }

            // Both the register edits and the timeout are kept under the row held in slaveIndex.
            MBSim.Default.TimeOutList[slaveIndex] = waitTime.ToString();
            MBSim.Default.Save();

            MessageBox.Show("Configuration has been saved for the Slave Address-" + MBSim.Default.SlaveAddressList[slaveIndex] + " Port-" 
                + MBSim.Default.PortList[slaveIndex]);
        }

        /// <summary>
        /// Raised after a grid cell edit. It writes the new address or port into the settings list
        /// at the row index and saves it, then puts the value back into the cell as text.
        /// </summary>
        private void RadGridViewSimulator_CellValueChanged(object sender, GridViewCellEventArgs e)
        {
            //When user changes the Port Number or the Slave Adress gridview cell, that value should be updated on the settings properties file and grid after losing the selection focus of the cell.
            if (e.Column.HeaderText == "Slave Address" || e.Column.HeaderText == "Port")
            {
                object newValue = e.Value;

                if (newValue != null)
                {
                    if (e.ColumnIndex == 0)//If the Slave Address is changed. Address is a byte value. so the range is 0-255
                    {
                        // int.Parse throws if the text is not a number. An address above 255 is
                        // set back to 0 and nothing is saved.
                        if (int.Parse(newValue.ToString()) > 255)
                        {
                            e.Row.Cells[0].Value = 0;
                            MessageBox.Show("Value of the slave address should be less than 255");
                            return;
                        }

                        // These writes are skipped when the settings lists are empty, though the
                        // cell still keeps the new value.
                        if (MBSim.Default.SlaveAddressList.Count > 0)
                        {
                            MBSim.Default.SlaveAddressList[e.RowIndex] = newValue.ToString();
                        }
                    }

                    if (e.ColumnIndex == 1)//If the Port is changed
                    {
                        if (MBSim.Default.PortList.Count > 0)
                        {
                            MBSim.Default.PortList[e.RowIndex] = newValue.ToString();
                        }
                    }

                    MBSim.Default.Save();

                    // The cell then holds a string rather than an int, which is why the Start and
                    // DoWork methods parse cells through ToString and Convert.ToSingle.
                    radGridViewSimulator.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = newValue.ToString();
                }
            }
        }

        private void ResetRadMenuButtonItem_Click(object sender, System.EventArgs e)
        {
            // The restart rebuilds the grid and resets every register list to 1..1000 from the
            // saved settings.
            System.Windows.Forms.Application.Restart();
        }

        private void RadMenuItemAbout_Click(object sender, EventArgs e)
        {
            FormAbout aboutForm = new FormAbout();
            aboutForm.Show();
        }

        /// <summary>
        /// Sets every selected cell in the value column to one number from the popup. Selected
        /// register-number cells are left alone, and the change reaches HoldingRegisters only after
        /// Save.
        /// </summary>
        private void EditCellValuesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var popupForm = new PopupDataGridForm())
            {
                if (popupForm.ShowDialog() == DialogResult.OK)
                {
                    int numeric = popupForm.NumericValue;

                    if (holdingRegistersDataGrid.SelectedCells.Count > 0)
                    {
                        int valueCellIndex = 1;

                        foreach (DataGridViewCell cell in holdingRegistersDataGrid.SelectedCells)
                        {
                            // The check on column 1 keeps a selection that spans both columns from
                            // overwriting the read-only register numbers.
                            if (cell.ColumnIndex == valueCellIndex)
                            {
                                cell.Value = numeric;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A left click on either header selects every value cell, ready for Edit Cell Values to
        /// set all 1000 registers at once.
        /// </summary>
        private void HoldingRegistersDataGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int valueCellIndex = 1;

                foreach (DataGridViewRow row in holdingRegistersDataGrid.Rows)
                {
                    row.Cells[valueCellIndex].Selected = true;
                }
            }
        }

        private void ButtonAddNewSlave_Click(object sender, EventArgs e)
        {
            using (var popupForm = new AddNewSlaveForm())
            {
                if (popupForm.ShowDialog() == DialogResult.OK)
                {
                    // CreateNewRow also adds a fresh 1..1000 register list, so the grid, the
                    // settings lists and HoldingRegisters all grow by one entry together.
                    this.CreateNewRow(popupForm.SlaveAddressValue, popupForm.PortValue);
                    // The settings hold one entry per grid row, so the new slave is kept there too.
                    MBSim.Default.SlaveAddressList.Add(popupForm.SlaveAddressValue.ToString());
                    MBSim.Default.PortList.Add(popupForm.PortValue.ToString());
                    // A new slave starts with no response delay.
                    MBSim.Default.TimeOutList.Add("0");
                    MBSim.Default.Save();
                }
            }
        }

        private void ButtonClearList_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure you want to proceed?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                // Restores the settings to their defaults, empties the grid and disables the panel
                // until an Edit cell is clicked again.
                MBSim.Default.Reset();
                // HoldingRegisters is emptied along with the rows, keeping one register list per
                // row.
                radGridViewSimulator.Rows.Clear();
                HoldingRegisters.Clear();
                configurationpPanel.Enabled = false;
            }
        }

        /// <summary>
        /// components holds the container-owned parts such as the context menu, and they are
        /// disposed only on an explicit dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires the controls. The worker is set to report progress and support
        /// cancellation, which ReportProgress and CancelAsync above need. The slave grid disallows
        /// adding or deleting rows by the user, so rows change only through CreateNewRow and Clear
        /// List.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var tableViewDefinition1 = new TableViewDefinition();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.buttonStart = new System.Windows.Forms.Button();
            this.radListViewStatus = new Telerik.WinControls.UI.RadListView();
            this.backgroundWorkerExecuteListener = new System.ComponentModel.BackgroundWorker();
            this.radMenuItem1 = new Telerik.WinControls.UI.RadMenuItem();
            this.closeButton = new Telerik.WinControls.UI.RadMenuItem();
            this.buttonStop = new System.Windows.Forms.Button();
            this.radGridViewSimulator = new Telerik.WinControls.UI.RadGridView();
            this.configurationpPanel = new System.Windows.Forms.Panel();
            this.timeoutNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.slaveAddressLabel = new System.Windows.Forms.Label();
            this.holdingRegistersDataGrid = new System.Windows.Forms.DataGridView();
            this.registerNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.registerValues = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripForHoldingRegisterGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editCellValuesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.resetButton = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.radMenuButtonItem1 = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.radMenuItemAbout = new Telerik.WinControls.UI.RadMenuItem();
            this.resetRadMenuButtonItem = new Telerik.WinControls.UI.RadMenuButtonItem();
            this.buttonAddNewSlave = new System.Windows.Forms.Button();
            this.radMenu1 = new Telerik.WinControls.UI.RadMenu();
            this.buttonClearList = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.radListViewStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridViewSimulator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridViewSimulator.MasterTemplate)).BeginInit();
            this.configurationpPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.holdingRegistersDataGrid)).BeginInit();
            this.contextMenuStripForHoldingRegisterGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(614, 407);
            this.buttonStart.Margin = new System.Windows.Forms.Padding(2);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(56, 25);
            this.buttonStart.TabIndex = 0;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.ButtonStart_Click);
            // 
            // radListViewStatus
            // 
            this.radListViewStatus.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.radListViewStatus.ForeColor = System.Drawing.Color.Aqua;
            this.radListViewStatus.Location = new System.Drawing.Point(54, 408);
            this.radListViewStatus.Margin = new System.Windows.Forms.Padding(2);
            this.radListViewStatus.Name = "radListViewStatus";
            this.radListViewStatus.Size = new System.Drawing.Size(556, 53);
            this.radListViewStatus.TabIndex = 4;
            this.radListViewStatus.Text = "radListViewStatus";
            // 
            // backgroundWorkerExecuteListener
            // 
            this.backgroundWorkerExecuteListener.WorkerReportsProgress = true;
            this.backgroundWorkerExecuteListener.WorkerSupportsCancellation = true;
            this.backgroundWorkerExecuteListener.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorkerExecuteListener_DoWork);
            this.backgroundWorkerExecuteListener.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BackgroundWorkerExecuteListener_ProgressChanged);
            this.backgroundWorkerExecuteListener.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorkerExecuteListener_RunWorkerCompleted);
            // 
            // radMenuItem1
            // 
            this.radMenuItem1.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.closeButton});
            this.radMenuItem1.Name = "radMenuItem1";
            this.radMenuItem1.Text = "File";
            // 
            // closeButton
            // 
            this.closeButton.Image = global::ModbusNetworkSimulator.Properties.Resources.close;
            this.closeButton.Name = "closeButton";
            this.closeButton.Text = "Close";
            this.closeButton.UseCompatibleTextRendering = true;
            this.closeButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Location = new System.Drawing.Point(615, 436);
            this.buttonStop.Margin = new System.Windows.Forms.Padding(2);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(56, 25);
            this.buttonStop.TabIndex = 9;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.ButtonStop_Click);
            // 
            // radGridViewSimulator
            // 
            this.radGridViewSimulator.Location = new System.Drawing.Point(54, 65);
            this.radGridViewSimulator.Margin = new System.Windows.Forms.Padding(2);
            this.radGridViewSimulator.MasterTemplate.AllowAddNewRow = false;
            this.radGridViewSimulator.MasterTemplate.AllowCellContextMenu = false;
            this.radGridViewSimulator.MasterTemplate.AllowColumnHeaderContextMenu = false;
            this.radGridViewSimulator.MasterTemplate.AllowColumnReorder = false;
            this.radGridViewSimulator.MasterTemplate.AllowColumnResize = false;
            this.radGridViewSimulator.MasterTemplate.AllowDeleteRow = false;
            this.radGridViewSimulator.MasterTemplate.AllowRowResize = false;
            this.radGridViewSimulator.MasterTemplate.EnableGrouping = false;
            this.radGridViewSimulator.MasterTemplate.EnableSorting = false;
            this.radGridViewSimulator.MasterTemplate.MultiSelect = true;
            this.radGridViewSimulator.MasterTemplate.SelectionMode = Telerik.WinControls.UI.GridViewSelectionMode.FullRowSelect;
            this.radGridViewSimulator.MasterTemplate.ShowRowHeaderColumn = false;
            this.radGridViewSimulator.MasterTemplate.ViewDefinition = tableViewDefinition1;
            this.radGridViewSimulator.Name = "radGridViewSimulator";
            this.radGridViewSimulator.Size = new System.Drawing.Size(235, 329);
            this.radGridViewSimulator.TabIndex = 1;
            this.radGridViewSimulator.Text = "radGridView1";
            this.radGridViewSimulator.CellValueChanged += new Telerik.WinControls.UI.GridViewCellEventHandler(this.RadGridViewSimulator_CellValueChanged);
            this.radGridViewSimulator.CommandCellClick += new Telerik.WinControls.UI.CommandCellClickEventHandler(this.RadGridViewSimulator_CommandClick);
            // 
            // configurationpPanel
            // 
            this.configurationpPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.configurationpPanel.Controls.Add(this.timeoutNumericUpDown);
            this.configurationpPanel.Controls.Add(this.slaveAddressLabel);
            this.configurationpPanel.Controls.Add(this.holdingRegistersDataGrid);
            this.configurationpPanel.Controls.Add(this.saveButton);
            this.configurationpPanel.Controls.Add(this.label2);
            this.configurationpPanel.Controls.Add(this.label1);
            this.configurationpPanel.Location = new System.Drawing.Point(345, 65);
            this.configurationpPanel.Name = "configurationpPanel";
            this.configurationpPanel.Size = new System.Drawing.Size(242, 329);
            this.configurationpPanel.TabIndex = 10;
            // 
            // timeoutNumericUpDown
            // 
            this.timeoutNumericUpDown.Location = new System.Drawing.Point(133, 71);
            this.timeoutNumericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.timeoutNumericUpDown.Name = "timeoutNumericUpDown";
            this.timeoutNumericUpDown.Size = new System.Drawing.Size(75, 20);
            this.timeoutNumericUpDown.TabIndex = 6;
            this.timeoutNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // slaveAddressLabel
            // 
            this.slaveAddressLabel.AutoSize = true;
            this.slaveAddressLabel.Location = new System.Drawing.Point(48, 36);
            this.slaveAddressLabel.Name = "slaveAddressLabel";
            this.slaveAddressLabel.Size = new System.Drawing.Size(10, 13);
            this.slaveAddressLabel.TabIndex = 5;
            this.slaveAddressLabel.Text = " ";
            // 
            // holdingRegistersDataGrid
            // 
            this.holdingRegistersDataGrid.AllowUserToAddRows = false;
            this.holdingRegistersDataGrid.AllowUserToDeleteRows = false;
            this.holdingRegistersDataGrid.AllowUserToResizeColumns = false;
            this.holdingRegistersDataGrid.AllowUserToResizeRows = false;
            this.holdingRegistersDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.holdingRegistersDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.registerNumber,
            this.registerValues});
            this.holdingRegistersDataGrid.ContextMenuStrip = this.contextMenuStripForHoldingRegisterGrid;
            this.holdingRegistersDataGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this.holdingRegistersDataGrid.Location = new System.Drawing.Point(43, 119);
            this.holdingRegistersDataGrid.Name = "holdingRegistersDataGrid";
            this.holdingRegistersDataGrid.RowHeadersVisible = false;
            this.holdingRegistersDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.holdingRegistersDataGrid.Size = new System.Drawing.Size(163, 157);
            this.holdingRegistersDataGrid.TabIndex = 4;
            this.holdingRegistersDataGrid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.HoldingRegistersDataGrid_ColumnHeaderMouseClick);
            // 
            // registerNumber
            // 
            this.registerNumber.HeaderText = "Register Number";
            this.registerNumber.Name = "registerNumber";
            this.registerNumber.ReadOnly = true;
            this.registerNumber.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.registerNumber.Width = 60;
            // 
            // registerValues
            // 
            this.registerValues.HeaderText = "Values";
            this.registerValues.Name = "registerValues";
            this.registerValues.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.registerValues.Width = 80;
            // 
            // contextMenuStripForHoldingRegisterGrid
            // 
            this.contextMenuStripForHoldingRegisterGrid.ImeMode = System.Windows.Forms.ImeMode.On;
            this.contextMenuStripForHoldingRegisterGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editCellValuesToolStripMenuItem});
            this.contextMenuStripForHoldingRegisterGrid.Name = "contextMenuStripForHoldingRegisterGrid";
            this.contextMenuStripForHoldingRegisterGrid.Size = new System.Drawing.Size(154, 26);
            // 
            // editCellValuesToolStripMenuItem
            // 
            this.editCellValuesToolStripMenuItem.Name = "editCellValuesToolStripMenuItem";
            this.editCellValuesToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.editCellValuesToolStripMenuItem.Text = "Edit Cell Values";
            this.editCellValuesToolStripMenuItem.Click += new System.EventHandler(this.EditCellValuesToolStripMenuItem_Click);
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(85, 298);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 3;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(31, 73);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Timeout (Seconds)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(60, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(129, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Edit Configuration";
            // 
            // resetButton
            // 
            this.resetButton.Name = "resetButton";
            this.resetButton.Text = "";
            // 
            // radMenuButtonItem1
            // 
            this.radMenuButtonItem1.Name = "radMenuButtonItem1";
            this.radMenuButtonItem1.Text = "Reset";
            // 
            // radMenuItemAbout
            // 
            this.radMenuItemAbout.Name = "radMenuItemAbout";
            this.radMenuItemAbout.Text = "About";
            this.radMenuItemAbout.Click += new System.EventHandler(this.RadMenuItemAbout_Click);
            // 
            // resetRadMenuButtonItem
            // 
            this.resetRadMenuButtonItem.Name = "resetRadMenuButtonItem";
            this.resetRadMenuButtonItem.Text = "RESET";
            this.resetRadMenuButtonItem.Click += new System.EventHandler(this.ResetRadMenuButtonItem_Click);
            // 
            // buttonAddNewSlave
            // 
            this.buttonAddNewSlave.Location = new System.Drawing.Point(54, 37);
            this.buttonAddNewSlave.Name = "buttonAddNewSlave";
            this.buttonAddNewSlave.Size = new System.Drawing.Size(106, 23);
            this.buttonAddNewSlave.TabIndex = 11;
            this.buttonAddNewSlave.Text = "Add New Slave";
            this.buttonAddNewSlave.UseVisualStyleBackColor = true;
            this.buttonAddNewSlave.Click += new System.EventHandler(this.ButtonAddNewSlave_Click);
            // 
            // radMenu1
            // 
            this.radMenu1.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.radMenuItem1,
            this.radMenuItemAbout,
            this.resetRadMenuButtonItem});
            this.radMenu1.Location = new System.Drawing.Point(0, 0);
            this.radMenu1.Name = "radMenu1";
            this.radMenu1.Size = new System.Drawing.Size(681, 26);
            this.radMenu1.TabIndex = 6;
            // 
            // buttonClearList
            // 
            this.buttonClearList.Location = new System.Drawing.Point(207, 37);
            this.buttonClearList.Name = "buttonClearList";
            this.buttonClearList.Size = new System.Drawing.Size(75, 23);
            this.buttonClearList.TabIndex = 12;
            this.buttonClearList.Text = "Clear List";
            this.buttonClearList.UseVisualStyleBackColor = true;
            this.buttonClearList.Click += new System.EventHandler(this.ButtonClearList_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(681, 479);
            this.Controls.Add(this.buttonClearList);
            this.Controls.Add(this.buttonAddNewSlave);
            this.Controls.Add(this.configurationpPanel);
            this.Controls.Add(this.radGridViewSimulator);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.radMenu1);
            this.Controls.Add(this.radListViewStatus);
            this.Controls.Add(this.buttonStart);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.Name = "FormMBSim";
            this.Text = "SoltaTor Modbus Network Simulator";
            ((System.ComponentModel.ISupportInitialize)(this.radListViewStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridViewSimulator.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridViewSimulator)).EndInit();
            this.configurationpPanel.ResumeLayout(false);
            this.configurationpPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.holdingRegistersDataGrid)).EndInit();
            this.contextMenuStripForHoldingRegisterGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Private Methods

        #endregion Methods
    }
}

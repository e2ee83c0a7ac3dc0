/*
 * Modal dialog that asks for a slave address (0 to 255) and a port (1 to 65535, preset to 502). OK
 * or Enter closes it with DialogResult.OK, and Cancel or Escape closes it with Cancel; the caller
 * then reads the two values.
 */
using System.Windows.Forms;

namespace ModbusNetworkSimulator
{
    public class AddNewSlaveForm : System.Windows.Forms.Form
    {
        #region Fields

        #region Private Fields

        private Label labelSlaveAddress;
        private Label labelPort;
        private NumericUpDown slaveAddressNumericUpDown;
        private NumericUpDown portNumericUpDown;
        private Button buttonOk;
        private Button buttonCancel;

        #endregion Private Fields

        #endregion Fields

        #region Constructors

        public AddNewSlaveForm()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Value stays within the box's Minimum and Maximum, so the int cast cannot overflow.
        /// </summary>
        public int SlaveAddressValue => (int)slaveAddressNumericUpDown.Value;

        public int PortValue => (int)portNumericUpDown.Value;

        #endregion Properties

        #region Methods

        #region Private Methods

        private void InitializeComponent()
        {
            this.labelSlaveAddress = new System.Windows.Forms.Label();
            this.labelPort = new System.Windows.Forms.Label();
            this.slaveAddressNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.portNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.slaveAddressNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.portNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSlaveAddress
            // 
            this.labelSlaveAddress.AutoSize = true;
            this.labelSlaveAddress.Location = new System.Drawing.Point(12, 15);
            this.labelSlaveAddress.Name = "labelSlaveAddress";
            this.labelSlaveAddress.TabIndex = 0;
            this.labelSlaveAddress.Text = "Slave Address";
            // 
            // slaveAddressNumericUpDown
            // 
            this.slaveAddressNumericUpDown.Location = new System.Drawing.Point(110, 12);
            this.slaveAddressNumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.slaveAddressNumericUpDown.Name = "slaveAddressNumericUpDown";
            this.slaveAddressNumericUpDown.Size = new System.Drawing.Size(110, 20);
            this.slaveAddressNumericUpDown.TabIndex = 1;
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(12, 45);
            this.labelPort.Name = "labelPort";
            this.labelPort.TabIndex = 2;
            this.labelPort.Text = "Port";
            // 
            // portNumericUpDown
            // 
            this.portNumericUpDown.Location = new System.Drawing.Point(110, 42);
            this.portNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.portNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.portNumericUpDown.Name = "portNumericUpDown";
            this.portNumericUpDown.Size = new System.Drawing.Size(110, 20);
            this.portNumericUpDown.TabIndex = 3;
            this.portNumericUpDown.Value = new decimal(new int[] {
            502,
            0,
            0,
            0});
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(64, 80);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 4;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(145, 80);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // AddNewSlaveForm
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(240, 115);
            this.Controls.Add(this.labelSlaveAddress);
            this.Controls.Add(this.slaveAddressNumericUpDown);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.portNumericUpDown);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddNewSlaveForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add New Slave";
            ((System.ComponentModel.ISupportInitialize)(this.slaveAddressNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.portNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Private Methods

        #endregion Methods
    }
}

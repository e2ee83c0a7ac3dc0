/*
 * Modal dialog that asks for one number from 0 to 65535, the range of a 16-bit register. OK or
 * Enter closes it with DialogResult.OK, and Cancel or Escape closes it with Cancel; the caller
 * then reads NumericValue.
 */
using System.Windows.Forms;

namespace ModbusNetworkSimulator
{
    public class PopupDataGridForm : System.Windows.Forms.Form
    {
        #region Fields

        #region Private Fields

        private Label labelValue;
        private NumericUpDown valueNumericUpDown;
        private Button buttonOk;
        private Button buttonCancel;

        #endregion Private Fields

        #endregion Fields

        #region Constructors

        public PopupDataGridForm()
        {
            // Each new form starts at 0, the box's default Value.
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The value for the selected registers, 0 to 65535.
        /// </summary>
        public int NumericValue => (int)valueNumericUpDown.Value;

        #endregion Properties

        #region Methods

        #region Private Methods

        private void InitializeComponent()
        {
            this.labelValue = new System.Windows.Forms.Label();
            this.valueNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.valueNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // labelValue
            // 
            this.labelValue.AutoSize = true;
            this.labelValue.Location = new System.Drawing.Point(12, 15);
            this.labelValue.Name = "labelValue";
            this.labelValue.TabIndex = 0;
            this.labelValue.Text = "Value";
            // 
            // valueNumericUpDown
            // 
            this.valueNumericUpDown.Location = new System.Drawing.Point(110, 12);
            this.valueNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.valueNumericUpDown.Name = "valueNumericUpDown";
            this.valueNumericUpDown.Size = new System.Drawing.Size(110, 20);
            this.valueNumericUpDown.TabIndex = 1;
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(64, 50);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(145, 50);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // PopupDataGridForm
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(240, 85);
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.valueNumericUpDown);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopupDataGridForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Cell Values";
            ((System.ComponentModel.ISupportInitialize)(this.valueNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Private Methods

        #endregion Methods
    }
}

/*
 * Small fixed status window with no control box, centred on screen. Its one label shows whatever
 * the caller last passed to UpdateCountdown.
 */
using System.Windows.Forms;

namespace ModbusNetworkSimulator
{
    public class CountDownMessageBoxForm : System.Windows.Forms.Form
    {
        #region Fields

        #region Private Fields

        private Label countdownLabel;

        #endregion Private Fields

        #endregion Fields

        #region Constructors

        public CountDownMessageBoxForm()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        #region Public Methods

        /// <summary>
        /// The label grows to fit the text, but the 280 by 70 window does not, so long text is cut
        /// off.
        /// </summary>
        public void UpdateCountdown(string message)
        {
            countdownLabel.Text = message;
        }

        #endregion Public Methods

        #region Private Methods

        private void InitializeComponent()
        {
            this.countdownLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // countdownLabel
            // 
            this.countdownLabel.AutoSize = true;
            this.countdownLabel.Location = new System.Drawing.Point(20, 25);
            this.countdownLabel.Name = "countdownLabel";
            this.countdownLabel.TabIndex = 0;
            // 
            // CountDownMessageBoxForm
            // 
            this.ClientSize = new System.Drawing.Size(280, 70);
            this.ControlBox = false;
            this.Controls.Add(this.countdownLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "CountDownMessageBoxForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Stopping";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Private Methods

        #endregion Methods
    }
}

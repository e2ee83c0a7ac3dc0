/*
 * About box that fills two labels at construction with the product name and version taken from
 * this program's own assembly.
 */
using System.Reflection;
using System.Windows.Forms;

namespace ModbusNetworkSimulator
{
    public class FormAbout : System.Windows.Forms.Form
    {
        #region Fields

        #region Private Fields

        private Label productLabel;
        private Label versionLabel;

        #endregion Private Fields

        #endregion Fields

        #region Constructors

        public FormAbout()
        {
            // Must run first, since it creates the labels that the next lines fill.
            InitializeComponent();

            // The name and version are the ones the project file gives the assembly.
            Assembly assembly = typeof(FormAbout).Assembly;
            productLabel.Text = assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            versionLabel.Text = "Version " + assembly.GetName().Version;
        }

        #endregion Constructors

        #region Methods

        #region Private Methods

        private void InitializeComponent()
        {
            this.productLabel = new System.Windows.Forms.Label();
            this.versionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // productLabel
            // 
            this.productLabel.AutoSize = true;
            this.productLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.productLabel.Location = new System.Drawing.Point(20, 20);
            this.productLabel.Name = "productLabel";
            this.productLabel.TabIndex = 0;
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new System.Drawing.Point(20, 50);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.TabIndex = 1;
            // 
            // FormAbout
            // 
            this.ClientSize = new System.Drawing.Size(280, 90);
            this.Controls.Add(this.productLabel);
            this.Controls.Add(this.versionLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Private Methods

        #endregion Methods
    }
}

// Stand-in for the commercial chart control Gigasoft.ProEssentials (see README): the option
// dialog that a left double-click on the chart opens.
using System.Windows.Forms;

namespace Gigasoft.ProEssentials
{
    internal class OptionDialog : Form
    {
        public OptionDialog()
        {
            InitializeComponent();
        }

        public string MainTitle { get { return txtMainTitle.Text; } set { txtMainTitle.Text = value; } }
        public string SubTitle { get { return txtSubTitle.Text; } set { txtSubTitle.Text = value; } }
        public bool SaveToTemplate { get { return chkSaveToTemplate.Checked; } }

        private void InitializeComponent()
        {
            this.lblMainTitle = new System.Windows.Forms.Label();
            this.txtMainTitle = new System.Windows.Forms.TextBox();
            this.lblSubTitle = new System.Windows.Forms.Label();
            this.txtSubTitle = new System.Windows.Forms.TextBox();
            this.chkSaveToTemplate = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMainTitle
            // 
            this.lblMainTitle.Location = new System.Drawing.Point(12, 15);
            this.lblMainTitle.Name = "lblMainTitle";
            this.lblMainTitle.Size = new System.Drawing.Size(70, 20);
            this.lblMainTitle.Text = "Main Title";
            // 
            // txtMainTitle
            // 
            this.txtMainTitle.Location = new System.Drawing.Point(88, 12);
            this.txtMainTitle.Name = "txtMainTitle";
            this.txtMainTitle.Size = new System.Drawing.Size(200, 22);
            this.txtMainTitle.TabIndex = 0;
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Location = new System.Drawing.Point(12, 45);
            this.lblSubTitle.Name = "lblSubTitle";
            this.lblSubTitle.Size = new System.Drawing.Size(70, 20);
            this.lblSubTitle.Text = "Subtitle";
            // 
            // txtSubTitle
            // 
            this.txtSubTitle.Location = new System.Drawing.Point(88, 42);
            this.txtSubTitle.Name = "txtSubTitle";
            this.txtSubTitle.Size = new System.Drawing.Size(200, 22);
            this.txtSubTitle.TabIndex = 1;
            // 
            // chkSaveToTemplate
            // 
            this.chkSaveToTemplate.Location = new System.Drawing.Point(12, 74);
            this.chkSaveToTemplate.Name = "chkSaveToTemplate";
            this.chkSaveToTemplate.Size = new System.Drawing.Size(160, 20);
            this.chkSaveToTemplate.TabIndex = 2;
            this.chkSaveToTemplate.Text = "Save to Template";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(132, 104);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(213, 104);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            // 
            // OptionDialog
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(300, 139);
            this.Controls.Add(this.lblMainTitle);
            this.Controls.Add(this.txtMainTitle);
            this.Controls.Add(this.lblSubTitle);
            this.Controls.Add(this.txtSubTitle);
            this.Controls.Add(this.chkSaveToTemplate);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Graph Option";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblMainTitle;
        private System.Windows.Forms.TextBox txtMainTitle;
        private System.Windows.Forms.Label lblSubTitle;
        private System.Windows.Forms.TextBox txtSubTitle;
        private System.Windows.Forms.CheckBox chkSaveToTemplate;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}

/*
 * Shows the running assembly's name and version in a fixed dialog whose one OK button both accepts
 * and cancels.
 */
namespace DeviceInstaller
{
	using System.Reflection;
	using System.Windows.Forms;

	/// <summary>
	/// Shows the program's name and version.
	/// </summary>
	public class FormAbout : Form
	{
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Button buttonOK;

		public FormAbout()
		{
			InitializeComponent();
			AssemblyName name = typeof(FormAbout).Assembly.GetName();
			labelName.Text = name.Name;
			labelVersion.Text = "Version " + name.Version.ToString();
		}

		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
			this.labelName.Location = new System.Drawing.Point(16, 16);
			this.labelName.Size = new System.Drawing.Size(224, 16);
			// 
			// labelVersion
			// 
			this.labelVersion.Location = new System.Drawing.Point(16, 40);
			this.labelVersion.Size = new System.Drawing.Size(224, 16);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(88, 72);
			this.buttonOK.Size = new System.Drawing.Size(72, 23);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			// 
			// FormAbout
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(248, 104);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.labelName, this.labelVersion, this.buttonOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAbout";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}
	}
}

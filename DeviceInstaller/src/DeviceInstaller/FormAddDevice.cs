namespace DeviceInstaller
{
	using System.Net;
	using System.Windows.Forms;

	/// <summary>
	/// Asks for the IP address of a device to add to the list.
	/// </summary>
	public class FormAddDevice : Form
	{
		private System.Windows.Forms.Label label1;
		internal System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public FormAddDevice()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Size = new System.Drawing.Size(272, 16);
			this.label1.Text = "IP address of the device:";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(8, 32);
			this.textBox1.Size = new System.Drawing.Size(272, 20);
			this.textBox1.TabIndex = 0;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(128, 68);
			this.buttonOK.Size = new System.Drawing.Size(72, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(208, 68);
			this.buttonCancel.Size = new System.Drawing.Size(72, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormAddDevice
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(288, 100);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label1, this.textBox1, this.buttonOK, this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAddDevice";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Device";
			this.ResumeLayout(false);
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Form1 parses the text as it is, so only a dotted IPv4 address closes the dialog. The
			// button itself sets no DialogResult: under Mono a set result closes the dialog even
			// when it is put back to None.
			IPAddress address;
			if( IsDottedIPv4( textBox1.Text, out address ) )
			{
				DialogResult = DialogResult.OK;
				return;
			}
			MessageBox.Show( this, "\"" + textBox1.Text + "\" is not a valid IP address.", Text );
			textBox1.Focus();
			textBox1.SelectAll();
		}

		/// <summary>
		/// True for a dotted IPv4 address of four parts, the only form Form1 takes as it is.
		/// </summary>
		internal static bool IsDottedIPv4( string text, out IPAddress address )
		{
			return IPAddress.TryParse( text, out address ) &&
				address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork &&
				text.Split( '.' ).Length == 4;
		}
	}
}

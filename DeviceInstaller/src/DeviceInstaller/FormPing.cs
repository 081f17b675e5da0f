/*
 * Pings a typed address when asked and writes the outcome in a label, leaving the dialog open for
 * more pings until Close.
 */
namespace DeviceInstaller
{
	using System.Windows.Forms;

	/// <summary>
	/// Pings an address and shows whether the host answered.
	/// </summary>
	public class FormPing : Form
	{
		private System.Windows.Forms.Label label1;
		internal System.Windows.Forms.TextBox textBoxIPAddress;
		private System.Windows.Forms.Label labelResult;
		private System.Windows.Forms.Button buttonPing;
		private System.Windows.Forms.Button buttonClose;

		public FormPing()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxIPAddress = new System.Windows.Forms.TextBox();
			this.labelResult = new System.Windows.Forms.Label();
			this.buttonPing = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.Text = "IP address:";
			// 
			// textBoxIPAddress
			// 
			this.textBoxIPAddress.Location = new System.Drawing.Point(88, 12);
			this.textBoxIPAddress.Size = new System.Drawing.Size(192, 20);
			this.textBoxIPAddress.TabIndex = 0;
			// 
			// labelResult
			// 
			this.labelResult.Location = new System.Drawing.Point(8, 44);
			this.labelResult.Size = new System.Drawing.Size(272, 16);
			// 
			// buttonPing
			// 
			this.buttonPing.Location = new System.Drawing.Point(128, 72);
			this.buttonPing.Size = new System.Drawing.Size(72, 23);
			this.buttonPing.TabIndex = 1;
			this.buttonPing.Text = "Ping";
			this.buttonPing.Click += new System.EventHandler(this.buttonPing_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(208, 72);
			this.buttonClose.Size = new System.Drawing.Size(72, 23);
			this.buttonClose.TabIndex = 2;
			this.buttonClose.Text = "Close";
			// 
			// FormPing
			// 
			this.AcceptButton = this.buttonPing;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(288, 104);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label1, this.textBoxIPAddress, this.labelResult, this.buttonPing, this.buttonClose});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormPing";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Ping Device";
			this.ResumeLayout(false);
		}

		private void buttonPing_Click(object sender, System.EventArgs e)
		{
			string address = textBoxIPAddress.Text.Trim();
			// The text is trimmed first, so a box holding only spaces also counts as empty.
			if( address.Length == 0 )
			{
				labelResult.Text = "Enter an IP address.";
				return;
			}
			// The ping waits up to a second for the answer.
			labelResult.Text = "Pinging " + address + "...";
			// The ping runs on the UI thread, so the label is repainted now; otherwise "Pinging"
			// would not show before the call returns.
			labelResult.Refresh();
			Cursor = Cursors.WaitCursor;
			bool reachable = Lormerio.Net.Ping.IsHostReachable( address );
			Cursor = Cursors.Default;
			labelResult.Text = address + ( reachable? " replied.": " did not reply." );
		}
	}
}

/*
 * Collects a hardware address and a new IPv4 address, checks both, and on success queues a
 * TaskAssign built with the shared DeviceFinder and TaskManager before closing. When a device is
 * passed in, its hardware address is fixed, and only the IP address is typed.
 */
namespace DeviceInstaller
{
	using System.Net;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using Lormerio.Platforms;

	/// <summary>
	/// Assigns a new IP address to a device by its hardware address. OK queues a TaskAssign.
	/// </summary>
	public class FormAssign : Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxHardwareAddress;
		private System.Windows.Forms.TextBox textBoxIPAddress;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private DeviceFinder	m_finder;
		private TaskManager		m_worker;

		/// <summary>
		/// With no device (Form1 passes null unless one device is selected) the hardware address
		/// is typed in.
		/// </summary>
		public FormAssign( DeviceFinder finder, TaskManager worker, Device device )
		{
			InitializeComponent();
			m_finder = finder;
			m_worker = worker;
			if( device != null )
			{
				// ReadOnly keeps the given address from being edited, and with TabStop off the
				// focus goes straight to the IP box.
				textBoxHardwareAddress.Text = device.HardwareAddress;
				textBoxHardwareAddress.ReadOnly = true;
				textBoxHardwareAddress.TabStop = false;
			}
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxHardwareAddress = new System.Windows.Forms.TextBox();
			this.textBoxIPAddress = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Size = new System.Drawing.Size(112, 16);
			this.label1.Text = "Hardware address:";
			// 
			// textBoxHardwareAddress
			// 
			this.textBoxHardwareAddress.Location = new System.Drawing.Point(128, 12);
			this.textBoxHardwareAddress.Size = new System.Drawing.Size(152, 20);
			this.textBoxHardwareAddress.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 48);
			this.label2.Size = new System.Drawing.Size(112, 16);
			this.label2.Text = "New IP address:";
			// 
			// textBoxIPAddress
			// 
			this.textBoxIPAddress.Location = new System.Drawing.Point(128, 44);
			this.textBoxIPAddress.Size = new System.Drawing.Size(152, 20);
			this.textBoxIPAddress.TabIndex = 1;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(128, 80);
			this.buttonOK.Size = new System.Drawing.Size(72, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(208, 80);
			this.buttonCancel.Size = new System.Drawing.Size(72, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormAssign
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(288, 112);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label1, this.textBoxHardwareAddress, this.label2, this.textBoxIPAddress,
				this.buttonOK, this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAssign";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Assign IP Address";
			this.ResumeLayout(false);
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// TaskAssign reads the last two pairs of a 17-character hardware address, and Form1
			// finds devices by the upper-case, '-' separated form.
			string hardware = textBoxHardwareAddress.Text.Trim().ToUpper().Replace( ':', '-' );
			string text = textBoxIPAddress.Text.Trim();
			IPAddress address;
			// For example "00:20:4a:12:34:56" has become "00-20-4A-12-34-56" by now and matches,
			// while a missing pair or any other separator fails.
			if( !Regex.IsMatch( hardware, "^[0-9A-F]{2}(-[0-9A-F]{2}){5}$" ) )
			{
				Refuse( textBoxHardwareAddress, "\"" + textBoxHardwareAddress.Text + "\" is not a valid hardware address." );
			}
			else if( !FormAddDevice.IsDottedIPv4( text, out address ) )
			{
				Refuse( textBoxIPAddress, "\"" + textBoxIPAddress.Text + "\" is not a valid IP address." );
			}
			else
			{
				// Only a valid pair sets the result and closes the dialog (see FormAddDevice).
				m_worker.AddTask( new TaskAssign( m_finder, hardware, address ) );
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Shows the message over the dialog, then focuses and selects the bad box so it can be
		/// retyped; no result is set, so the dialog stays open.
		/// </summary>
		private void Refuse( TextBox box, string message )
		{
			MessageBox.Show( this, message, Text );
			box.Focus();
			box.SelectAll();
		}
	}
}

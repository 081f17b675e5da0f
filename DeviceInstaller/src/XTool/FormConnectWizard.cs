/*
 * Lets the user pick a CobOS device, either the one passed in or one found by Search, and enter a
 * remote IPv4 host and port. Finish checks the input, reads the device's configuration, rewrites
 * its first port to connect to that host, and queues a TaskSetConfig on the shared TaskManager.
 * Search and Finish both refuse to reach devices while the worker is busy, and the dialog closes
 * with OK only once the task is queued.
 */
namespace XTool
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Globalization;
	using System.Net;
	using System.Windows.Forms;
	using Lormerio.IO.Tunnel;
	using Lormerio.Platforms;
	using CobOS = Lormerio.Platforms.CobOS;

	/// <summary>
	/// The Connect wizard: sets a CobOS device's first port to connect to a remote host.
	/// </summary>
	public class FormConnectWizard : Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox listBoxDevices;
		private System.Windows.Forms.Button buttonSearch;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxHost;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBoxPort;
		private System.Windows.Forms.Button buttonFinish;
		private System.Windows.Forms.Button buttonCancel;

		private DeviceFinder	m_finder;
		private TaskManager		m_worker;
		/// <summary>
		/// Kept in step with the list box: item i shows m_devices[i], which Finish relies on to map
		/// the selected index back to a device.
		/// </summary>
		private Device[]		m_devices = new Device[0];

		/// <param name="device">The device to connect, or null to choose one found by Search</param>
		public FormConnectWizard( DeviceFinder finder, TaskManager worker, Device device )
		{
			InitializeComponent();

			m_finder = finder;
			m_worker = worker;
			if( device != null )
			{
				m_devices = new Device[] { device };
				buttonSearch.Enabled = false;
				ShowDevices();
			}
		}

		private void ShowDevices()
		{
			listBoxDevices.Items.Clear();
			foreach( Device device in m_devices )
			{
				listBoxDevices.Items.Add( device.Address + "   " + device.ProductType + "   " + device.HardwareAddress );
			}
			if( m_devices.Length > 0 )
			{
				listBoxDevices.SelectedIndex = 0;
			}
		}

		private bool WorkerBusy()
		{
			// The worker shares the finder's socket, so nothing is sent from here while it runs.
			return m_worker.Busy || m_worker.CurrentTaskRunning;
		}

		private void buttonSearch_Click(object sender, System.EventArgs e)
		{
			if( WorkerBusy() )
			{
				MessageBox.Show( this, "There is a background process that is busy.\nTry again later.", Text );
				return;
			}
			Cursor = Cursors.WaitCursor;
			try
			{
				ArrayList found = new ArrayList();
				foreach( Device device in m_finder.FindLocalDevices() )
				{
					// Only CobOS devices are kept because Finish needs their port settings; any
					// other device found is dropped.
					if( device is CobOS.Device )
					{
						found.Add( device );
					}
				}
				m_devices = (Device[])found.ToArray( typeof(Device) );
				ShowDevices();
				if( m_devices.Length == 0 )
				{
					MessageBox.Show( this, "No devices were found.", Text );
				}
			}
			catch( Exception ex )
			{
				MessageBox.Show( this, ex.Message, Text );
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private void buttonFinish_Click(object sender, System.EventArgs e)
		{
			// The dialog stays open unless the task is queued.
			DialogResult = DialogResult.None;
			string error;
			try
			{
				error = Finish();
			}
			catch( Exception ex )
			{
				error = ex.Message;
			}
			// An error leaves DialogResult at None so the dialog stays open for another try;
			// exceptions from the device read are reported the same way.
			if( error != null )
			{
				MessageBox.Show( this, error, Text );
				return;
			}
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Reads the device's configuration, points its first port at the host and port, and
		/// queues the write. Returns why not, or null when the write is queued.
		/// </summary>
		private string Finish()
		{
			int index = listBoxDevices.SelectedIndex;
			CobOS.Device device = ( index < 0 )? null: m_devices[index] as CobOS.Device;
			if( device == null )
			{
				return "Choose a device (Search lists the devices found).";
			}
			IPAddress host;
			string text = textBoxHost.Text.Trim();
			if( !IPAddress.TryParse( text, out host ) || host.ToString() != text ||
				host.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork ||
				Util.IPToUInt32( host ) == 0 || Util.IPToUInt32( host ) == 0xFFFFFFFF )
			{
				return "The remote host must be an IP address, such as 192.168.0.10.";
			}
			int port;
			// NumberStyles.None takes digits only, so "+80" or "-1" fail to parse; the range check
			// then rejects 0 and anything above 65535.
			if( !int.TryParse( textBoxPort.Text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out port ) ||
				port < 1 || port > 65535 )
			{
				return "The remote port must be a number from 1 to 65535.";
			}
			if( WorkerBusy() )
			{
				return "There is a background process that is busy.\nTry again later.";
			}

			// GetConfiguration marks the device online only when it answers.
			OnlineStatus status = device.OnlineStatus;
			// Busy holds during the read, and the old status is put back when the device does not
			// answer, so a failed attempt leaves the device as it was.
			device.OnlineStatus = OnlineStatus.Busy;
			device.GetConfiguration();
			if( device.OnlineStatus != OnlineStatus.Online )
			{
				device.OnlineStatus = status;
				return "The device at " + device.Address + " did not send its configuration.";
			}

			// Each conflicting mode is switched off so that the port, set to AutoStart, connects
			// out to the given host and port.
			CobOS.Port p = device.Ports[0];
			if( p.ModemEmulationMode != ModemEmulationMode.None )
			{
				p.ModemEmulationMode = ModemEmulationMode.None;
			}
			if( p.DatagramMode )
			{
				p.DatagramMode = false;
			}
			if( p.UseHostList )
			{
				p.UseHostList = false;
			}
			p.ActiveConnection = ConnectionStartup.AutoStart;
			p.RemoteHost = host;
			p.RemotePort = port;

			// The write runs later in the worker, so a null return means only that it is queued,
			// not that the device accepted it.
			m_worker.AddTask( new TaskSetConfig( device, m_worker ) );
			return null;
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.listBoxDevices = new System.Windows.Forms.ListBox();
			this.buttonSearch = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxHost = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxPort = new System.Windows.Forms.TextBox();
			this.buttonFinish = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(296, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Device to connect (its first serial port is used):";
			// 
			// listBoxDevices
			// 
			this.listBoxDevices.IntegralHeight = false;
			this.listBoxDevices.Location = new System.Drawing.Point(8, 28);
			this.listBoxDevices.Name = "listBoxDevices";
			this.listBoxDevices.Size = new System.Drawing.Size(296, 96);
			this.listBoxDevices.TabIndex = 1;
			// 
			// buttonSearch
			// 
			this.buttonSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonSearch.Location = new System.Drawing.Point(312, 28);
			this.buttonSearch.Name = "buttonSearch";
			this.buttonSearch.Size = new System.Drawing.Size(72, 23);
			this.buttonSearch.TabIndex = 2;
			this.buttonSearch.Text = "Search";
			this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 140);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(144, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Remote host IP address:";
			// 
			// textBoxHost
			// 
			this.textBoxHost.Location = new System.Drawing.Point(160, 136);
			this.textBoxHost.Name = "textBoxHost";
			this.textBoxHost.Size = new System.Drawing.Size(144, 21);
			this.textBoxHost.TabIndex = 4;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 172);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(144, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Remote port:";
			// 
			// textBoxPort
			// 
			this.textBoxPort.Location = new System.Drawing.Point(160, 168);
			this.textBoxPort.Name = "textBoxPort";
			this.textBoxPort.Size = new System.Drawing.Size(64, 21);
			this.textBoxPort.TabIndex = 6;
			// 
			// buttonFinish
			// 
			this.buttonFinish.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonFinish.Location = new System.Drawing.Point(224, 208);
			this.buttonFinish.Name = "buttonFinish";
			this.buttonFinish.Size = new System.Drawing.Size(72, 23);
			this.buttonFinish.TabIndex = 7;
			this.buttonFinish.Text = "Finish";
			this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(312, 208);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 23);
			this.buttonCancel.TabIndex = 8;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormConnectWizard
			// 
			this.AcceptButton = this.buttonFinish;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(392, 240);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label1,
																		  this.listBoxDevices,
																		  this.buttonSearch,
																		  this.label2,
																		  this.textBoxHost,
																		  this.label3,
																		  this.textBoxPort,
																		  this.buttonFinish,
																		  this.buttonCancel});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormConnectWizard";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Connect Wizard";
			this.ResumeLayout(false);
		}
	} // FormConnectWizard

}

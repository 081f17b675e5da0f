/*
 * Shows a tabbed dialog that edits one or more Device objects: documentation fields, network
 * addresses, serial port settings and an Advanced property grid bound to all the devices. The
 * constructor fills the controls and removes pages that do not apply, and the edit handlers mark
 * what changed and enable Apply. Two flags keep pending work apart: documentation edits, which are
 * copied into the first device and reported to the main form, and device edits, which become one
 * configuration task per device queued on the task manager. CommitChanges turns both into actions,
 * and a one-second timer catches collection edits that the property grid does not report.
 */
namespace XTool
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Net;
	using Lormerio.Platforms;
	using OPaC.Themed.Forms;
	using CobOS = Lormerio.Platforms.CobOS;

	/// <summary>
	/// The Configure Dialog for the devices
	/// </summary>
	public class FormConfigure : Form
	{
		private System.Windows.Forms.TabControl	tabControl1;
		private OPaC.Themed.Forms.TabPage	tabPageGeneral;
		private OPaC.Themed.Forms.TabPage	tabPageNetwork;
		private OPaC.Themed.Forms.TabPage	tabPagePorts;
		private Button		buttonOK;
		private Button		buttonCancel;
		private Button		buttonApply;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button buttonPortProperties;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textBoxComments;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.RadioButton radioButtonNetworkSpecific;
		private System.Windows.Forms.RadioButton radioButtonNetworkAuto;
		private System.Windows.Forms.TextBox textBoxGateway;
		private System.Windows.Forms.TextBox textBoxSubnet;
		private System.Windows.Forms.TextBox textBoxIP;
		private System.Windows.Forms.TextBox textBoxGroup;
		private System.Windows.Forms.ListView listViewPorts;
		private System.Windows.Forms.Label labelFirmware;
		private System.Windows.Forms.Label labelHardware;
		private OPaC.Themed.Forms.TabPage	tabPageAdvanced;
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		private System.Windows.Forms.ErrorProvider errorProvider1;

		/// <summary>
		/// Devices being edited. With more than one, the documentation and network handlers still
		/// read and write only index 0.
		/// </summary>
		private Device[]	m_devices;
		private System.Windows.Forms.CheckBox checkBoxBOOTP;
		private System.Windows.Forms.CheckBox checkBoxRARP;
		private System.Windows.Forms.CheckBox checkBoxDHCP;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private TaskManager		m_taskmgr;

		/// <summary>
		/// Set when ports or grid properties change. CommitChanges clears it after queueing the
		/// device configuration tasks.
		/// </summary>
		bool							m_modifiedDevice;
		/// <summary>
		/// Re-entrancy guard for propertyGrid1_PropertyValueChanged, true only while that handler
		/// refreshes the grid.
		/// </summary>
		bool							m_propertyChangedCalled;
		/// <summary>
		/// Set by any edit to name, group or comments. CommitChanges clears it after copying those
		/// texts into the first device.
		/// </summary>
		bool							m_modifiedDoc;
		private System.Windows.Forms.GroupBox groupBox2;

		private DeviceInstaller.Form1			m_formMain;

		/// <summary>
		/// Initializes an instance of the FormConfigure class
		/// </summary>
		/// <param name="devices">An array of devices to be configured</param>
		public FormConfigure( Device[] devices, TaskManager taskmgr, DeviceInstaller.Form1 formMain )
		{
			InitializeComponent();

			Resize +=new EventHandler(FormConfigure_Resize);

			m_formMain = formMain;
			m_devices = devices;
			m_taskmgr = taskmgr;

			m_modifiedDevice = false;
			m_modifiedDoc = false;
			m_propertyChangedCalled = false;
			propertyGrid1.HelpVisible = true;

			// The grid edits every device at once, so a value changed there applies to the whole
			// selection.
			propertyGrid1.SelectedObjects = m_devices;

			// Also remove the "General" and "Network" tabs if more than one device is selected.
			if( m_devices.Length == 1 )
			{
				Device device = m_devices[0];
				if( typeof(CobOS.XPort.WiPortDevice).IsInstanceOfType( device ) )
				{
					try
					{
						propertyGrid1.PropertySort = PropertySort.Categorized;
					}
					catch{}
				}
				// The General page is filled only for a single device, since its fields describe
				// one device.
				labelHardware.Text = "Lormerio " + device.ProductType;
				labelFirmware.Text = device.FirmwareVersion.ToString();
				textBoxName.Text = device.m_name;
				textBoxGroup.Text = device.m_group;
				textBoxComments.Text = device.m_comment;

				// Network
				textBoxIP.Text = device.Address.ToString();
				textBoxSubnet.Text = device.Subnet.ToString();
				textBoxGateway.Text = device.Gateway.ToString();
				// A zero address selects automatic addressing and leaves the boxes disabled. Any
				// other address selects the specific option and enables all three boxes.
				if( Util.IPToUInt32( device.IPAddress ) == 0 )
				{
					radioButtonNetworkAuto.Checked = true;
				}
				else
				{
					radioButtonNetworkSpecific.Checked = true;
					textBoxIP.Enabled = true;
					textBoxSubnet.Enabled = true;
					textBoxGateway.Enabled = true;
				}
			}
			else
			{
				// Setting Parent to null detaches a page from the tab control without destroying
				// it.
				tabPageGeneral.Parent = null;
				tabPageNetwork.Parent = null;
				try
				{
					propertyGrid1.PropertySort = PropertySort.Categorized;
				}catch{}
			}

			// The Network page is detached in both branches, so the network values filled above
			// are not shown.
			tabPageNetwork.Parent = null;

			// Ports
			updateListViewPort();

			// Setting the texts and radio buttons above can fire handlers that enable Apply.
			// Resetting it here keeps it disabled until the user edits something.
			buttonApply.Enabled = false;

			Size = new Size( Size.Width, Size.Height );

			//Workaround for Windows Forms bug with Combo Boxes.
			Timer timer = new Timer();
			// The timer runs for the dialog's lifetime and checks the single device's
			// collection-modified flag on each tick.
			timer.Interval = 1000;
			timer.Tick += new EventHandler(TimerOnModified);
			timer.Start();
			// Released with the dialog, which is not shown again.
			Closed += delegate { timer.Dispose(); };
		}

		/// <summary>
		/// Rebuilds the port list from the devices and tries to keep the selection by row index. If
		/// nothing was selected, the first row ends up selected.
		/// </summary>
		internal void updateListViewPort()
		{
			int				i;
			int				selected;

			// Determine which item is selected.
			selected = 0;
			// Only the first selected row is remembered, so a multi-selection collapses to one row
			// after the rebuild.
			for( i=0; i < listViewPorts.Items.Count; i++ )
			{
				if( listViewPorts.Items[i].Selected )
				{
					selected = i;
					break;
				}
			}

			listViewPorts.Items.Clear();
			for( i=0; i < m_devices.Length; i++ )
			{
				// Devices that are not CobOS devices contribute no rows.
				if( typeof(CobOS.Device).IsInstanceOfType( m_devices[i] ) )
				{
					CobOS.Device device = (CobOS.Device)m_devices[i];
					for( int portIndex=0; portIndex < device.Ports.Count; portIndex++ )
					{
						CobOS.Port port = device.Ports[portIndex];

						ListViewItem item = new ListViewItem();
						item.Tag = port;
						item.ImageIndex = 0;
						int n = portIndex+1;
						if( m_devices.Length > 1 )
						{
							item.Text = n.ToString() + " (" + device.Address.ToString() + ")";
						}
						else
						{
							item.Text = n.ToString();
						}
	
						// Enum value names have leading underscores trimmed, so a name such as _8
						// displays as 8.
						string baud = port.BaudRate.ToString().TrimStart( new Char[] {'_'} );
						string databits = port.DataBits.ToString().TrimStart( new Char[] {'_'} );
						string parity = port.Parity.ToString().TrimStart( new Char[] {'_'} );
						string stopbits = port.StopBits.ToString().TrimStart( new Char[] {'_'} );
						string flow = port.FlowControl.ToString().TrimStart( new Char[] {'_'} );
						string settings = baud + ", " + databits + ", "+ parity + ", " + stopbits + ", " + flow;
						item.SubItems.Add( settings );
	    
						listViewPorts.Items.Add( item );
					}
				}
			}

			// Disable the ports UI if no ports exist.
			if( listViewPorts.Items.Count == 0 )
			{
				// With no ports, the Ports page is detached and its button disabled. No
				// reselection is attempted, which would index an empty list.
				buttonPortProperties.Enabled = false;
				tabPagePorts.Parent = null;
			}
			else
			{
				// Reselect the item.
				listViewPorts.Items[selected].Selected = true;
			}
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormConfigure));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageNetwork = new OPaC.Themed.Forms.TabPage();
			this.checkBoxBOOTP = new System.Windows.Forms.CheckBox();
			this.checkBoxRARP = new System.Windows.Forms.CheckBox();
			this.checkBoxDHCP = new System.Windows.Forms.CheckBox();
			this.radioButtonNetworkSpecific = new System.Windows.Forms.RadioButton();
			this.radioButtonNetworkAuto = new System.Windows.Forms.RadioButton();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.textBoxGateway = new System.Windows.Forms.TextBox();
			this.textBoxIP = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.textBoxSubnet = new System.Windows.Forms.TextBox();
			this.tabPageGeneral = new OPaC.Themed.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label13 = new System.Windows.Forms.Label();
			this.textBoxComments = new System.Windows.Forms.TextBox();
			this.labelFirmware = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelHardware = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxGroup = new System.Windows.Forms.TextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.tabPagePorts = new OPaC.Themed.Forms.TabPage();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.buttonPortProperties = new System.Windows.Forms.Button();
			this.listViewPorts = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.tabPageAdvanced = new OPaC.Themed.Forms.TabPage();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonApply = new System.Windows.Forms.Button();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
			this.tabControl1.SuspendLayout();
			this.tabPageNetwork.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.tabPagePorts.SuspendLayout();
			this.tabPageAdvanced.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																																							this.tabPageNetwork,
																																							this.tabPageGeneral,
																																							this.tabPagePorts,
																																							this.tabPageAdvanced});
			this.tabControl1.Location = new System.Drawing.Point(8, 8);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(440, 440);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPageNetwork
			// 
			this.tabPageNetwork.AutoScroll = true;
			this.tabPageNetwork.Controls.AddRange(new System.Windows.Forms.Control[] {
																																									this.checkBoxBOOTP,
																																									this.checkBoxRARP,
																																									this.checkBoxDHCP,
																																									this.radioButtonNetworkSpecific,
																																									this.radioButtonNetworkAuto,
																																									this.label9,
																																									this.label8,
																																									this.textBoxGateway,
																																									this.textBoxIP,
																																									this.label6,
																																									this.label7,
																																									this.textBoxSubnet});
			this.tabPageNetwork.Location = new System.Drawing.Point(4, 22);
			this.tabPageNetwork.Name = "tabPageNetwork";
			this.tabPageNetwork.Size = new System.Drawing.Size(432, 414);
			this.tabPageNetwork.TabIndex = 1;
			this.tabPageNetwork.Text = "Network";
			// 
			// checkBoxBOOTP
			// 
			this.checkBoxBOOTP.BackColor = System.Drawing.Color.Transparent;
			this.checkBoxBOOTP.Enabled = false;
			this.checkBoxBOOTP.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxBOOTP.Location = new System.Drawing.Point(184, 88);
			this.checkBoxBOOTP.Name = "checkBoxBOOTP";
			this.checkBoxBOOTP.Size = new System.Drawing.Size(64, 16);
			this.checkBoxBOOTP.TabIndex = 26;
			this.checkBoxBOOTP.Text = "BOOTP";
			// 
			// checkBoxRARP
			// 
			this.checkBoxRARP.BackColor = System.Drawing.Color.Transparent;
			this.checkBoxRARP.Enabled = false;
			this.checkBoxRARP.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxRARP.Location = new System.Drawing.Point(112, 88);
			this.checkBoxRARP.Name = "checkBoxRARP";
			this.checkBoxRARP.Size = new System.Drawing.Size(64, 16);
			this.checkBoxRARP.TabIndex = 25;
			this.checkBoxRARP.Text = "RARP";
			// 
			// checkBoxDHCP
			// 
			this.checkBoxDHCP.BackColor = System.Drawing.Color.Transparent;
			this.checkBoxDHCP.Checked = true;
			this.checkBoxDHCP.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxDHCP.Enabled = false;
			this.checkBoxDHCP.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxDHCP.Location = new System.Drawing.Point(40, 88);
			this.checkBoxDHCP.Name = "checkBoxDHCP";
			this.checkBoxDHCP.Size = new System.Drawing.Size(64, 16);
			this.checkBoxDHCP.TabIndex = 24;
			this.checkBoxDHCP.Text = "DHCP";
			// 
			// radioButtonNetworkSpecific
			// 
			this.radioButtonNetworkSpecific.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButtonNetworkSpecific.Location = new System.Drawing.Point(16, 128);
			this.radioButtonNetworkSpecific.Name = "radioButtonNetworkSpecific";
			this.radioButtonNetworkSpecific.Size = new System.Drawing.Size(160, 16);
			this.radioButtonNetworkSpecific.TabIndex = 10;
			this.radioButtonNetworkSpecific.Text = "Use the following IP address:";
			this.radioButtonNetworkSpecific.CheckedChanged += new System.EventHandler(this.radioButtonNetworkSpecific_CheckedChanged);
			// 
			// radioButtonNetworkAuto
			// 
			this.radioButtonNetworkAuto.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButtonNetworkAuto.Location = new System.Drawing.Point(16, 64);
			this.radioButtonNetworkAuto.Name = "radioButtonNetworkAuto";
			this.radioButtonNetworkAuto.Size = new System.Drawing.Size(304, 16);
			this.radioButtonNetworkAuto.TabIndex = 9;
			this.radioButtonNetworkAuto.Text = "Obtain an IP address automatically";
			this.radioButtonNetworkAuto.CheckedChanged += new System.EventHandler(this.radioButtonNetworkAuto_CheckedChanged);
			// 
			// label9
			// 
			this.label9.BackColor = System.Drawing.Color.Transparent;
			this.label9.Location = new System.Drawing.Point(8, 8);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(408, 40);
			this.label9.TabIndex = 8;
			this.label9.Text = "You can get IP settings assigned automatically if your network supports this capa" +
				"bility.  Otherwise, you need to ask your network administrator for the appropriat" +
				"e settings.";
			// 
			// label8
			// 
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.Location = new System.Drawing.Point(40, 200);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(88, 16);
			this.label8.TabIndex = 23;
			this.label8.Text = "Default gateway:";
			// 
			// textBoxGateway
			// 
			this.textBoxGateway.Enabled = false;
			this.textBoxGateway.Location = new System.Drawing.Point(184, 200);
			this.textBoxGateway.Name = "textBoxGateway";
			this.textBoxGateway.Size = new System.Drawing.Size(128, 21);
			this.textBoxGateway.TabIndex = 22;
			this.textBoxGateway.Text = "0.0.0.0";
			this.textBoxGateway.ModifiedChanged += new System.EventHandler(this.textBoxGateway_ModifiedChanged);
			this.textBoxGateway.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxGateway_Validating);
			// 
			// textBoxIP
			// 
			this.textBoxIP.Enabled = false;
			this.textBoxIP.Location = new System.Drawing.Point(184, 152);
			this.textBoxIP.Name = "textBoxIP";
			this.textBoxIP.Size = new System.Drawing.Size(128, 21);
			this.textBoxIP.TabIndex = 19;
			this.textBoxIP.Text = "0.0.0.0";
			this.textBoxIP.ModifiedChanged += new System.EventHandler(this.textBoxIP_ModifiedChanged);
			this.textBoxIP.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxIP_Validating);
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.Location = new System.Drawing.Point(40, 152);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(88, 16);
			this.label6.TabIndex = 18;
			this.label6.Text = "IP address:";
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.Color.Transparent;
			this.label7.Location = new System.Drawing.Point(40, 176);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(88, 16);
			this.label7.TabIndex = 21;
			this.label7.Text = "Subnet mask:";
			// 
			// textBoxSubnet
			// 
			this.textBoxSubnet.Enabled = false;
			this.textBoxSubnet.Location = new System.Drawing.Point(184, 176);
			this.textBoxSubnet.Name = "textBoxSubnet";
			this.textBoxSubnet.Size = new System.Drawing.Size(128, 21);
			this.textBoxSubnet.TabIndex = 20;
			this.textBoxSubnet.Text = "0.0.0.0";
			this.textBoxSubnet.ModifiedChanged += new System.EventHandler(this.textBoxSubnet_ModifiedChanged);
			this.textBoxSubnet.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxSubnet_Validating);
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.AutoScroll = true;
			this.tabPageGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																																									this.groupBox2,
																																									this.label13,
																																									this.textBoxComments,
																																									this.labelFirmware,
																																									this.label5,
																																									this.textBoxName,
																																									this.labelHardware,
																																									this.label2,
																																									this.label1,
																																									this.textBoxGroup,
																																									this.pictureBox1});
			this.tabPageGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.Size = new System.Drawing.Size(432, 414);
			this.tabPageGeneral.TabIndex = 0;
			this.tabPageGeneral.Text = "Documentation";
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(8, 48);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(416, 3);
			this.groupBox2.TabIndex = 17;
			this.groupBox2.TabStop = false;
			// 
			// label13
			// 
			this.label13.BackColor = System.Drawing.Color.Transparent;
			this.label13.Location = new System.Drawing.Point(8, 122);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(72, 16);
			this.label13.TabIndex = 16;
			this.label13.Text = "Comments:";
			// 
			// textBoxComments
			// 
			this.textBoxComments.Location = new System.Drawing.Point(88, 120);
			this.textBoxComments.Multiline = true;
			this.textBoxComments.Name = "textBoxComments";
			this.textBoxComments.Size = new System.Drawing.Size(240, 168);
			this.textBoxComments.TabIndex = 2;
			this.textBoxComments.Text = "";
			this.textBoxComments.ModifiedChanged += new System.EventHandler(this.textBoxComments_ModifiedChanged);
			this.textBoxComments.TextChanged += new System.EventHandler(this.textBoxComments_TextChanged);
			// 
			// labelFirmware
			// 
			this.labelFirmware.BackColor = System.Drawing.Color.Transparent;
			this.labelFirmware.Location = new System.Drawing.Point(88, 24);
			this.labelFirmware.Name = "labelFirmware";
			this.labelFirmware.Size = new System.Drawing.Size(240, 16);
			this.labelFirmware.TabIndex = 13;
			this.labelFirmware.Text = "(Unknown Firmware)";
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Location = new System.Drawing.Point(96, 304);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(224, 96);
			this.label5.TabIndex = 12;
			this.label5.Text = "Note: information on this page is for documentation purposes and may be stored on" +
				" the PC, but is not stored on the device. ";
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(88, 56);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(240, 21);
			this.textBoxName.TabIndex = 0;
			this.textBoxName.Text = "";
			this.textBoxName.ModifiedChanged += new System.EventHandler(this.textBoxName_ModifiedChanged);
			this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
			// 
			// labelHardware
			// 
			this.labelHardware.BackColor = System.Drawing.Color.Transparent;
			this.labelHardware.Location = new System.Drawing.Point(88, 8);
			this.labelHardware.Name = "labelHardware";
			this.labelHardware.Size = new System.Drawing.Size(240, 16);
			this.labelHardware.TabIndex = 7;
			this.labelHardware.Text = "(Unknown Hardware)";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(8, 90);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "Group:";
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(8, 58);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Name:";
			// 
			// textBoxGroup
			// 
			this.textBoxGroup.Location = new System.Drawing.Point(88, 88);
			this.textBoxGroup.Name = "textBoxGroup";
			this.textBoxGroup.Size = new System.Drawing.Size(240, 21);
			this.textBoxGroup.TabIndex = 1;
			this.textBoxGroup.Text = "";
			this.textBoxGroup.ModifiedChanged += new System.EventHandler(this.textBoxGroup_ModifiedChanged);
			this.textBoxGroup.TextChanged += new System.EventHandler(this.textBoxGroup_TextChanged);
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(40, 40);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// tabPagePorts
			// 
			this.tabPagePorts.AutoScroll = true;
			this.tabPagePorts.Controls.AddRange(new System.Windows.Forms.Control[] {
																																								this.button2,
																																								this.button1,
																																								this.buttonPortProperties,
																																								this.listViewPorts});
			this.tabPagePorts.Location = new System.Drawing.Point(4, 22);
			this.tabPagePorts.Name = "tabPagePorts";
			this.tabPagePorts.Size = new System.Drawing.Size(432, 414);
			this.tabPagePorts.TabIndex = 2;
			this.tabPagePorts.Text = "Ports";
			// 
			// button2
			// 
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(168, 376);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(96, 23);
			this.button2.TabIndex = 3;
			this.button2.Text = "Import Settings...";
			this.button2.Visible = false;
			// 
			// button1
			// 
			this.button1.Enabled = false;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(56, 376);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 23);
			this.button1.TabIndex = 2;
			this.button1.Text = "Export Settings...";
			this.button1.Visible = false;
			// 
			// buttonPortProperties
			// 
			this.buttonPortProperties.Enabled = false;
			this.buttonPortProperties.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonPortProperties.Location = new System.Drawing.Point(280, 376);
			this.buttonPortProperties.Name = "buttonPortProperties";
			this.buttonPortProperties.Size = new System.Drawing.Size(96, 23);
			this.buttonPortProperties.TabIndex = 1;
			this.buttonPortProperties.Text = "Edit Settings...";
			this.buttonPortProperties.Click += new System.EventHandler(this.buttonPortProperties_Click);
			// 
			// listViewPorts
			// 
			this.listViewPorts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																																										 this.columnHeader3,
																																										 this.columnHeader4});
			this.listViewPorts.FullRowSelect = true;
			this.listViewPorts.HideSelection = false;
			this.listViewPorts.Location = new System.Drawing.Point(8, 8);
			this.listViewPorts.Name = "listViewPorts";
			this.listViewPorts.Size = new System.Drawing.Size(416, 360);
			this.listViewPorts.SmallImageList = this.imageList1;
			this.listViewPorts.TabIndex = 0;
			this.listViewPorts.View = System.Windows.Forms.View.Details;
			this.listViewPorts.ItemActivate += new System.EventHandler(this.listViewPorts_ItemActivate);
			this.listViewPorts.SelectedIndexChanged += new System.EventHandler(this.listViewPorts_SelectedIndexChanged);
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Port";
			this.columnHeader3.Width = 120;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Settings";
			this.columnHeader4.Width = 160;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// tabPageAdvanced
			// 
			this.tabPageAdvanced.Controls.AddRange(new System.Windows.Forms.Control[] {
																																									 this.propertyGrid1});
			this.tabPageAdvanced.Location = new System.Drawing.Point(4, 22);
			this.tabPageAdvanced.Name = "tabPageAdvanced";
			this.tabPageAdvanced.Size = new System.Drawing.Size(432, 414);
			this.tabPageAdvanced.TabIndex = 3;
			this.tabPageAdvanced.Text = "Advanced";
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.CommandsVisibleIfAvailable = true;
			this.propertyGrid1.HelpVisible = false;
			this.propertyGrid1.LargeButtons = false;
			this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid1.Location = new System.Drawing.Point(8, 7);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(416, 401);
			this.propertyGrid1.TabIndex = 1;
			this.propertyGrid1.Text = "propertyGrid1";
			this.propertyGrid1.ToolbarVisible = false;
			this.propertyGrid1.ViewBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid1.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
			this.propertyGrid1.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.propertyGrid1_SelectedGridItemChanged);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOK.Location = new System.Drawing.Point(128, 464);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(208, 464);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonApply
			// 
			this.buttonApply.Enabled = false;
			this.buttonApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonApply.Location = new System.Drawing.Point(288, 464);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(72, 23);
			this.buttonApply.TabIndex = 3;
			this.buttonApply.Text = "Apply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// FormConfigure
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(458, 496);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																	this.buttonApply,
																																	this.buttonCancel,
																																	this.buttonOK,
																																	this.tabControl1});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "FormConfigure";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Configure Device";
			this.tabControl1.ResumeLayout(false);
			this.tabPageNetwork.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tabPagePorts.ResumeLayout(false);
			this.tabPageAdvanced.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonPortProperties_Click(object sender, System.EventArgs e)
		{
			// Same action as activating a list item.
			ShowPortProperties();
		}

		/// <summary>
		/// Only this handler changes the boxes' enabled state, because both radio buttons raise
		/// CheckedChanged when either is toggled.
		/// </summary>
		private void radioButtonNetworkSpecific_CheckedChanged(object sender, System.EventArgs e)
		{
			// Disable the IP address boxes if "Obtain an IP address automatically" is selected.
			textBoxIP.Enabled = radioButtonNetworkSpecific.Checked;
			textBoxSubnet.Enabled = radioButtonNetworkSpecific.Checked;
			textBoxGateway.Enabled = radioButtonNetworkSpecific.Checked;
			buttonApply.Enabled = true;
		}

		private void radioButtonNetworkAuto_CheckedChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void listViewPorts_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Disable the Port Properties button if no items are selected.
			buttonPortProperties.Enabled = ( listViewPorts.SelectedItems.Count == 0 )? false: true;
		}

		private void listViewPorts_ItemActivate(object sender, System.EventArgs e)
		{
			ShowPortProperties();
		}

		/// <summary>
		/// Opens the port editor on the Port objects stored in the selected rows' Tags. The device
		/// is passed only when a single device is edited and is null otherwise.
		/// </summary>
		private void ShowPortProperties()
		{
			int numItems = listViewPorts.SelectedItems.Count;
			if( numItems > 0 )
			{
				object[] ports = new object[numItems];
				for( int i=0; i < numItems; i++ )
				{
					ports[i] = listViewPorts.SelectedItems[i].Tag;
				}

				Device device = null;
				if( m_devices.Length == 1 )
				{
					device = m_devices[0];
				}

				FormPort frm = new FormPort( ports, device );
				DialogResult res = frm.ShowDialog(this);
				// The edits are only marked as pending here. They reach the devices when
				// CommitChanges queues the tasks, and the list is rebuilt to show the new
				// settings.
				if( res == DialogResult.OK )
				{
					m_modifiedDevice = true;
					buttonApply.Enabled = true;
					updateListViewPort();
				}
			}
		}

		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			if( m_devices.Length == 1 )
			{
				// Clearing the flag before committing stops TimerOnModified from re-enabling Apply
				// straight away for changes that are already being sent.
				m_devices[0].m_collectionModified = false;
			}
			CommitChanges();
			buttonApply.Enabled = false;
		}

		private void textBoxName_ModifiedChanged(object sender, System.EventArgs e)
		{
			m_modifiedDoc = true;
			buttonApply.Enabled = true;
		}

		/// <summary>
		/// Each part runs only when its flag is set and clears that flag, so a second call with no
		/// new edits does nothing.
		/// </summary>
		public void CommitChanges()
		{
			if( m_modifiedDoc )
			{
				// Documentation text goes to the first device only, even when several are
				// selected.
				m_devices[0].m_name = textBoxName.Text;
				m_devices[0].m_group = textBoxGroup.Text;
				m_devices[0].m_comment = textBoxComments.Text;
				m_modifiedDoc = false;
				m_formMain.UpdateDevice( m_devices[0], false );
				m_formMain.UpdateDocument( m_devices[0] );
			}

			if( m_modifiedDevice )
			{
				int		numDevs = m_devices.Length;
				// One TaskSetConfig per device, wrapped in a single "Configure" group so they are
				// queued as one unit.
				TaskSetConfig[] tasks = new TaskSetConfig[numDevs];
				for( int i=0; i < numDevs; i++ )
				{
					tasks[i] = new TaskSetConfig( m_devices[i], m_taskmgr );
				}
				m_taskmgr.AddTask(new TaskGroup( "Configure", tasks ));
				m_modifiedDevice = false;
			}
		}

		/// <summary>
		/// Returns the parsed address, or null after cancelling the validation. Cancelling keeps
		/// focus in the box, and its text is selected and marked with the parser's message. A
		/// successful parse clears any earlier error mark.
		/// </summary>
		private System.Net.IPAddress ValidateIP( object sender, System.ComponentModel.CancelEventArgs e )
		{
			TextBox tbox = (TextBox)sender;
			System.Net.IPAddress ip = null;
			try
			{
				ip = System.Net.IPAddress.Parse( tbox.Text );
				errorProvider1.SetError( tbox, "" );
			}
			catch( Exception ex )
			{
				e.Cancel = true;
				tbox.Select( 0, tbox.Text.Length );
				errorProvider1.SetError( tbox, ex.Message );
			}
			return ip;
		}

		private void textBoxIP_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			System.Net.IPAddress ip = ValidateIP( sender, e );
			if( ip == null )
			{
				return;
			}
			// The address is written to the device as soon as it parses, before Apply is pressed.
			m_devices[0].IPAddress = ip;

			// Automatically update the subnet address.
			System.Net.IPAddress subnet;
			// 192.0.0.1-223.255.255.254 (Class C)
			if( (Util.IPToUInt32(ip) & 0xC0 ) == 0xC0  )
			{
				subnet = new System.Net.IPAddress( 0xFFFFFFL );
			}
			// 128.0.0.1-191.255.255.254 (Class B)
			else if( (Util.IPToUInt32(ip) & 0x80 ) == 0x80 )
			{
				subnet = new System.Net.IPAddress( 0xFFFFL );
			}
			// 0.0.0.1-127.255.255.254 (Class A)
			else
			{
				subnet = new System.Net.IPAddress( 0xFFL );
			}
			// Only the text is updated. The device's Subnet changes when the subnet box itself
			// validates.
			textBoxSubnet.Text = subnet.ToString();
		}

		private void textBoxSubnet_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			System.Net.IPAddress ip = ValidateIP( sender, e );
			if( ip == null )
			{
				return;
			}
			m_devices[0].Subnet = ip;
		}

		private void textBoxGateway_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			System.Net.IPAddress ip = ValidateIP( sender, e );
			if( ip == null )
			{
				return;
			}
			m_devices[0].Gateway = ip;
		}

		/// <summary>
		/// Enables Apply only. The address reaches the device in the Validating handler, not here.
		/// </summary>
		private void textBoxIP_ModifiedChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void textBoxSubnet_ModifiedChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void textBoxGateway_ModifiedChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}


		private void textBoxGroup_ModifiedChanged(object sender, System.EventArgs e)
		{
			m_modifiedDoc = true;
			buttonApply.Enabled = true;
		}

		private void textBoxComments_ModifiedChanged(object sender, System.EventArgs e)
		{
			m_modifiedDoc = true;
			buttonApply.Enabled = true;
		}
		
		private void textBoxName_TextChanged(object sender, System.EventArgs e)
		{
			m_modifiedDoc = true;
			buttonApply.Enabled = true;
		}

		private void textBoxGroup_TextChanged(object sender, System.EventArgs e)
		{
			m_modifiedDoc = true;
			buttonApply.Enabled = true;
		}

		private void textBoxComments_TextChanged(object sender, System.EventArgs e)
		{
			m_modifiedDoc = true;
			buttonApply.Enabled = true;
		}

		private void propertyGrid1_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// Refresh can raise this event again. The flag makes that nested call skip the body,
			// and both calls end by clearing the flag.
			if( !m_propertyChangedCalled )
			{
				m_propertyChangedCalled = true;
				m_modifiedDevice = true;
				buttonApply.Enabled = true;
				((PropertyGrid)s).Refresh();
			}
			m_propertyChangedCalled = false;
		}

		//Workaround for Windows Forms bug with Combo Boxes.
		//
		//Here's how it works:
		//1. Every 1000 ms a timer ticks
		//2. If changes occurred, set m_modifiedDevice to true and bring up the 'Apply' button.
		private void TimerOnModified(object sender, System.EventArgs e)
		{
			// Only the single-device case is polled, and only while Apply is disabled, so an edit
			// already pending is not flagged twice.
			if( !buttonApply.Enabled && m_devices.Length == 1 && m_devices[0].m_collectionModified )
			{
				m_modifiedDevice = true;
				buttonApply.Enabled = true;
			}
		}

		private void FormConfigure_Resize(object sender, System.EventArgs e)
		{
			// Centres the three buttons around the middle. For example, width 466 with 72-pixel
			// buttons puts OK at x 89, Cancel at 181 and Apply at 273.
			int x = Size.Width/2 - 2*buttonOK.Size.Width;
			int y = Size.Height - buttonOK.Size.Height -42;
			buttonOK.Location = new Point(x,y);
			x = x + buttonOK.Size.Width + 20;
			buttonCancel.Location = new Point(x,y);
			x = x + buttonCancel.Size.Width + 20;
			buttonApply.Location = new Point(x,y);

			// All pages are sized alike, so any page that gets reattached matches the others.
			tabControl1.Size = new Size( Size.Width-25, Size.Height-80 );
			tabPageAdvanced.Size = new Size( tabControl1.Size.Width-20, tabControl1.Size.Height-20 );
			tabPageGeneral.Size = new Size( tabControl1.Size.Width-20, tabControl1.Size.Height-20 );
			tabPageNetwork.Size = new Size( tabControl1.Size.Width-20, tabControl1.Size.Height-20 );
			tabPagePorts.Size = new Size( tabControl1.Size.Width-20, tabControl1.Size.Height-20 );
			listViewPorts.Size = new Size( listViewPorts.Size.Width, tabPageAdvanced.Size.Height-50 );
			x= buttonPortProperties.Location.X;
			y= tabPagePorts.Size.Height - buttonPortProperties.Size.Height - 10;
			buttonPortProperties.Location = new Point(x,y);
			propertyGrid1.Size = new Size( tabPageAdvanced.Size.Width-15, tabPageAdvanced.Size.Height-15 );
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Both OK and Cancel clear each device's m_compPropList. Their DialogResult closes the
			// dialog after this runs.
			foreach( Device device in m_devices )
			{
				device.m_compPropList.Clear();
			}
		}


		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			foreach( Device device in m_devices )
			{
				device.m_compPropList.Clear();
			}
		}

		private void propertyGrid1_SelectedGridItemChanged(object sender, System.Windows.Forms.SelectedGridItemChangedEventArgs e)
		{
		}


	} // FormConfigure

}

/*
 * Builds and runs the main window of a device discovery and setup tool. A DeviceFinder locates
 * devices on the chosen network interface, and a TaskManager runs queued tasks such as search,
 * add, get or set configuration, IP assignment and recovery. The manager reports status, progress,
 * completion and cancellation through events, and the handlers move the work onto the UI thread
 * before touching controls. Each list row carries its Device in Tag and is matched by hardware
 * address. The tool buttons and the Device menu are shown or enabled from the current selection. A
 * background ping thread, one launch at a time, confirms that a device answers at its address and
 * then refreshes its row. The device list can be saved to and loaded from a quoted,
 * comma-separated text file, and printed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;
using Lormerio.Platforms;
using System.IO;
using Lormerio.Installer;
using System.Drawing.Printing;
using System.Text;

namespace DeviceInstaller
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.MainMenu mainMenu2;
		private System.Windows.Forms.MenuItem menuItem2;		
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItem25;
		private System.Windows.Forms.MenuItem menuItem18;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem menuItemSelectAll;
		private System.Windows.Forms.MenuItem menuItemSelectNone;
		private System.Windows.Forms.MenuItem menuItemViewIcons;
		private System.Windows.Forms.MenuItem menuItemViewDetails;
		private System.Windows.Forms.ImageList imageListToolbar;
		private System.Windows.Forms.ImageList imageListIcons;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemHelpContents;
		private System.Windows.Forms.MenuItem menuItemHelpReleaseNotes;
		private System.Windows.Forms.MenuItem menuItemHelpAbout;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemFilePrint;		
		private System.Windows.Forms.MenuItem menuItemFileExit;		
		private System.Windows.Forms.OpenFileDialog openFileDialogImport;
		private System.Windows.Forms.SaveFileDialog saveFileDialogExport;
		private System.Drawing.Printing.PrintDocument printDocument1;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Windows.Forms.PrintPreviewDialog printPreviewDialog1;
		private System.Windows.Forms.MenuItem menuItemPrintPreview;
		private System.Windows.Forms.ColumnHeader columnHeaderIPAddress;
		private System.Windows.Forms.ColumnHeader columnHeaderHardwareAddress;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.MenuItem menuItemFileNew;
		private System.Windows.Forms.MenuItem menuItemFileOpen;
		private System.Windows.Forms.MenuItem menuItemFileSave;
		private System.Windows.Forms.MenuItem menuItemFileSaveAs;		
		private System.Windows.Forms.MenuItem menuItemAddDevice;		
		private System.Windows.Forms.MenuItem menuItemRemoveDevice;
		private System.Windows.Forms.MenuItem menuItemAssign;
		private System.Windows.Forms.MenuItem menuItemPing;
		private System.Windows.Forms.MenuItem menuItemTelnet;
		private System.Windows.Forms.MenuItem menuItemUpgrade;
		private System.Windows.Forms.MenuItem menuItemManage;
		private System.Windows.Forms.ToolBarButton toolBarButtonSep1;		
		private System.Windows.Forms.ToolBarButton toolBarButtonUpgrade;
		private System.Windows.Forms.ToolBarButton toolBarButtonTelnet;
		private System.Windows.Forms.ToolBarButton toolBarButtonManage;
		private System.Windows.Forms.OpenFileDialog openFileDialogOpen;
		private System.Windows.Forms.SaveFileDialog saveFileDialogSaveAs;
		/// <summary>
		/// Sorter assigned to listView1 in the constructor; listView1_ColumnClick changes its
		/// column and order and then re-sorts.
		/// </summary>
		private ListViewColumnSorter m_columnSorter;
		/// <summary>
		/// Path of the current device list file, or null when none is chosen. File New and a failed
		/// save reset it, and the window title follows it.
		/// </summary>
		private string m_filepath;
		/// <summary>
		/// Window title as composed in the constructor (name, version, beta build);
		/// UpdateWindowTitle puts the file name in front of it.
		/// </summary>
		private string m_appname;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel2;
		private System.Windows.Forms.ProgressBar progressBar2;		
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItemDevice;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.ColumnHeader columnHeaderType;		
		private System.Windows.Forms.ImageList imageListListLarge;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItemRecover;
		/// <summary>
		/// Status icons indexed by StatusEventArgs.IconIndex in OnStatus; index 4 is the icon shown
		/// with "Ready".
		/// </summary>
		private System.Drawing.Icon[] m_iconArray;
		private FormRecover m_frmRecover;
		private System.Windows.Forms.MenuItem menuItemDeviceSep1;
		/// <summary>
		/// Discovery agent shared with the tasks and dialogs this form opens; its NetworkInterface
		/// is null when no adapter is usable.
		/// </summary>
		private Lormerio.Platforms.DeviceFinder m_finder;
		private System.Windows.Forms.ColumnHeader columnHeaderGroup;
		private System.Windows.Forms.ColumnHeader columnHeaderStatus;
		/// <summary>
		/// Queue that runs every background task; its Complete event has two handlers, OnComplete
		/// and m_worker_Complete.
		/// </summary>
		private Lormerio.Platforms.TaskManager m_worker;
		private System.Windows.Forms.MenuItem menuItemAbort;
		private System.Windows.Forms.ToolBarButton toolBarButtonConnect;
		private System.Windows.Forms.ToolBarButton toolBarButtonConfigure;
		/// <summary>
		/// Second list, shown only by ViewMapping in place of listView1.
		/// </summary>
		private System.Windows.Forms.ListView listView2;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.ColumnHeader columnHeader11;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem19;
		private System.Windows.Forms.MenuItem menuItem20;
		private System.Windows.Forms.MenuItem menuItem21;
		private System.Windows.Forms.MenuItem menuItem22;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.MenuItem menuItemConfigure;
		private FormTasks m_frmTasks;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuItemToolsOptions;
		private System.Windows.Forms.ToolBarButton toolBarButtonSearch;
		private System.Windows.Forms.ToolBarButton toolBarButtonAssign;
		/// <summary>
		/// Get-configuration group queued by Config; m_worker_Complete compares completed tasks
		/// against it to know when to open the configure dialog.
		/// </summary>
		private Lormerio.Platforms.TaskGroup m_taskgroup;
		private System.Windows.Forms.MenuItem menuItemSupport;
		private System.Windows.Forms.MenuItem menuItemSearch;
		/// <summary>
		/// Set after the first warning about red (unassigned or conflicting) devices, so the
		/// warning shows once per run.
		/// </summary>
		private bool m_bMessageShown;
		private System.Windows.Forms.MenuItem menuItemReset;
		private System.Windows.Forms.MenuItem menuItemLanguage;
		/// <summary>
		/// Handshake flag: LaunchPingThread clears it and waits until PingThread sets it after
		/// copying m_pingDevice and m_useActualAddress.
		/// </summary>
		private bool m_threadStarted;
		/// <summary>
		/// Device handed to the next ping thread; it is only read by that thread before it sets
		/// m_threadStarted.
		/// </summary>
		private Lormerio.Platforms.Device m_pingDevice;
		/// <summary>
		/// Handed to the next ping thread: true pings Device.Address, false prefers
		/// Device.IPAddress.
		/// </summary>
		private bool m_useActualAddress;
		/// <summary>
		/// Named mutex that lets only one launch hand over m_pingDevice at a time; it is held only
		/// until the new thread has started.
		/// </summary>
		private System.Threading.Mutex m_pingThreadMutex;
		/// <summary>
		/// Set by Search, Assign, Config, Remove, Exit and closing; a running ping loop checks it
		/// before and after each attempt and stops.
		/// </summary>
		private bool m_cancelAllPings;
	
		/// <summary>
		/// Sets up culture, controls, icons, sorter, finder and worker events, then checks the
		/// network: no adapter, several adapters without a saved choice, or an address whose first
		/// byte is 169 each lead to a message.
		/// </summary>
		public Form1()
		{
			// Cached culture data is cleared so the current system setting is read. For a Chinese
			// culture both the formatting and the UI culture become its parent culture, built from
			// the parent's LCID.
			System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			if(culture.TwoLetterISOLanguageName == "zh")
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture.Parent.LCID);
				System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture.Parent.LCID);
			}

			InitializeComponent();
			// Overrides the designer's HideSelection = false for listView1.
			listView1.HideSelection = true;
			m_bMessageShown = false;
			m_frmRecover = new FormRecover();
			System.Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			Text = GetAppName() + " " + ver.Major.ToString() + "." + ver.Minor.ToString();
			if (ver.Build != 0)
			{
				Text += " [Beta " + ver.Build.ToString() + "]";
			}
		
			// Icons are read from a Graphics folder under the program folder. A missing main icon
			// is ignored; any other missing icon stops the rest of this block and shows the
			// exception message.
			string resourcepath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Graphics\\";

			try 
			{
				Icon = new Icon(resourcepath + "mainicon.ico");
			}
			catch {}

			try
			{
				imageListToolbar.Images.Add(new Icon(resourcepath + "search.ico"));
				imageListToolbar.Images.Add(new Icon(resourcepath + "assign.ico"));
				imageListToolbar.Images.Add(new Icon(resourcepath + "connect.ico"));
				imageListToolbar.Images.Add(new Icon(resourcepath + "config.ico"));
				imageListToolbar.Images.Add(new Icon(resourcepath + "upgrade.ico"));
				imageListToolbar.Images.Add(new Icon(resourcepath + "telnet.ico"));
				imageListToolbar.Images.Add(new Icon(resourcepath + "manage.ico"));
	
				// The order of these images must follow the OnlineStatus values, since
				// UpdateListViewItem uses (int)OnlineStatus as the image index. The offline icon
				// is added twice, so two status values share it.
				imageListIcons.Images.Add(new Icon(resourcepath + "device.ico"));
				imageListIcons.Images.Add(new Icon(resourcepath + "online.ico"));
				imageListIcons.Images.Add(new Icon(resourcepath + "offline.ico"));
				imageListIcons.Images.Add(new Icon(resourcepath + "lock.ico"));
				imageListIcons.Images.Add(new Icon(resourcepath + "wait.ico"));
				imageListIcons.Images.Add(new Icon(resourcepath + "offline.ico"));

				// Large icons follow the same order as the small ones, so either view shows the
				// same status image.
				imageListListLarge.Images.Add(new Icon(resourcepath + "device.ico"));
				imageListListLarge.Images.Add(new Icon(resourcepath + "online.ico"));
				imageListListLarge.Images.Add(new Icon(resourcepath + "offline.ico"));
				imageListListLarge.Images.Add(new Icon(resourcepath + "lock.ico"));
				imageListListLarge.Images.Add(new Icon(resourcepath + "wait.ico"));
				imageListListLarge.Images.Add(new Icon(resourcepath + "offline.ico"));

				listView1.SmallImageList = imageListIcons;
				listView1.LargeImageList = imageListListLarge;
	
				// Nine entries; the "getconf" icon is used at both 2 and 3.
				m_iconArray = new Icon[9];
				m_iconArray[0] = new Icon(resourcepath + "search.ico");
				m_iconArray[1] = new Icon(resourcepath + "assign.ico");
				m_iconArray[2] = new Icon(resourcepath + "getconf.ico");
				m_iconArray[3] = new Icon(resourcepath + "getconf.ico");
				m_iconArray[4] = new Icon(resourcepath + "ping.ico");
				m_iconArray[5] = new Icon(resourcepath + "upgrade.ico");
				m_iconArray[6] = new Icon(resourcepath + "telnet.ico");
				m_iconArray[7] = new Icon(resourcepath + "manage.ico");
				m_iconArray[8] = new Icon(resourcepath + "wait.ico");
	
				// Button 2 is the separator and gets no image. The image index set here also
				// chooses the action, because toolBar1_ButtonClick switches on ImageIndex and not
				// on the button position.
				toolBar1.ImageList = imageListToolbar;
				toolBar1.Buttons[0].ImageIndex = 0;
				toolBar1.Buttons[1].ImageIndex = 1;
				toolBar1.Buttons[3].ImageIndex = 2;
				toolBar1.Buttons[4].ImageIndex = 3;
				toolBar1.Buttons[5].ImageIndex = 4;
				toolBar1.Buttons[6].ImageIndex = 5;
				toolBar1.Buttons[7].ImageIndex = 6;
				toolBar1.Invalidate(true);
			}
			catch (Exception e)
			{
				MessageBox.Show(this, e.Message);
			}
			// Create an instance of a ListView column sorter and assign it 
			// to the ListView.
			listView1.ListViewItemSorter = m_columnSorter = new ListViewColumnSorter();
			// Captured after the version text is added, so later titles keep the version.
			m_appname = Text;
			// Create the network discovery agent
			m_finder = new DeviceFinder();
			// Finder and worker report through the same status and progress handlers, so both
			// drive the status bar.
			m_finder.Progress += new ProgressEventHandler(OnProgress);
			m_finder.Status += new StatusEventHandler(OnStatus);

			// Create the task worker
			m_worker = new TaskManager();
			m_worker.Status += new StatusEventHandler(OnStatus);
			m_worker.Progress +=new ProgressEventHandler(OnProgress);
			m_worker.Complete += new TaskEventHandler(OnComplete);
			m_worker.Cancel += new Lormerio.Platforms.CancelEventHandler(OnCancel);
			// Second Complete handler, which opens the configure dialog when the group queued by
			// Config finishes.
			m_worker.Complete += new TaskEventHandler(m_worker_Complete);

			// An empty interface list gives a warning only; the form still opens.
			if (m_finder.InterfaceList.Length == 0)
			{
				MessageBox.Show(this, "There are no network connections available.\nPlease check the network card and network cable on your PC.\nPlease refer to Windows help for configuring network settings on this computer.", "Network Unavailable");
			}

			// Set the network interface if there is more than one network adapter
			// present on this system
			if (m_finder.InterfaceList.Length > 1 && m_finder.SetNetworkInterfaceFromRegistry() == false)
			{
				// Only asked when there are several interfaces and none could be set from the
				// registry; Yes opens the options dialog with null sender and args.
				DialogResult result = MessageBox.Show(this, "Multiple network adapters or subnets are present on this system.  Do you want to select which adapter to use?", "Multiple network adapters present", MessageBoxButtons.YesNo);
				if (result == DialogResult.Yes)
				{
					menuItemToolsOptions_Click(null, null);
				}
			}

			// Each part of the chain is checked so that a missing interface or address skips this
			// test rather than throwing.
			if (m_finder.NetworkInterface != null &&
				m_finder.NetworkInterface.Address != null &&
				m_finder.NetworkInterface.Address.GetAddressBytes()[0] == 169)
			{
				DialogResult result = MessageBox.Show(this, "The active network interface on this computer is using an Auto-IP address.\nPlease refer to Windows help for configuring network settings on this computer.\n\nWould you like to view a TCP/IP Tutorial?", 
					"Network configuration", 
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button1 );
				if (result == DialogResult.Yes)
				{
					string path = "tcptutorial.htm";

					string p = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
					try
					{
						// Opens the TCP/IP topic inside the compiled help file through hh.exe; any
						// failure to start it shows the help error.
						Process.Start("hh.exe ", p + "XToolHelp.chm::/" + path);
					}
					catch
					{
						MessageBox.Show(this, "The help file was not found; it might not have been included with this version.  Check the Lormerio website for availability.", "Help Error");
					}
				}
			}

			// The language item's Click is wired here rather than in InitializeComponent.
			menuItemLanguage.Click += new EventHandler(menuItemLanguage_Click);
			m_cancelAllPings = false;

			Lormerio.Windows.Forms.Mediator.Add("FormMain", this);
			// Created unowned; a second instance of this program gets the same named mutex.
			m_pingThreadMutex = new System.Threading.Mutex(false, "PingThreadMutex");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer's component container, which holds the three image lists,
			// before the base form cleans up.
			if (disposing && components != null)
			{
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.toolBarButtonSearch = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonAssign = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonSep1 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonConnect = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonConfigure = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonUpgrade = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonTelnet = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonManage = new System.Windows.Forms.ToolBarButton();
			this.imageListToolbar = new System.Windows.Forms.ImageList(this.components);
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderGroup = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderIPAddress = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderHardwareAddress = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.mainMenu2 = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemFileNew = new System.Windows.Forms.MenuItem();
			this.menuItemFileOpen = new System.Windows.Forms.MenuItem();
			this.menuItemFileSave = new System.Windows.Forms.MenuItem();
			this.menuItemFileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem19 = new System.Windows.Forms.MenuItem();
			this.menuItemFilePrint = new System.Windows.Forms.MenuItem();
			this.menuItemPrintPreview = new System.Windows.Forms.MenuItem();
			this.menuItem20 = new System.Windows.Forms.MenuItem();
			this.menuItemAbort = new System.Windows.Forms.MenuItem();
			this.menuItem25 = new System.Windows.Forms.MenuItem();
			this.menuItemFileExit = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemRemoveDevice = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItemSelectAll = new System.Windows.Forms.MenuItem();
			this.menuItemSelectNone = new System.Windows.Forms.MenuItem();
			this.menuItem18 = new System.Windows.Forms.MenuItem();
			this.menuItem21 = new System.Windows.Forms.MenuItem();
			this.menuItem22 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItemViewIcons = new System.Windows.Forms.MenuItem();
			this.menuItemViewDetails = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.menuItemDevice = new System.Windows.Forms.MenuItem();
			this.menuItemSearch = new System.Windows.Forms.MenuItem();
			this.menuItemAddDevice = new System.Windows.Forms.MenuItem();
			this.menuItemAssign = new System.Windows.Forms.MenuItem();
			this.menuItemReset = new System.Windows.Forms.MenuItem();
			this.menuItemDeviceSep1 = new System.Windows.Forms.MenuItem();
			this.menuItemConfigure = new System.Windows.Forms.MenuItem();
			this.menuItemUpgrade = new System.Windows.Forms.MenuItem();
			this.menuItemTelnet = new System.Windows.Forms.MenuItem();
			this.menuItemManage = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItemPing = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuItemRecover = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.menuItemToolsOptions = new System.Windows.Forms.MenuItem();
			this.menuItemLanguage = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemHelpContents = new System.Windows.Forms.MenuItem();
			this.menuItemHelpReleaseNotes = new System.Windows.Forms.MenuItem();
			this.menuItemSupport = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.menuItemHelpAbout = new System.Windows.Forms.MenuItem();
			this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
			this.openFileDialogImport = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialogExport = new System.Windows.Forms.SaveFileDialog();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
			this.openFileDialogOpen = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialogSaveAs = new System.Windows.Forms.SaveFileDialog();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
			this.progressBar2 = new System.Windows.Forms.ProgressBar();
			this.imageListListLarge = new System.Windows.Forms.ImageList(this.components);
			this.listView2 = new System.Windows.Forms.ListView();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
			this.SuspendLayout();
			// 
			// toolBar1
			// 
			this.toolBar1.AccessibleDescription = resources.GetString("toolBar1.AccessibleDescription");
			this.toolBar1.AccessibleName = resources.GetString("toolBar1.AccessibleName");
			this.toolBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("toolBar1.Anchor")));
			this.toolBar1.Appearance = ((System.Windows.Forms.ToolBarAppearance)(resources.GetObject("toolBar1.Appearance")));
			this.toolBar1.AutoSize = ((bool)(resources.GetObject("toolBar1.AutoSize")));
			this.toolBar1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("toolBar1.BackgroundImage")));
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.toolBarButtonSearch,
																						this.toolBarButtonAssign,
																						this.toolBarButtonSep1,
																						this.toolBarButtonConnect,
																						this.toolBarButtonConfigure,
																						this.toolBarButtonUpgrade,
																						this.toolBarButtonTelnet,
																						this.toolBarButtonManage});
			this.toolBar1.ButtonSize = ((System.Drawing.Size)(resources.GetObject("toolBar1.ButtonSize")));
			this.toolBar1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("toolBar1.Dock")));
			this.toolBar1.DropDownArrows = ((bool)(resources.GetObject("toolBar1.DropDownArrows")));
			this.toolBar1.Enabled = ((bool)(resources.GetObject("toolBar1.Enabled")));
			this.toolBar1.Font = ((System.Drawing.Font)(resources.GetObject("toolBar1.Font")));
			this.toolBar1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("toolBar1.ImeMode")));
			this.toolBar1.Location = ((System.Drawing.Point)(resources.GetObject("toolBar1.Location")));
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("toolBar1.RightToLeft")));
			this.toolBar1.ShowToolTips = ((bool)(resources.GetObject("toolBar1.ShowToolTips")));
			this.toolBar1.Size = ((System.Drawing.Size)(resources.GetObject("toolBar1.Size")));
			this.toolBar1.TabIndex = ((int)(resources.GetObject("toolBar1.TabIndex")));
			this.toolBar1.TextAlign = ((System.Windows.Forms.ToolBarTextAlign)(resources.GetObject("toolBar1.TextAlign")));
			this.toolBar1.Visible = ((bool)(resources.GetObject("toolBar1.Visible")));
			this.toolBar1.Wrappable = ((bool)(resources.GetObject("toolBar1.Wrappable")));
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// toolBarButtonSearch
			// 
			this.toolBarButtonSearch.Enabled = ((bool)(resources.GetObject("toolBarButtonSearch.Enabled")));
			this.toolBarButtonSearch.ImageIndex = ((int)(resources.GetObject("toolBarButtonSearch.ImageIndex")));
			this.toolBarButtonSearch.Text = resources.GetString("toolBarButtonSearch.Text");
			this.toolBarButtonSearch.ToolTipText = resources.GetString("toolBarButtonSearch.ToolTipText");
			this.toolBarButtonSearch.Visible = ((bool)(resources.GetObject("toolBarButtonSearch.Visible")));
			// 
			// toolBarButtonAssign
			// 
			this.toolBarButtonAssign.Enabled = ((bool)(resources.GetObject("toolBarButtonAssign.Enabled")));
			this.toolBarButtonAssign.ImageIndex = ((int)(resources.GetObject("toolBarButtonAssign.ImageIndex")));
			this.toolBarButtonAssign.Text = resources.GetString("toolBarButtonAssign.Text");
			this.toolBarButtonAssign.ToolTipText = resources.GetString("toolBarButtonAssign.ToolTipText");
			this.toolBarButtonAssign.Visible = ((bool)(resources.GetObject("toolBarButtonAssign.Visible")));
			// 
			// toolBarButtonSep1
			// 
			this.toolBarButtonSep1.Enabled = ((bool)(resources.GetObject("toolBarButtonSep1.Enabled")));
			this.toolBarButtonSep1.ImageIndex = ((int)(resources.GetObject("toolBarButtonSep1.ImageIndex")));
			this.toolBarButtonSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButtonSep1.Text = resources.GetString("toolBarButtonSep1.Text");
			this.toolBarButtonSep1.ToolTipText = resources.GetString("toolBarButtonSep1.ToolTipText");
			this.toolBarButtonSep1.Visible = ((bool)(resources.GetObject("toolBarButtonSep1.Visible")));
			// 
			// toolBarButtonConnect
			// 
			this.toolBarButtonConnect.Enabled = ((bool)(resources.GetObject("toolBarButtonConnect.Enabled")));
			this.toolBarButtonConnect.ImageIndex = ((int)(resources.GetObject("toolBarButtonConnect.ImageIndex")));
			this.toolBarButtonConnect.Text = resources.GetString("toolBarButtonConnect.Text");
			this.toolBarButtonConnect.ToolTipText = resources.GetString("toolBarButtonConnect.ToolTipText");
			this.toolBarButtonConnect.Visible = ((bool)(resources.GetObject("toolBarButtonConnect.Visible")));
			// 
			// toolBarButtonConfigure
			// 
			this.toolBarButtonConfigure.Enabled = ((bool)(resources.GetObject("toolBarButtonConfigure.Enabled")));
			this.toolBarButtonConfigure.ImageIndex = ((int)(resources.GetObject("toolBarButtonConfigure.ImageIndex")));
			this.toolBarButtonConfigure.Text = resources.GetString("toolBarButtonConfigure.Text");
			this.toolBarButtonConfigure.ToolTipText = resources.GetString("toolBarButtonConfigure.ToolTipText");
			this.toolBarButtonConfigure.Visible = ((bool)(resources.GetObject("toolBarButtonConfigure.Visible")));
			// 
			// toolBarButtonUpgrade
			// 
			this.toolBarButtonUpgrade.Enabled = ((bool)(resources.GetObject("toolBarButtonUpgrade.Enabled")));
			this.toolBarButtonUpgrade.ImageIndex = ((int)(resources.GetObject("toolBarButtonUpgrade.ImageIndex")));
			this.toolBarButtonUpgrade.Text = resources.GetString("toolBarButtonUpgrade.Text");
			this.toolBarButtonUpgrade.ToolTipText = resources.GetString("toolBarButtonUpgrade.ToolTipText");
			this.toolBarButtonUpgrade.Visible = ((bool)(resources.GetObject("toolBarButtonUpgrade.Visible")));
			// 
			// toolBarButtonTelnet
			// 
			this.toolBarButtonTelnet.Enabled = ((bool)(resources.GetObject("toolBarButtonTelnet.Enabled")));
			this.toolBarButtonTelnet.ImageIndex = ((int)(resources.GetObject("toolBarButtonTelnet.ImageIndex")));
			this.toolBarButtonTelnet.Text = resources.GetString("toolBarButtonTelnet.Text");
			this.toolBarButtonTelnet.ToolTipText = resources.GetString("toolBarButtonTelnet.ToolTipText");
			this.toolBarButtonTelnet.Visible = ((bool)(resources.GetObject("toolBarButtonTelnet.Visible")));
			// 
			// toolBarButtonManage
			// 
			this.toolBarButtonManage.Enabled = ((bool)(resources.GetObject("toolBarButtonManage.Enabled")));
			this.toolBarButtonManage.ImageIndex = ((int)(resources.GetObject("toolBarButtonManage.ImageIndex")));
			this.toolBarButtonManage.Text = resources.GetString("toolBarButtonManage.Text");
			this.toolBarButtonManage.ToolTipText = resources.GetString("toolBarButtonManage.ToolTipText");
			this.toolBarButtonManage.Visible = ((bool)(resources.GetObject("toolBarButtonManage.Visible")));
			// 
			// imageListToolbar
			// 
			this.imageListToolbar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListToolbar.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListToolbar.ImageSize")));
			this.imageListToolbar.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// listView1
			// 
			this.listView1.AccessibleDescription = resources.GetString("listView1.AccessibleDescription");
			this.listView1.AccessibleName = resources.GetString("listView1.AccessibleName");
			this.listView1.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("listView1.Alignment")));
			this.listView1.AllowColumnReorder = true;
			this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("listView1.Anchor")));
			this.listView1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("listView1.BackgroundImage")));
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeaderType,
																						this.columnHeaderName,
																						this.columnHeaderGroup,
																						this.columnHeaderIPAddress,
																						this.columnHeaderHardwareAddress,
																						this.columnHeaderStatus});
			this.listView1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("listView1.Dock")));
			this.listView1.Enabled = ((bool)(resources.GetObject("listView1.Enabled")));
			this.listView1.Font = ((System.Drawing.Font)(resources.GetObject("listView1.Font")));
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("listView1.ImeMode")));
			this.listView1.LabelWrap = ((bool)(resources.GetObject("listView1.LabelWrap")));
			this.listView1.Location = ((System.Drawing.Point)(resources.GetObject("listView1.Location")));
			this.listView1.Name = "listView1";
			this.listView1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("listView1.RightToLeft")));
			this.listView1.Size = ((System.Drawing.Size)(resources.GetObject("listView1.Size")));
			this.listView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listView1.TabIndex = ((int)(resources.GetObject("listView1.TabIndex")));
			this.listView1.Text = resources.GetString("listView1.Text");
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.Visible = ((bool)(resources.GetObject("listView1.Visible")));
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
			this.listView1.ItemActivate += new System.EventHandler(this.listView1_ItemActivate);
			this.listView1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listView1_KeyPress);
			this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
			// 
			// columnHeaderType
			// 
			this.columnHeaderType.Text = resources.GetString("columnHeaderType.Text");
			this.columnHeaderType.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderType.TextAlign")));
			this.columnHeaderType.Width = ((int)(resources.GetObject("columnHeaderType.Width")));
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = resources.GetString("columnHeaderName.Text");
			this.columnHeaderName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderName.TextAlign")));
			this.columnHeaderName.Width = ((int)(resources.GetObject("columnHeaderName.Width")));
			// 
			// columnHeaderGroup
			// 
			this.columnHeaderGroup.Text = resources.GetString("columnHeaderGroup.Text");
			this.columnHeaderGroup.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderGroup.TextAlign")));
			this.columnHeaderGroup.Width = ((int)(resources.GetObject("columnHeaderGroup.Width")));
			// 
			// columnHeaderIPAddress
			// 
			this.columnHeaderIPAddress.Text = resources.GetString("columnHeaderIPAddress.Text");
			this.columnHeaderIPAddress.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderIPAddress.TextAlign")));
			this.columnHeaderIPAddress.Width = ((int)(resources.GetObject("columnHeaderIPAddress.Width")));
			// 
			// columnHeaderHardwareAddress
			// 
			this.columnHeaderHardwareAddress.Text = resources.GetString("columnHeaderHardwareAddress.Text");
			this.columnHeaderHardwareAddress.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderHardwareAddress.TextAlign")));
			this.columnHeaderHardwareAddress.Width = ((int)(resources.GetObject("columnHeaderHardwareAddress.Width")));
			// 
			// columnHeaderStatus
			// 
			this.columnHeaderStatus.Text = resources.GetString("columnHeaderStatus.Text");
			this.columnHeaderStatus.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeaderStatus.TextAlign")));
			this.columnHeaderStatus.Width = ((int)(resources.GetObject("columnHeaderStatus.Width")));
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem6,
																						 this.menuItem7,
																						 this.menuItem8,
																						 this.menuItem9});
			this.contextMenu1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("contextMenu1.RightToLeft")));
			// 
			// menuItem6
			// 
			this.menuItem6.Enabled = ((bool)(resources.GetObject("menuItem6.Enabled")));
			this.menuItem6.Index = 0;
			this.menuItem6.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem6.Shortcut")));
			this.menuItem6.ShowShortcut = ((bool)(resources.GetObject("menuItem6.ShowShortcut")));
			this.menuItem6.Text = resources.GetString("menuItem6.Text");
			this.menuItem6.Visible = ((bool)(resources.GetObject("menuItem6.Visible")));
			// 
			// menuItem7
			// 
			this.menuItem7.Enabled = ((bool)(resources.GetObject("menuItem7.Enabled")));
			this.menuItem7.Index = 1;
			this.menuItem7.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem7.Shortcut")));
			this.menuItem7.ShowShortcut = ((bool)(resources.GetObject("menuItem7.ShowShortcut")));
			this.menuItem7.Text = resources.GetString("menuItem7.Text");
			this.menuItem7.Visible = ((bool)(resources.GetObject("menuItem7.Visible")));
			// 
			// menuItem8
			// 
			this.menuItem8.Enabled = ((bool)(resources.GetObject("menuItem8.Enabled")));
			this.menuItem8.Index = 2;
			this.menuItem8.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem8.Shortcut")));
			this.menuItem8.ShowShortcut = ((bool)(resources.GetObject("menuItem8.ShowShortcut")));
			this.menuItem8.Text = resources.GetString("menuItem8.Text");
			this.menuItem8.Visible = ((bool)(resources.GetObject("menuItem8.Visible")));
			// 
			// menuItem9
			// 
			this.menuItem9.Enabled = ((bool)(resources.GetObject("menuItem9.Enabled")));
			this.menuItem9.Index = 3;
			this.menuItem9.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem9.Shortcut")));
			this.menuItem9.ShowShortcut = ((bool)(resources.GetObject("menuItem9.ShowShortcut")));
			this.menuItem9.Text = resources.GetString("menuItem9.Text");
			this.menuItem9.Visible = ((bool)(resources.GetObject("menuItem9.Visible")));
			// 
			// mainMenu2
			// 
			this.mainMenu2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemFile,
																					  this.menuItem2,
																					  this.menuItem18,
																					  this.menuItem4,
																					  this.menuItemDevice,
																					  this.menuItem12,
																					  this.menuItemHelp});
			this.mainMenu2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mainMenu2.RightToLeft")));
			// 
			// menuItemFile
			// 
			this.menuItemFile.Enabled = ((bool)(resources.GetObject("menuItemFile.Enabled")));
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemFileNew,
																						 this.menuItemFileOpen,
																						 this.menuItemFileSave,
																						 this.menuItemFileSaveAs,
																						 this.menuItem19,
																						 this.menuItemFilePrint,
																						 this.menuItemPrintPreview,
																						 this.menuItem20,
																						 this.menuItemAbort,
																						 this.menuItem25,
																						 this.menuItemFileExit});
			this.menuItemFile.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemFile.Shortcut")));
			this.menuItemFile.ShowShortcut = ((bool)(resources.GetObject("menuItemFile.ShowShortcut")));
			this.menuItemFile.Text = resources.GetString("menuItemFile.Text");
			this.menuItemFile.Visible = ((bool)(resources.GetObject("menuItemFile.Visible")));
			// 
			// menuItemFileNew
			// 
			this.menuItemFileNew.Enabled = ((bool)(resources.GetObject("menuItemFileNew.Enabled")));
			this.menuItemFileNew.Index = 0;
			this.menuItemFileNew.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemFileNew.Shortcut")));
			this.menuItemFileNew.ShowShortcut = ((bool)(resources.GetObject("menuItemFileNew.ShowShortcut")));
			this.menuItemFileNew.Text = resources.GetString("menuItemFileNew.Text");
			this.menuItemFileNew.Visible = ((bool)(resources.GetObject("menuItemFileNew.Visible")));
			this.menuItemFileNew.Click += new System.EventHandler(this.menuItemFileNew_Click);
			// 
			// menuItemFileOpen
			// 
			this.menuItemFileOpen.Enabled = ((bool)(resources.GetObject("menuItemFileOpen.Enabled")));
			this.menuItemFileOpen.Index = 1;
			this.menuItemFileOpen.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemFileOpen.Shortcut")));
			this.menuItemFileOpen.ShowShortcut = ((bool)(resources.GetObject("menuItemFileOpen.ShowShortcut")));
			this.menuItemFileOpen.Text = resources.GetString("menuItemFileOpen.Text");
			this.menuItemFileOpen.Visible = ((bool)(resources.GetObject("menuItemFileOpen.Visible")));
			this.menuItemFileOpen.Click += new System.EventHandler(this.menuItemFileOpen_Click);
			// 
			// menuItemFileSave
			// 
			this.menuItemFileSave.Enabled = ((bool)(resources.GetObject("menuItemFileSave.Enabled")));
			this.menuItemFileSave.Index = 2;
			this.menuItemFileSave.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemFileSave.Shortcut")));
			this.menuItemFileSave.ShowShortcut = ((bool)(resources.GetObject("menuItemFileSave.ShowShortcut")));
			this.menuItemFileSave.Text = resources.GetString("menuItemFileSave.Text");
			this.menuItemFileSave.Visible = ((bool)(resources.GetObject("menuItemFileSave.Visible")));
			this.menuItemFileSave.Click += new System.EventHandler(this.menuItemFileSave_Click);
			// 
			// menuItemFileSaveAs
			// 
			this.menuItemFileSaveAs.Enabled = ((bool)(resources.GetObject("menuItemFileSaveAs.Enabled")));
			this.menuItemFileSaveAs.Index = 3;
			this.menuItemFileSaveAs.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemFileSaveAs.Shortcut")));
			this.menuItemFileSaveAs.ShowShortcut = ((bool)(resources.GetObject("menuItemFileSaveAs.ShowShortcut")));
			this.menuItemFileSaveAs.Text = resources.GetString("menuItemFileSaveAs.Text");
			this.menuItemFileSaveAs.Visible = ((bool)(resources.GetObject("menuItemFileSaveAs.Visible")));
			this.menuItemFileSaveAs.Click += new System.EventHandler(this.menuItemFileSaveAs_Click);
			// 
			// menuItem19
			// 
			this.menuItem19.Enabled = ((bool)(resources.GetObject("menuItem19.Enabled")));
			this.menuItem19.Index = 4;
			this.menuItem19.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem19.Shortcut")));
			this.menuItem19.ShowShortcut = ((bool)(resources.GetObject("menuItem19.ShowShortcut")));
			this.menuItem19.Text = resources.GetString("menuItem19.Text");
			this.menuItem19.Visible = ((bool)(resources.GetObject("menuItem19.Visible")));
			// 
			// menuItemFilePrint
			// 
			this.menuItemFilePrint.Enabled = ((bool)(resources.GetObject("menuItemFilePrint.Enabled")));
			this.menuItemFilePrint.Index = 5;
			this.menuItemFilePrint.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemFilePrint.Shortcut")));
			this.menuItemFilePrint.ShowShortcut = ((bool)(resources.GetObject("menuItemFilePrint.ShowShortcut")));
			this.menuItemFilePrint.Text = resources.GetString("menuItemFilePrint.Text");
			this.menuItemFilePrint.Visible = ((bool)(resources.GetObject("menuItemFilePrint.Visible")));
			this.menuItemFilePrint.Click += new System.EventHandler(this.menuItemFilePrint_Click);
			// 
			// menuItemPrintPreview
			// 
			this.menuItemPrintPreview.Enabled = ((bool)(resources.GetObject("menuItemPrintPreview.Enabled")));
			this.menuItemPrintPreview.Index = 6;
			this.menuItemPrintPreview.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemPrintPreview.Shortcut")));
			this.menuItemPrintPreview.ShowShortcut = ((bool)(resources.GetObject("menuItemPrintPreview.ShowShortcut")));
			this.menuItemPrintPreview.Text = resources.GetString("menuItemPrintPreview.Text");
			this.menuItemPrintPreview.Visible = ((bool)(resources.GetObject("menuItemPrintPreview.Visible")));
			this.menuItemPrintPreview.Click += new System.EventHandler(this.menuItemPrintPreview_Click);
			// 
			// menuItem20
			// 
			this.menuItem20.Enabled = ((bool)(resources.GetObject("menuItem20.Enabled")));
			this.menuItem20.Index = 7;
			this.menuItem20.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem20.Shortcut")));
			this.menuItem20.ShowShortcut = ((bool)(resources.GetObject("menuItem20.ShowShortcut")));
			this.menuItem20.Text = resources.GetString("menuItem20.Text");
			this.menuItem20.Visible = ((bool)(resources.GetObject("menuItem20.Visible")));
			// 
			// menuItemAbort
			// 
			this.menuItemAbort.Enabled = ((bool)(resources.GetObject("menuItemAbort.Enabled")));
			this.menuItemAbort.Index = 8;
			this.menuItemAbort.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemAbort.Shortcut")));
			this.menuItemAbort.ShowShortcut = ((bool)(resources.GetObject("menuItemAbort.ShowShortcut")));
			this.menuItemAbort.Text = resources.GetString("menuItemAbort.Text");
			this.menuItemAbort.Visible = ((bool)(resources.GetObject("menuItemAbort.Visible")));
			this.menuItemAbort.Click += new System.EventHandler(this.menuItemAbort_Click);
			// 
			// menuItem25
			// 
			this.menuItem25.Enabled = ((bool)(resources.GetObject("menuItem25.Enabled")));
			this.menuItem25.Index = 9;
			this.menuItem25.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem25.Shortcut")));
			this.menuItem25.ShowShortcut = ((bool)(resources.GetObject("menuItem25.ShowShortcut")));
			this.menuItem25.Text = resources.GetString("menuItem25.Text");
			this.menuItem25.Visible = ((bool)(resources.GetObject("menuItem25.Visible")));
			// 
			// menuItemFileExit
			// 
			this.menuItemFileExit.Enabled = ((bool)(resources.GetObject("menuItemFileExit.Enabled")));
			this.menuItemFileExit.Index = 10;
			this.menuItemFileExit.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemFileExit.Shortcut")));
			this.menuItemFileExit.ShowShortcut = ((bool)(resources.GetObject("menuItemFileExit.ShowShortcut")));
			this.menuItemFileExit.Text = resources.GetString("menuItemFileExit.Text");
			this.menuItemFileExit.Visible = ((bool)(resources.GetObject("menuItemFileExit.Visible")));
			this.menuItemFileExit.Click += new System.EventHandler(this.Exit);
			// 
			// menuItem2
			// 
			this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
			this.menuItem2.Index = 1;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemRemoveDevice,
																					  this.menuItem5,
																					  this.menuItemSelectAll,
																					  this.menuItemSelectNone});
			this.menuItem2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem2.Shortcut")));
			this.menuItem2.ShowShortcut = ((bool)(resources.GetObject("menuItem2.ShowShortcut")));
			this.menuItem2.Text = resources.GetString("menuItem2.Text");
			this.menuItem2.Visible = ((bool)(resources.GetObject("menuItem2.Visible")));
			// 
			// menuItemRemoveDevice
			// 
			this.menuItemRemoveDevice.Enabled = ((bool)(resources.GetObject("menuItemRemoveDevice.Enabled")));
			this.menuItemRemoveDevice.Index = 0;
			this.menuItemRemoveDevice.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemRemoveDevice.Shortcut")));
			this.menuItemRemoveDevice.ShowShortcut = ((bool)(resources.GetObject("menuItemRemoveDevice.ShowShortcut")));
			this.menuItemRemoveDevice.Text = resources.GetString("menuItemRemoveDevice.Text");
			this.menuItemRemoveDevice.Visible = ((bool)(resources.GetObject("menuItemRemoveDevice.Visible")));
			this.menuItemRemoveDevice.Click += new System.EventHandler(this.Remove);
			// 
			// menuItem5
			// 
			this.menuItem5.Enabled = ((bool)(resources.GetObject("menuItem5.Enabled")));
			this.menuItem5.Index = 1;
			this.menuItem5.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem5.Shortcut")));
			this.menuItem5.ShowShortcut = ((bool)(resources.GetObject("menuItem5.ShowShortcut")));
			this.menuItem5.Text = resources.GetString("menuItem5.Text");
			this.menuItem5.Visible = ((bool)(resources.GetObject("menuItem5.Visible")));
			// 
			// menuItemSelectAll
			// 
			this.menuItemSelectAll.Enabled = ((bool)(resources.GetObject("menuItemSelectAll.Enabled")));
			this.menuItemSelectAll.Index = 2;
			this.menuItemSelectAll.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemSelectAll.Shortcut")));
			this.menuItemSelectAll.ShowShortcut = ((bool)(resources.GetObject("menuItemSelectAll.ShowShortcut")));
			this.menuItemSelectAll.Text = resources.GetString("menuItemSelectAll.Text");
			this.menuItemSelectAll.Visible = ((bool)(resources.GetObject("menuItemSelectAll.Visible")));
			this.menuItemSelectAll.Click += new System.EventHandler(this.menuItemSelectAll_Click);
			// 
			// menuItemSelectNone
			// 
			this.menuItemSelectNone.Enabled = ((bool)(resources.GetObject("menuItemSelectNone.Enabled")));
			this.menuItemSelectNone.Index = 3;
			this.menuItemSelectNone.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemSelectNone.Shortcut")));
			this.menuItemSelectNone.ShowShortcut = ((bool)(resources.GetObject("menuItemSelectNone.ShowShortcut")));
			this.menuItemSelectNone.Text = resources.GetString("menuItemSelectNone.Text");
			this.menuItemSelectNone.Visible = ((bool)(resources.GetObject("menuItemSelectNone.Visible")));
			this.menuItemSelectNone.Click += new System.EventHandler(this.menuItemSelectNone_Click);
			// 
			// menuItem18
			// 
			this.menuItem18.Enabled = ((bool)(resources.GetObject("menuItem18.Enabled")));
			this.menuItem18.Index = 2;
			this.menuItem18.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem21,
																					   this.menuItem22,
																					   this.menuItem10,
																					   this.menuItemViewIcons,
																					   this.menuItemViewDetails});
			this.menuItem18.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem18.Shortcut")));
			this.menuItem18.ShowShortcut = ((bool)(resources.GetObject("menuItem18.ShowShortcut")));
			this.menuItem18.Text = resources.GetString("menuItem18.Text");
			this.menuItem18.Visible = ((bool)(resources.GetObject("menuItem18.Visible")));
			// 
			// menuItem21
			// 
			this.menuItem21.Checked = true;
			this.menuItem21.Enabled = ((bool)(resources.GetObject("menuItem21.Enabled")));
			this.menuItem21.Index = 0;
			this.menuItem21.RadioCheck = true;
			this.menuItem21.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem21.Shortcut")));
			this.menuItem21.ShowShortcut = ((bool)(resources.GetObject("menuItem21.ShowShortcut")));
			this.menuItem21.Text = resources.GetString("menuItem21.Text");
			this.menuItem21.Visible = ((bool)(resources.GetObject("menuItem21.Visible")));
			// 
			// menuItem22
			// 
			this.menuItem22.Enabled = ((bool)(resources.GetObject("menuItem22.Enabled")));
			this.menuItem22.Index = 1;
			this.menuItem22.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem22.Shortcut")));
			this.menuItem22.ShowShortcut = ((bool)(resources.GetObject("menuItem22.ShowShortcut")));
			this.menuItem22.Text = resources.GetString("menuItem22.Text");
			this.menuItem22.Visible = ((bool)(resources.GetObject("menuItem22.Visible")));
			// 
			// menuItem10
			// 
			this.menuItem10.Enabled = ((bool)(resources.GetObject("menuItem10.Enabled")));
			this.menuItem10.Index = 2;
			this.menuItem10.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem10.Shortcut")));
			this.menuItem10.ShowShortcut = ((bool)(resources.GetObject("menuItem10.ShowShortcut")));
			this.menuItem10.Text = resources.GetString("menuItem10.Text");
			this.menuItem10.Visible = ((bool)(resources.GetObject("menuItem10.Visible")));
			// 
			// menuItemViewIcons
			// 
			this.menuItemViewIcons.Enabled = ((bool)(resources.GetObject("menuItemViewIcons.Enabled")));
			this.menuItemViewIcons.Index = 3;
			this.menuItemViewIcons.RadioCheck = true;
			this.menuItemViewIcons.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemViewIcons.Shortcut")));
			this.menuItemViewIcons.ShowShortcut = ((bool)(resources.GetObject("menuItemViewIcons.ShowShortcut")));
			this.menuItemViewIcons.Text = resources.GetString("menuItemViewIcons.Text");
			this.menuItemViewIcons.Visible = ((bool)(resources.GetObject("menuItemViewIcons.Visible")));
			this.menuItemViewIcons.Click += new System.EventHandler(this.menuItemViewIcons_Click);
			// 
			// menuItemViewDetails
			// 
			this.menuItemViewDetails.Checked = true;
			this.menuItemViewDetails.Enabled = ((bool)(resources.GetObject("menuItemViewDetails.Enabled")));
			this.menuItemViewDetails.Index = 4;
			this.menuItemViewDetails.RadioCheck = true;
			this.menuItemViewDetails.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemViewDetails.Shortcut")));
			this.menuItemViewDetails.ShowShortcut = ((bool)(resources.GetObject("menuItemViewDetails.ShowShortcut")));
			this.menuItemViewDetails.Text = resources.GetString("menuItemViewDetails.Text");
			this.menuItemViewDetails.Visible = ((bool)(resources.GetObject("menuItemViewDetails.Visible")));
			this.menuItemViewDetails.Click += new System.EventHandler(this.menuItemViewDetails_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Enabled = ((bool)(resources.GetObject("menuItem4.Enabled")));
			this.menuItem4.Index = 3;
			this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem16});
			this.menuItem4.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem4.Shortcut")));
			this.menuItem4.ShowShortcut = ((bool)(resources.GetObject("menuItem4.ShowShortcut")));
			this.menuItem4.Text = resources.GetString("menuItem4.Text");
			this.menuItem4.Visible = ((bool)(resources.GetObject("menuItem4.Visible")));
			// 
			// menuItem16
			// 
			this.menuItem16.Enabled = ((bool)(resources.GetObject("menuItem16.Enabled")));
			this.menuItem16.Index = 0;
			this.menuItem16.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem16.Shortcut")));
			this.menuItem16.ShowShortcut = ((bool)(resources.GetObject("menuItem16.ShowShortcut")));
			this.menuItem16.Text = resources.GetString("menuItem16.Text");
			this.menuItem16.Visible = ((bool)(resources.GetObject("menuItem16.Visible")));
			// 
			// menuItemDevice
			// 
			this.menuItemDevice.Enabled = ((bool)(resources.GetObject("menuItemDevice.Enabled")));
			this.menuItemDevice.Index = 4;
			this.menuItemDevice.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItemSearch,
																						this.menuItemAddDevice,
																						this.menuItemAssign,
																						this.menuItemReset,
																						this.menuItemDeviceSep1,
																						this.menuItemConfigure,
																						this.menuItemUpgrade,
																						this.menuItemTelnet,
																						this.menuItemManage});
			this.menuItemDevice.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemDevice.Shortcut")));
			this.menuItemDevice.ShowShortcut = ((bool)(resources.GetObject("menuItemDevice.ShowShortcut")));
			this.menuItemDevice.Text = resources.GetString("menuItemDevice.Text");
			this.menuItemDevice.Visible = ((bool)(resources.GetObject("menuItemDevice.Visible")));
			// 
			// menuItemSearch
			// 
			this.menuItemSearch.Enabled = ((bool)(resources.GetObject("menuItemSearch.Enabled")));
			this.menuItemSearch.Index = 0;
			this.menuItemSearch.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemSearch.Shortcut")));
			this.menuItemSearch.ShowShortcut = ((bool)(resources.GetObject("menuItemSearch.ShowShortcut")));
			this.menuItemSearch.Text = resources.GetString("menuItemSearch.Text");
			this.menuItemSearch.Visible = ((bool)(resources.GetObject("menuItemSearch.Visible")));
			this.menuItemSearch.Click += new System.EventHandler(this.menuItemSearch_Click);
			// 
			// menuItemAddDevice
			// 
			this.menuItemAddDevice.Enabled = ((bool)(resources.GetObject("menuItemAddDevice.Enabled")));
			this.menuItemAddDevice.Index = 1;
			this.menuItemAddDevice.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemAddDevice.Shortcut")));
			this.menuItemAddDevice.ShowShortcut = ((bool)(resources.GetObject("menuItemAddDevice.ShowShortcut")));
			this.menuItemAddDevice.Text = resources.GetString("menuItemAddDevice.Text");
			this.menuItemAddDevice.Visible = ((bool)(resources.GetObject("menuItemAddDevice.Visible")));
			this.menuItemAddDevice.Click += new System.EventHandler(this.AddDevice);
			// 
			// menuItemAssign
			// 
			this.menuItemAssign.Enabled = ((bool)(resources.GetObject("menuItemAssign.Enabled")));
			this.menuItemAssign.Index = 2;
			this.menuItemAssign.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemAssign.Shortcut")));
			this.menuItemAssign.ShowShortcut = ((bool)(resources.GetObject("menuItemAssign.ShowShortcut")));
			this.menuItemAssign.Text = resources.GetString("menuItemAssign.Text");
			this.menuItemAssign.Visible = ((bool)(resources.GetObject("menuItemAssign.Visible")));
			this.menuItemAssign.Click += new System.EventHandler(this.Assign);
			// 
			// menuItemReset
			// 
			this.menuItemReset.Enabled = ((bool)(resources.GetObject("menuItemReset.Enabled")));
			this.menuItemReset.Index = 3;
			this.menuItemReset.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemReset.Shortcut")));
			this.menuItemReset.ShowShortcut = ((bool)(resources.GetObject("menuItemReset.ShowShortcut")));
			this.menuItemReset.Text = resources.GetString("menuItemReset.Text");
			this.menuItemReset.Visible = ((bool)(resources.GetObject("menuItemReset.Visible")));
			this.menuItemReset.Click += new System.EventHandler(this.menuItemReset_Click);
			// 
			// menuItemDeviceSep1
			// 
			this.menuItemDeviceSep1.Enabled = ((bool)(resources.GetObject("menuItemDeviceSep1.Enabled")));
			this.menuItemDeviceSep1.Index = 4;
			this.menuItemDeviceSep1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemDeviceSep1.Shortcut")));
			this.menuItemDeviceSep1.ShowShortcut = ((bool)(resources.GetObject("menuItemDeviceSep1.ShowShortcut")));
			this.menuItemDeviceSep1.Text = resources.GetString("menuItemDeviceSep1.Text");
			this.menuItemDeviceSep1.Visible = ((bool)(resources.GetObject("menuItemDeviceSep1.Visible")));
			// 
			// menuItemConfigure
			// 
			this.menuItemConfigure.Enabled = ((bool)(resources.GetObject("menuItemConfigure.Enabled")));
			this.menuItemConfigure.Index = 5;
			this.menuItemConfigure.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemConfigure.Shortcut")));
			this.menuItemConfigure.ShowShortcut = ((bool)(resources.GetObject("menuItemConfigure.ShowShortcut")));
			this.menuItemConfigure.Text = resources.GetString("menuItemConfigure.Text");
			this.menuItemConfigure.Visible = ((bool)(resources.GetObject("menuItemConfigure.Visible")));
			this.menuItemConfigure.Click += new System.EventHandler(this.menuItemConfigure_Click);
			// 
			// menuItemUpgrade
			// 
			this.menuItemUpgrade.Enabled = ((bool)(resources.GetObject("menuItemUpgrade.Enabled")));
			this.menuItemUpgrade.Index = 6;
			this.menuItemUpgrade.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemUpgrade.Shortcut")));
			this.menuItemUpgrade.ShowShortcut = ((bool)(resources.GetObject("menuItemUpgrade.ShowShortcut")));
			this.menuItemUpgrade.Text = resources.GetString("menuItemUpgrade.Text");
			this.menuItemUpgrade.Visible = ((bool)(resources.GetObject("menuItemUpgrade.Visible")));
			this.menuItemUpgrade.Click += new System.EventHandler(this.Files);
			// 
			// menuItemTelnet
			// 
			this.menuItemTelnet.Enabled = ((bool)(resources.GetObject("menuItemTelnet.Enabled")));
			this.menuItemTelnet.Index = 7;
			this.menuItemTelnet.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemTelnet.Shortcut")));
			this.menuItemTelnet.ShowShortcut = ((bool)(resources.GetObject("menuItemTelnet.ShowShortcut")));
			this.menuItemTelnet.Text = resources.GetString("menuItemTelnet.Text");
			this.menuItemTelnet.Visible = ((bool)(resources.GetObject("menuItemTelnet.Visible")));
			this.menuItemTelnet.Click += new System.EventHandler(this.Telnet);
			// 
			// menuItemManage
			// 
			this.menuItemManage.Enabled = ((bool)(resources.GetObject("menuItemManage.Enabled")));
			this.menuItemManage.Index = 8;
			this.menuItemManage.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemManage.Shortcut")));
			this.menuItemManage.ShowShortcut = ((bool)(resources.GetObject("menuItemManage.ShowShortcut")));
			this.menuItemManage.Text = resources.GetString("menuItemManage.Text");
			this.menuItemManage.Visible = ((bool)(resources.GetObject("menuItemManage.Visible")));
			this.menuItemManage.Click += new System.EventHandler(this.ShowWebPage);
			// 
			// menuItem12
			// 
			this.menuItem12.Enabled = ((bool)(resources.GetObject("menuItem12.Enabled")));
			this.menuItem12.Index = 5;
			this.menuItem12.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItemPing,
																					   this.menuItem3,
																					   this.menuItem11,
																					   this.menuItem13,
																					   this.menuItemToolsOptions,
																					   this.menuItemLanguage});
			this.menuItem12.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem12.Shortcut")));
			this.menuItem12.ShowShortcut = ((bool)(resources.GetObject("menuItem12.ShowShortcut")));
			this.menuItem12.Text = resources.GetString("menuItem12.Text");
			this.menuItem12.Visible = ((bool)(resources.GetObject("menuItem12.Visible")));
			// 
			// menuItemPing
			// 
			this.menuItemPing.Enabled = ((bool)(resources.GetObject("menuItemPing.Enabled")));
			this.menuItemPing.Index = 0;
			this.menuItemPing.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemPing.Shortcut")));
			this.menuItemPing.ShowShortcut = ((bool)(resources.GetObject("menuItemPing.ShowShortcut")));
			this.menuItemPing.Text = resources.GetString("menuItemPing.Text");
			this.menuItemPing.Visible = ((bool)(resources.GetObject("menuItemPing.Visible")));
			this.menuItemPing.Click += new System.EventHandler(this.Ping);
			// 
			// menuItem3
			// 
			this.menuItem3.Enabled = ((bool)(resources.GetObject("menuItem3.Enabled")));
			this.menuItem3.Index = 1;
			this.menuItem3.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem3.Shortcut")));
			this.menuItem3.ShowShortcut = ((bool)(resources.GetObject("menuItem3.ShowShortcut")));
			this.menuItem3.Text = resources.GetString("menuItem3.Text");
			this.menuItem3.Visible = ((bool)(resources.GetObject("menuItem3.Visible")));
			// 
			// menuItem11
			// 
			this.menuItem11.Enabled = ((bool)(resources.GetObject("menuItem11.Enabled")));
			this.menuItem11.Index = 2;
			this.menuItem11.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItemRecover});
			this.menuItem11.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem11.Shortcut")));
			this.menuItem11.ShowShortcut = ((bool)(resources.GetObject("menuItem11.ShowShortcut")));
			this.menuItem11.Text = resources.GetString("menuItem11.Text");
			this.menuItem11.Visible = ((bool)(resources.GetObject("menuItem11.Visible")));
			// 
			// menuItemRecover
			// 
			this.menuItemRecover.Enabled = ((bool)(resources.GetObject("menuItemRecover.Enabled")));
			this.menuItemRecover.Index = 0;
			this.menuItemRecover.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemRecover.Shortcut")));
			this.menuItemRecover.ShowShortcut = ((bool)(resources.GetObject("menuItemRecover.ShowShortcut")));
			this.menuItemRecover.Text = resources.GetString("menuItemRecover.Text");
			this.menuItemRecover.Visible = ((bool)(resources.GetObject("menuItemRecover.Visible")));
			this.menuItemRecover.Click += new System.EventHandler(this.menuItemRecover_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Enabled = ((bool)(resources.GetObject("menuItem13.Enabled")));
			this.menuItem13.Index = 3;
			this.menuItem13.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem13.Shortcut")));
			this.menuItem13.ShowShortcut = ((bool)(resources.GetObject("menuItem13.ShowShortcut")));
			this.menuItem13.Text = resources.GetString("menuItem13.Text");
			this.menuItem13.Visible = ((bool)(resources.GetObject("menuItem13.Visible")));
			// 
			// menuItemToolsOptions
			// 
			this.menuItemToolsOptions.Enabled = ((bool)(resources.GetObject("menuItemToolsOptions.Enabled")));
			this.menuItemToolsOptions.Index = 4;
			this.menuItemToolsOptions.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemToolsOptions.Shortcut")));
			this.menuItemToolsOptions.ShowShortcut = ((bool)(resources.GetObject("menuItemToolsOptions.ShowShortcut")));
			this.menuItemToolsOptions.Text = resources.GetString("menuItemToolsOptions.Text");
			this.menuItemToolsOptions.Visible = ((bool)(resources.GetObject("menuItemToolsOptions.Visible")));
			this.menuItemToolsOptions.Click += new System.EventHandler(this.menuItemToolsOptions_Click);
			// 
			// menuItemLanguage
			// 
			this.menuItemLanguage.Enabled = ((bool)(resources.GetObject("menuItemLanguage.Enabled")));
			this.menuItemLanguage.Index = 5;
			this.menuItemLanguage.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemLanguage.Shortcut")));
			this.menuItemLanguage.ShowShortcut = ((bool)(resources.GetObject("menuItemLanguage.ShowShortcut")));
			this.menuItemLanguage.Text = resources.GetString("menuItemLanguage.Text");
			this.menuItemLanguage.Visible = ((bool)(resources.GetObject("menuItemLanguage.Visible")));
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Enabled = ((bool)(resources.GetObject("menuItemHelp.Enabled")));
			this.menuItemHelp.Index = 6;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemHelpContents,
																						 this.menuItemHelpReleaseNotes,
																						 this.menuItemSupport,
																						 this.menuItem14,
																						 this.menuItemHelpAbout});
			this.menuItemHelp.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemHelp.Shortcut")));
			this.menuItemHelp.ShowShortcut = ((bool)(resources.GetObject("menuItemHelp.ShowShortcut")));
			this.menuItemHelp.Text = resources.GetString("menuItemHelp.Text");
			this.menuItemHelp.Visible = ((bool)(resources.GetObject("menuItemHelp.Visible")));
			// 
			// menuItemHelpContents
			// 
			this.menuItemHelpContents.Enabled = ((bool)(resources.GetObject("menuItemHelpContents.Enabled")));
			this.menuItemHelpContents.Index = 0;
			this.menuItemHelpContents.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemHelpContents.Shortcut")));
			this.menuItemHelpContents.ShowShortcut = ((bool)(resources.GetObject("menuItemHelpContents.ShowShortcut")));
			this.menuItemHelpContents.Text = resources.GetString("menuItemHelpContents.Text");
			this.menuItemHelpContents.Visible = ((bool)(resources.GetObject("menuItemHelpContents.Visible")));
			this.menuItemHelpContents.Click += new System.EventHandler(this.menuItemHelpContents_Click);
			// 
			// menuItemHelpReleaseNotes
			// 
			this.menuItemHelpReleaseNotes.Enabled = ((bool)(resources.GetObject("menuItemHelpReleaseNotes.Enabled")));
			this.menuItemHelpReleaseNotes.Index = 1;
			this.menuItemHelpReleaseNotes.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemHelpReleaseNotes.Shortcut")));
			this.menuItemHelpReleaseNotes.ShowShortcut = ((bool)(resources.GetObject("menuItemHelpReleaseNotes.ShowShortcut")));
			this.menuItemHelpReleaseNotes.Text = resources.GetString("menuItemHelpReleaseNotes.Text");
			this.menuItemHelpReleaseNotes.Visible = ((bool)(resources.GetObject("menuItemHelpReleaseNotes.Visible")));
			this.menuItemHelpReleaseNotes.Click += new System.EventHandler(this.menuItemHelpReleaseNotes_Click);
			// 
			// menuItemSupport
			// 
			this.menuItemSupport.Enabled = ((bool)(resources.GetObject("menuItemSupport.Enabled")));
			this.menuItemSupport.Index = 2;
			this.menuItemSupport.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemSupport.Shortcut")));
			this.menuItemSupport.ShowShortcut = ((bool)(resources.GetObject("menuItemSupport.ShowShortcut")));
			this.menuItemSupport.Text = resources.GetString("menuItemSupport.Text");
			this.menuItemSupport.Visible = ((bool)(resources.GetObject("menuItemSupport.Visible")));
			this.menuItemSupport.Click += new System.EventHandler(this.menuItemSupport_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.Enabled = ((bool)(resources.GetObject("menuItem14.Enabled")));
			this.menuItem14.Index = 3;
			this.menuItem14.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem14.Shortcut")));
			this.menuItem14.ShowShortcut = ((bool)(resources.GetObject("menuItem14.ShowShortcut")));
			this.menuItem14.Text = resources.GetString("menuItem14.Text");
			this.menuItem14.Visible = ((bool)(resources.GetObject("menuItem14.Visible")));
			// 
			// menuItemHelpAbout
			// 
			this.menuItemHelpAbout.Enabled = ((bool)(resources.GetObject("menuItemHelpAbout.Enabled")));
			this.menuItemHelpAbout.Index = 4;
			this.menuItemHelpAbout.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItemHelpAbout.Shortcut")));
			this.menuItemHelpAbout.ShowShortcut = ((bool)(resources.GetObject("menuItemHelpAbout.ShowShortcut")));
			this.menuItemHelpAbout.Text = resources.GetString("menuItemHelpAbout.Text");
			this.menuItemHelpAbout.Visible = ((bool)(resources.GetObject("menuItemHelpAbout.Visible")));
			this.menuItemHelpAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// imageListIcons
			// 
			this.imageListIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListIcons.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListIcons.ImageSize")));
			this.imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// openFileDialogImport
			// 
			this.openFileDialogImport.DefaultExt = "txt";
			this.openFileDialogImport.Filter = resources.GetString("openFileDialogImport.Filter");
			this.openFileDialogImport.Title = resources.GetString("openFileDialogImport.Title");
			// 
			// saveFileDialogExport
			// 
			this.saveFileDialogExport.DefaultExt = "txt";
			this.saveFileDialogExport.FileName = "Devices1";
			this.saveFileDialogExport.Filter = resources.GetString("saveFileDialogExport.Filter");
			this.saveFileDialogExport.Title = resources.GetString("saveFileDialogExport.Title");
			// 
			// printDocument1
			// 
			this.printDocument1.DocumentName = "DeviceInstaller";
			this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
			// 
			// printDialog1
			// 
			this.printDialog1.Document = this.printDocument1;
			// 
			// printPreviewDialog1
			// 
			this.printPreviewDialog1.AccessibleDescription = resources.GetString("printPreviewDialog1.AccessibleDescription");
			this.printPreviewDialog1.AccessibleName = resources.GetString("printPreviewDialog1.AccessibleName");
			this.printPreviewDialog1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("printPreviewDialog1.Anchor")));
			this.printPreviewDialog1.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("printPreviewDialog1.AutoScaleBaseSize")));
			this.printPreviewDialog1.AutoScroll = ((bool)(resources.GetObject("printPreviewDialog1.AutoScroll")));
			this.printPreviewDialog1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("printPreviewDialog1.AutoScrollMargin")));
			this.printPreviewDialog1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("printPreviewDialog1.AutoScrollMinSize")));
			this.printPreviewDialog1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("printPreviewDialog1.BackgroundImage")));
			this.printPreviewDialog1.ClientSize = ((System.Drawing.Size)(resources.GetObject("printPreviewDialog1.ClientSize")));
			this.printPreviewDialog1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("printPreviewDialog1.Dock")));
			this.printPreviewDialog1.Document = this.printDocument1;
			this.printPreviewDialog1.Enabled = ((bool)(resources.GetObject("printPreviewDialog1.Enabled")));
			this.printPreviewDialog1.Font = ((System.Drawing.Font)(resources.GetObject("printPreviewDialog1.Font")));
			this.printPreviewDialog1.Icon = ((System.Drawing.Icon)(resources.GetObject("printPreviewDialog1.Icon")));
			this.printPreviewDialog1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("printPreviewDialog1.ImeMode")));
			this.printPreviewDialog1.Location = ((System.Drawing.Point)(resources.GetObject("printPreviewDialog1.Location1")));
			this.printPreviewDialog1.MaximumSize = ((System.Drawing.Size)(resources.GetObject("printPreviewDialog1.MaximumSize")));
			this.printPreviewDialog1.MinimumSize = ((System.Drawing.Size)(resources.GetObject("printPreviewDialog1.MinimumSize")));
			this.printPreviewDialog1.Name = "printPreviewDialog1";
			this.printPreviewDialog1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("printPreviewDialog1.RightToLeft")));
			this.printPreviewDialog1.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("printPreviewDialog1.StartPosition")));
			this.printPreviewDialog1.Text = resources.GetString("printPreviewDialog1.Text");
			this.printPreviewDialog1.TransparencyKey = System.Drawing.Color.Empty;
			this.printPreviewDialog1.Visible = ((bool)(resources.GetObject("printPreviewDialog1.Visible")));
			// 
			// openFileDialogOpen
			// 
			this.openFileDialogOpen.DefaultExt = "txt";
			this.openFileDialogOpen.Filter = resources.GetString("openFileDialogOpen.Filter");
			this.openFileDialogOpen.Title = resources.GetString("openFileDialogOpen.Title");
			// 
			// saveFileDialogSaveAs
			// 
			this.saveFileDialogSaveAs.DefaultExt = "txt";
			this.saveFileDialogSaveAs.FileName = "Devices1";
			this.saveFileDialogSaveAs.Filter = resources.GetString("saveFileDialogSaveAs.Filter");
			this.saveFileDialogSaveAs.Title = resources.GetString("saveFileDialogSaveAs.Title");
			// 
			// statusBar1
			// 
			this.statusBar1.AccessibleDescription = resources.GetString("statusBar1.AccessibleDescription");
			this.statusBar1.AccessibleName = resources.GetString("statusBar1.AccessibleName");
			this.statusBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("statusBar1.Anchor")));
			this.statusBar1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("statusBar1.BackgroundImage")));
			this.statusBar1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("statusBar1.Dock")));
			this.statusBar1.Enabled = ((bool)(resources.GetObject("statusBar1.Enabled")));
			this.statusBar1.Font = ((System.Drawing.Font)(resources.GetObject("statusBar1.Font")));
			this.statusBar1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("statusBar1.ImeMode")));
			this.statusBar1.Location = ((System.Drawing.Point)(resources.GetObject("statusBar1.Location")));
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarPanel1,
																						  this.statusBarPanel2});
			this.statusBar1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("statusBar1.RightToLeft")));
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = ((System.Drawing.Size)(resources.GetObject("statusBar1.Size")));
			this.statusBar1.TabIndex = ((int)(resources.GetObject("statusBar1.TabIndex")));
			this.statusBar1.Text = resources.GetString("statusBar1.Text");
			this.statusBar1.Visible = ((bool)(resources.GetObject("statusBar1.Visible")));
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.Alignment = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("statusBarPanel1.Alignment")));
			this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel1.Icon = ((System.Drawing.Icon)(resources.GetObject("statusBarPanel1.Icon")));
			this.statusBarPanel1.MinWidth = ((int)(resources.GetObject("statusBarPanel1.MinWidth")));
			this.statusBarPanel1.Text = resources.GetString("statusBarPanel1.Text");
			this.statusBarPanel1.ToolTipText = resources.GetString("statusBarPanel1.ToolTipText");
			this.statusBarPanel1.Width = ((int)(resources.GetObject("statusBarPanel1.Width")));
			// 
			// statusBarPanel2
			// 
			this.statusBarPanel2.Alignment = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("statusBarPanel2.Alignment")));
			this.statusBarPanel2.Icon = ((System.Drawing.Icon)(resources.GetObject("statusBarPanel2.Icon")));
			this.statusBarPanel2.MinWidth = ((int)(resources.GetObject("statusBarPanel2.MinWidth")));
			this.statusBarPanel2.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
			this.statusBarPanel2.Text = resources.GetString("statusBarPanel2.Text");
			this.statusBarPanel2.ToolTipText = resources.GetString("statusBarPanel2.ToolTipText");
			this.statusBarPanel2.Width = ((int)(resources.GetObject("statusBarPanel2.Width")));
			// 
			// progressBar2
			// 
			this.progressBar2.AccessibleDescription = resources.GetString("progressBar2.AccessibleDescription");
			this.progressBar2.AccessibleName = resources.GetString("progressBar2.AccessibleName");
			this.progressBar2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("progressBar2.Anchor")));
			this.progressBar2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("progressBar2.BackgroundImage")));
			this.progressBar2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("progressBar2.Dock")));
			this.progressBar2.Enabled = ((bool)(resources.GetObject("progressBar2.Enabled")));
			this.progressBar2.Font = ((System.Drawing.Font)(resources.GetObject("progressBar2.Font")));
			this.progressBar2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("progressBar2.ImeMode")));
			this.progressBar2.Location = ((System.Drawing.Point)(resources.GetObject("progressBar2.Location")));
			this.progressBar2.Name = "progressBar2";
			this.progressBar2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("progressBar2.RightToLeft")));
			this.progressBar2.Size = ((System.Drawing.Size)(resources.GetObject("progressBar2.Size")));
			this.progressBar2.TabIndex = ((int)(resources.GetObject("progressBar2.TabIndex")));
			this.progressBar2.Text = resources.GetString("progressBar2.Text");
			this.progressBar2.Visible = ((bool)(resources.GetObject("progressBar2.Visible")));
			// 
			// imageListListLarge
			// 
			this.imageListListLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListListLarge.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageListListLarge.ImageSize")));
			this.imageListListLarge.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// listView2
			// 
			this.listView2.AccessibleDescription = resources.GetString("listView2.AccessibleDescription");
			this.listView2.AccessibleName = resources.GetString("listView2.AccessibleName");
			this.listView2.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("listView2.Alignment")));
			this.listView2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("listView2.Anchor")));
			this.listView2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("listView2.BackgroundImage")));
			this.listView2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.columnHeader7,
																						this.columnHeader8,
																						this.columnHeader9,
																						this.columnHeader1,
																						this.columnHeader11});
			this.listView2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("listView2.Dock")));
			this.listView2.Enabled = ((bool)(resources.GetObject("listView2.Enabled")));
			this.listView2.Font = ((System.Drawing.Font)(resources.GetObject("listView2.Font")));
			this.listView2.FullRowSelect = true;
			this.listView2.HideSelection = false;
			this.listView2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("listView2.ImeMode")));
			this.listView2.LabelWrap = ((bool)(resources.GetObject("listView2.LabelWrap")));
			this.listView2.Location = ((System.Drawing.Point)(resources.GetObject("listView2.Location")));
			this.listView2.Name = "listView2";
			this.listView2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("listView2.RightToLeft")));
			this.listView2.Size = ((System.Drawing.Size)(resources.GetObject("listView2.Size")));
			this.listView2.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listView2.TabIndex = ((int)(resources.GetObject("listView2.TabIndex")));
			this.listView2.Text = resources.GetString("listView2.Text");
			this.listView2.View = System.Windows.Forms.View.Details;
			this.listView2.Visible = ((bool)(resources.GetObject("listView2.Visible")));
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = resources.GetString("columnHeader7.Text");
			this.columnHeader7.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeader7.TextAlign")));
			this.columnHeader7.Width = ((int)(resources.GetObject("columnHeader7.Width")));
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = resources.GetString("columnHeader8.Text");
			this.columnHeader8.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeader8.TextAlign")));
			this.columnHeader8.Width = ((int)(resources.GetObject("columnHeader8.Width")));
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = resources.GetString("columnHeader9.Text");
			this.columnHeader9.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeader9.TextAlign")));
			this.columnHeader9.Width = ((int)(resources.GetObject("columnHeader9.Width")));
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = resources.GetString("columnHeader1.Text");
			this.columnHeader1.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeader1.TextAlign")));
			this.columnHeader1.Width = ((int)(resources.GetObject("columnHeader1.Width")));
			// 
			// columnHeader11
			// 
			this.columnHeader11.Text = resources.GetString("columnHeader11.Text");
			this.columnHeader11.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("columnHeader11.TextAlign")));
			this.columnHeader11.Width = ((int)(resources.GetObject("columnHeader11.Width")));
			// 
			// Form1
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.progressBar2);
			this.Controls.Add(this.listView2);
			this.Controls.Add(this.toolBar1);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.KeyPreview = true;
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.Menu = this.mainMenu2;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "Form1";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion




		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Builds the window, which runs all startup checks, and then runs the message loop
			// until it closes.
			Form1 winapp = new Form1();
			Application.Run(winapp);
		}

		/// <summary>
		/// Name of the folder holding the program, used as the application name; a folder named
		/// "Debug" is replaced by a fixed name.
		/// </summary>
		public static string GetAppName()
		{	
			string path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
			string[] directories = path.Split('\\', '/');
			// ApplicationBase ends with a separator, so the last split element is empty and
			// Length-2 is the program's folder. For example, "C:\Tools\XTool\" gives "XTool".
			string target = directories[directories.Length-2];

			if(target == "Debug")
			{
				target = "Lormerio DeviceInstaller";
			}

			return target;
		}

		/// <summary>
		/// Sets the assign and device-action controls for one device. With enableStatus false,
		/// configure, upgrade, telnet and manage are all turned off whatever the device is.
		/// </summary>
		public void UpdateToolAndMenu(Device device, bool enableStatus, bool ipAssignEnabled)
		{
			// Disable the assign button if we are showing the status so it cannot be selected
			toolBar1.Buttons[1].Visible = ipAssignEnabled;
			menuItemAssign.Enabled = ipAssignEnabled;

			if (device != null)
			{
				// Stored on the device so that later launches of PingThread, and UpdateSelections,
				// see whether assigning is allowed.
				device.CanAssign = ipAssignEnabled;
			}

			if (enableStatus == false)
			{
				toolBar1.Buttons[4].Visible = false;
				toolBar1.Buttons[5].Visible = false;
				toolBar1.Buttons[6].Visible = false;
				toolBar1.Buttons[7].Visible = false;
				
				menuItemConfigure.Enabled = false;
				menuItemUpgrade.Enabled = false;
				menuItemTelnet.Enabled = false;
				menuItemManage.Enabled = false;
				return;
			}

			// With enableStatus true and no device, buttons 4 to 7 and their menu items keep their
			// current state.
			if (device != null)
			{
				toolBar1.Buttons[4].Visible = true;
				// Upgrade follows the device's CanUpgrade flag; telnet and web management appear
				// only for a nonzero port.
				toolBar1.Buttons[5].Visible = device.CanUpgrade;
				toolBar1.Buttons[6].Visible = (device.TelnetPort != 0);
				toolBar1.Buttons[7].Visible = (device.WebPort != 0);

				menuItemConfigure.Enabled = true;
				menuItemUpgrade.Enabled = device.CanUpgrade;
				menuItemTelnet.Enabled = (device.TelnetPort != 0);
				menuItemManage.Enabled = (device.WebPort != 0);
			}
		}

		/// <summary>
		/// Starts one PingThread for the device and returns once that thread has copied its inputs.
		/// Callers may change the device again right after this returns.
		/// </summary>
		private void LaunchPingThread(Device device, bool useActualAddress)
		{
			try
			{
				// Waits up to one second for the named mutex. If it is not acquired, no ping is
				// started and the call returns quietly. Any exception here is also swallowed, and
				// the mutex taken is released.
				if (m_pingThreadMutex.WaitOne(1000, false) == true)
				{
					// Inputs pass through fields, since ThreadStart takes no arguments.
					System.Threading.Thread pingThread = new System.Threading.Thread(new System.Threading.ThreadStart(PingThread));
					m_pingDevice = device;
					m_useActualAddress = useActualAddress;
					// A nonzero m_pingCount marks the device as being pinged; UpdateSelections
					// starts no new ping until PingThread sets it back to 0.
					device.m_pingCount = 1;
					m_threadStarted = false;
					m_cancelAllPings = false;
					pingThread.Start();
					// Polls every 100 ms until the thread has read m_pingDevice and
					// m_useActualAddress, so the next launch cannot overwrite them first.
					while(m_threadStarted == false)
					{
						System.Threading.Thread.Sleep(100);
					}
					m_pingThreadMutex.ReleaseMutex();
				}
			}
			catch
			{
				m_pingThreadMutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Runs on its own thread. It pings the chosen address about once a second until the device
		/// answers, the tries run out, or m_cancelAllPings is set, and it reports each stage in the
		/// status bar.
		/// </summary>
		private void PingThread()
		{
			bool reachable;
			Device device = m_pingDevice;
			// Read before the launch goes on, as its caller restores CanAssign once it returns.
			bool useActualAddress = m_useActualAddress;
			bool canAssign = device.CanAssign;
			string addrstr = "";
			// With m_pingCount starting at 1, the loop below makes at most 24 attempts, about a
			// second apart.
			int count = 25;
			m_threadStarted = true;
			
			try
			{
				if ((device.IPAddress.ToString() == "0.0.0.0" && device.Address.ToString() == "0.0.0.0") ||
					device.DynamicIP && !device.IPAddress.Equals(device.Address) || !canAssign)
				{
					device.m_pingCount = 0;
					return;
				}

				// The current Address is used when asked for or when IPAddress starts with 0; if
				// Address also starts with 0 there is nothing to ping.
				if (useActualAddress || device.IPAddress.GetAddressBytes()[0] == 0)
				{
					if (device.Address.GetAddressBytes()[0] == 0)
					{
						device.m_pingCount = 0;
						m_threadStarted = true;
						return;
					}
					addrstr = device.Address.ToString();
				}
				else
				{
					addrstr = device.IPAddress.ToString();
				}

				// A usable configured address replaces the current one before pinging, so the row
				// shows that address on update.
				if (device.IPAddress.GetAddressBytes()[0] != 0)
				{
					device.Address = device.IPAddress;
				}

				SetStatusText("Searching for device at " + addrstr);

				// Post-increment: the test uses the old value, so after the last try m_pingCount
				// has passed count, which the check after the loop relies on.
				while (device.m_pingCount++ < count)
				{
					if (m_cancelAllPings)
					{
						SetStatusText("Cancelling Search");
						break;
					}
					// Blocking call; cancellation is checked again afterwards because this call
					// can take a while.
					reachable = Lormerio.Net.Ping.IsHostReachable(addrstr);
					if (m_cancelAllPings)
					{
						SetStatusText("Cancelling Search");
						break;
					}

					if (reachable)
					{
						device.OnlineStatus = OnlineStatus.Online;
						SetStatusText("Device at " + addrstr + " was found!");
						// The tools and the row change on the UI thread.
						BeginInvoke((MethodInvoker)delegate { UpdateToolAndMenu(device, true, true); UpdateDevice(device, false); });
						break;
					}

					// Sleep for 1 second to wait for the Ethernet adapter to become active
					System.Threading.Thread.Sleep(1000);
				}

				// Display a message if a device was not found at the IP Address
				if (device.m_pingCount >= count)
				{
					SetStatusText("Device at " + addrstr + " was not found!");
				}
			}
			catch
			{
				SetStatusText("Ready");
			}

			// Reset on every path after the handshake, so the device can be pinged again when next
			// selected.
			device.m_pingCount = 0;
		}

		// The ping thread's texts are set on the UI thread.
		private void SetStatusText(string text)
		{
			if (InvokeRequired)
				BeginInvoke((MethodInvoker)delegate { statusBarPanel1.Text = text; });
			else
				statusBarPanel1.Text = text;
		}

		/// <summary>
		/// Every selection change re-evaluates the toolbar and menu and may launch pings.
		/// </summary>
		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateSelections();
		}

		/// <summary>
		/// Walks the selection, pings any selected device that is not online but sits on the local
		/// subnet, counts valid (online, nonzero address) and other devices, and sets buttons 1 and
		/// 4 to 7 and the matching menu items from those counts.
		/// </summary>
		private void UpdateSelections()
		{
			int invalidDevices = 0;
			int validDevices = 0;
			Device device = null;

			if (listView1.SelectedItems.Count != 0)
			{
				object[] devices = new object[listView1.SelectedItems.Count];
				foreach (ListViewItem item in listView1.SelectedItems)
				{
					Device d = (Device)item.Tag;
					device = d;
					// A device that is not online is pinged when it is selected.  This updates the
					// icon if the device has moved to another subnet since it was discovered
					if (d.OnlineStatus != OnlineStatus.Online)
					{
						// The device's mask comes from SubnetConverter and its address; the local
						// network from the interface address and subnet. The ping is launched only
						// when the two masked values match.
						IPAddress deviceMask = SubnetConverter.GetSubnetAddress(d.Address, 0);
						if (m_finder.NetworkInterface != null &&
							m_finder.NetworkInterface.Address != null &&
							m_finder.NetworkInterface.Subnet != null)
						{
							uint deviceNetwork = Util.MaskIP(d.Address, deviceMask);
							uint localNetwork = Util.MaskIP(m_finder.NetworkInterface.Address, m_finder.NetworkInterface.Subnet);
							if (deviceNetwork == localNetwork && d.Address.ToString() != "0.0.0.0" && d.m_pingCount == 0)
							{
								bool useActualAddress = true;
								// If the configured IPAddress differs from the current Address,
								// the ping prefers the configured one.
								if (d.IPAddress != null && !d.Address.Equals(d.IPAddress))
								{
									useActualAddress = false;
								}
								LaunchPingThread(d, useActualAddress);
							}
						}
					}

					// Only online devices with a non-zero address count as valid. Every other
					// selected device adds to invalidDevices, which keeps Configure hidden whenever
					// any of them is selected.
					if (d.OnlineStatus == OnlineStatus.Online &&
						Util.IPToUInt32(d.Address) != 0)
					{
						devices[validDevices++] = d;
					}
					else
					{
						invalidDevices++;
					}
				}
			}

			// Enable options dependent on getting status to be true
			// only if one valid device is selected
			if (validDevices == 0 ||
				validDevices >  1 ||
				(validDevices == 1 && device != null && device.CanAssign))
			{
				// Assign stays available with none or several valid devices; with exactly one it
				// follows that device's CanAssign. device is the last selected item, which is the
				// valid one only when a single device is selected.
				toolBar1.Buttons[1].Visible = true;
			}
			else
			{
				toolBar1.Buttons[1].Visible = false;
			}

			if (validDevices >= 1 && invalidDevices == 0)
			{
				// Configure needs at least one valid device and no other selected.
				toolBar1.Buttons[4].Visible = true;
			}
			else
			{
				toolBar1.Buttons[4].Visible = false;
			}

			if (validDevices == 1 && device != null && device.CanUpgrade)
			{
				// Upgrade, telnet and web management each need exactly one valid device, plus the
				// matching capability.
				toolBar1.Buttons[5].Visible = true;
			}
			else
			{
				toolBar1.Buttons[5].Visible = false;
			}

			if (validDevices == 1 && device != null && device.TelnetPort != 0)
			{
				toolBar1.Buttons[6].Visible = true;
			}
			else
			{
				toolBar1.Buttons[6].Visible = false;
			}

			if (validDevices == 1 && device != null && device.WebPort != 0)
			{
				toolBar1.Buttons[7].Visible = true;
			}
			else
			{
				toolBar1.Buttons[7].Visible = false;
			}

			// The menu items mirror the toolbar buttons, so both always agree after a selection
			// change.
			menuItemAssign.Enabled   = toolBar1.Buttons[1].Visible;
			menuItemConfigure.Enabled = toolBar1.Buttons[4].Visible;
			menuItemUpgrade.Enabled  = toolBar1.Buttons[5].Visible;
			menuItemTelnet.Enabled   = toolBar1.Buttons[6].Visible;
			menuItemManage.Enabled   = toolBar1.Buttons[7].Visible;
		}

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Dispatches on the image index set in the constructor, so the button holding image 2
			// (position 3) runs Connect.
			switch (e.Button.ImageIndex)
			{
				case 0:
					Search(sender, e);
					break;
				case 1:
					Assign(sender, e);
					break;
				case 2:
					Connect(sender, e);
					break;
				case 3:
					Config(sender, e);
					break;
				case 4:
					Files(sender, e);
					break;
				case 5:
					Telnet(sender, e);
					break;
				case 6:
					ShowWebPage(sender, e);
					break;
			}
		}

		/// <summary>
		/// Cancels running pings and waits 100 ms before removing the selected rows.
		/// </summary>
		private void Remove(object sender, System.EventArgs e)
		{
			m_cancelAllPings = true;
			System.Threading.Thread.Sleep(100);
			foreach (ListViewItem item in listView1.Items)
			{
				if (item.Selected)
				{
					item.Remove();
				}
			}
		}

		/// <summary>
		/// Shows a message and returns false when the finder has no network interface; callers then
		/// do nothing more.
		/// </summary>
		private bool NetworkTest()
		{
			if (m_finder.NetworkInterface == null)
			{
				MessageBox.Show(this, "No network interface is available.  At least one network card is required.");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Opens the assign dialog. With exactly one online device selected, its configuration is
		/// read first, and a read failure ends here; otherwise the dialog gets the selected device
		/// or null.
		/// </summary>
		private void Assign(object sender, System.EventArgs e)
		{
			m_cancelAllPings = true;
			if (!NetworkTest())
			{
				return;
			}
			
			Device selected = null;
			if (listView1.SelectedItems.Count == 1)
			{
				selected = (Device)listView1.SelectedItems[0].Tag;
				if (selected.OnlineStatus == OnlineStatus.Online)
				{
					try
					{
						selected.GetConfiguration();
					}
					catch (Exception ex)
					{
						MessageBox.Show(this, ex.Message + "\nPlease check the network connection.",ex.Source);
						return;
					}
				}
			}

			// The dialog gets the shared finder and worker, so the assignment runs as a worker
			// task and ends in OnComplete.
			FormAssign frmAssign = new FormAssign(m_finder, m_worker, selected);
			frmAssign.ShowDialog();
		}

		/// <summary>
		/// First row whose device has exactly this hardware address string, or null if none
		/// matches.
		/// </summary>
		public ListViewItem FindItemByHardwareAddress(string addr)
		{
			IEnumerator e = listView1.Items.GetEnumerator();
			while (e.MoveNext())
			{
				ListViewItem item = (ListViewItem)e.Current;
				Device device = (Device)item.Tag;
				if (device.HardwareAddress == addr)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// First row whose device's current Address equals the given address; rows with no address
		/// are skipped.
		/// </summary>
		public ListViewItem FindItemByIPAddress(System.Net.IPAddress addr)
		{
			IEnumerator e = listView1.Items.GetEnumerator();
			while (e.MoveNext())
			{
				ListViewItem item = (ListViewItem)e.Current;
				Device device = (Device)item.Tag;
				if (device.Address != null &&
					device.Address.Equals(addr))
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Passes the device to the finder's document list update.
		/// </summary>
		public void UpdateDocument(Device device)
		{
			m_finder.UpdateLtxDocumentList(device);
		}
		
		/// <summary>
		/// Refreshes the row with the same hardware address, pointing it at this Device object.
		/// With no such row, a new one is added only when addNew is true.
		/// </summary>
		public void UpdateDevice(Device device, bool addNew)
		{
			ListViewItem lvi = FindItemByHardwareAddress(device.HardwareAddress);

			if (lvi != null)
			{
				// The Tag is replaced, so a new Device object from a later search takes over the
				// row.
				lvi.Tag = device;
				UpdateListViewItem(lvi);
				return;
			}

			if (lvi == null)
			{
				if (addNew == false)
				{
					return;
				}
				
				// The item text plus five "-" subitems give six cells, one for each column
				// UpdateListViewItem fills.
				lvi = new ListViewItem();
				lvi.Tag = device;
				lvi.SubItems.Add("-");
				lvi.SubItems.Add("-");
				lvi.SubItems.Add("-");
				lvi.SubItems.Add("-");
				lvi.SubItems.Add("-");
				listView1.Items.Add(lvi);
				// Only new rows subscribe to PropertyChanged; a Device object that later replaces
				// a row's Tag is not subscribed here.
				device.PropertyChanged += new PropertyChangedEventHandler(DeviceChanged);
			}

			UpdateListViewItem(lvi);
			GC.Collect();
		}

		/// <summary>
		/// Copies the device's status image and six column values into the row and colors it red
		/// for an IP conflict or a zero address.
		/// </summary>
		private void UpdateListViewItem(ListViewItem lvi)
		{
			Device device = (Device)lvi.Tag;

			if (lvi.ImageIndex != (int)device.OnlineStatus)
			{
				lvi.ImageIndex = (int)device.OnlineStatus;
			}

			// Same order as listView1's columns: type, name, group, address, hardware address,
			// status.
			string[] str = new string[6];
			str[0] = device.ProductType;
			str[1] = device.m_name;
			str[2] = device.m_group;
			str[3] = device.Address.ToString();
			str[4] = device.HardwareAddress;
			str[5] = device.OnlineStatus.ToString();

			for (int i = 0; i < 6; i++)
			{
				// A cell is written only when at least one side is non-empty and the texts differ.
				// For example, "-" against a null value is replaced; two empty values are left as
				// they are.
				if (((str[i] != null && str[i].Length != 0) || 
					(lvi.SubItems[i].Text != null && lvi.SubItems[i].Text.Length != 0)) &&
					lvi.SubItems[i].Text.CompareTo(str[i]) != 0)
				{
					lvi.SubItems[i].Text = str[i];
				}
			}

			// Color the device in Red if there is no IP Address
			if (device.OnlineStatus == OnlineStatus.IPConflict ||
				Util.IPToUInt32(device.Address) == 0)
			{
				lvi.ForeColor = Color.Red;
			}
			else
			{
				lvi.ForeColor = Color.Black;
			}
		}

		/// <summary>
		/// Redraws every row from its device, then recomputes the toolbar and menu from the
		/// selection.
		/// </summary>
		private void UpdateListViewItems()
		{
			IEnumerator e = listView1.Items.GetEnumerator();
			while (e.MoveNext())
			{
				ListViewItem lvi = (ListViewItem)e.Current;
				UpdateListViewItem(lvi);
			}
			listView1_SelectedIndexChanged(listView1, null);
		}
		
		/// <summary>
		/// Starts a full search unless the worker is busy. Rows are first marked NotFound;
		/// OnComplete then drops any row the search did not find again.
		/// </summary>
		private void Search(object sender, System.EventArgs e)
		{
			m_cancelAllPings = true;
			if (m_worker.Busy)
			{
				ShowBusyWarning();
				return;
			}
			for (int i = 0; i < listView1.Items.Count; i++)
			{
				ListViewItem lvi = listView1.Items[i];
				Device device = (Device)lvi.Tag;
				device.OnlineStatus = OnlineStatus.NotFound;
			}

			// AddNew is true, so OnComplete adds new devices and prunes rows left at NotFound.
			m_worker.AddTask(new TaskSearch(m_finder, true));
		}

		/// <summary>
		/// Queues one group of configuration reads for the selection, with one entry per selected
		/// row.
		/// </summary>
		private void GetConfig(object sender, System.EventArgs e)
		{
			TaskGetConfig[] configtasks = new TaskGetConfig[listView1.SelectedItems.Count];
			for (int i = 0; i < listView1.SelectedItems.Count; i++)
			{
				Device device = (Device)listView1.SelectedItems[i].Tag;
				if (device.OnlineStatus == OnlineStatus.Online)
				{
					configtasks[i] = new TaskGetConfig(device);
				}
				UpdateDevice(device, false);
			}
			m_worker.AddTask(new TaskGroup("Getting Configurations", configtasks));
		}

		/// <summary>
		/// For each selected device, queues a write if it was modified and a read otherwise, all in
		/// one group.
		/// </summary>
		private void SetConfig(object sender, System.EventArgs e)
		{
			Task[] tasks = new Task[listView1.SelectedItems.Count];
			for (int i = 0; i < listView1.SelectedItems.Count; i++)
			{
				Device device = (Device)listView1.SelectedItems[i].Tag;
				if (device.Modified)
				{
					tasks[i] = new TaskSetConfig(device, m_worker);
				}
				else
				{
					tasks[i] = new TaskGetConfig(device);
				}
			}
			m_worker.AddTask(new TaskGroup("Updating Settings", tasks));
		}

		/// <summary>
		/// Opens the ping dialog, filled with the address of a single selected device.
		/// </summary>
		private void Ping(object sender, System.EventArgs e)
		{
			if (!NetworkTest()) return;

			FormPing frmPing = new FormPing();
			if (listView1.SelectedItems.Count == 1)
			{
				Device selected = (Device)listView1.SelectedItems[0].Tag;
				frmPing.textBoxIPAddress.Text = selected.Address.ToString();
			}
			frmPing.ShowDialog();
		}

		/// <summary>
		/// Opens the telnet dialog. With one device selected its address is fixed and its telnet
		/// port is filled in; after OK the address is parsed and telnet.exe is started.
		/// </summary>
		private void Telnet(object sender, System.EventArgs e)
		{
			FormTelnet frmTelnet = new FormTelnet();
			if (listView1.SelectedItems.Count == 1)
			{
				Device selected = (Device)listView1.SelectedItems[0].Tag;
				frmTelnet.textBoxIPAddress.Text = selected.Address.ToString();
				frmTelnet.textBoxIPAddress.Enabled = false;
				frmTelnet.textBoxPort.Text = selected.TelnetPort.ToString();
			}
			DialogResult result = frmTelnet.ShowDialog();
			if (result != DialogResult.OK)
			{
				return;
			}
			IPAddress address;
			try
			{
				address = IPAddress.Parse(frmTelnet.textBoxIPAddress.Text);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, ex.Source);
				return;
			}
			string arguments = address.ToString();
			int port;
			// The port is added only when it parses as an integer; otherwise telnet gets the
			// address alone.
			if (frmTelnet.textBoxPort.Text != null && int.TryParse(frmTelnet.textBoxPort.Text.Trim(), out port))
			{
				arguments += " " + port.ToString();
			}
			System.Diagnostics.Process process = new System.Diagnostics.Process();
			process.StartInfo.FileName = "telnet.exe";
			process.StartInfo.Arguments = arguments;
			process.StartInfo.ErrorDialog = true;
			process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
			process.Start();

		}
		
		/// <summary>
		/// Shows the device list and hides the other list, pressing button 0 and releasing button
		/// 1.
		/// </summary>
		private void ViewDevices(object sender, System.EventArgs e)
		{
			toolBar1.Buttons[1].Pushed = false;
			toolBar1.Buttons[0].Pushed = true;
			listView2.Visible = false;
			listView1.Visible = true;
		}

		/// <summary>
		/// Reverse of ViewDevices: shows listView2 and presses button 1.
		/// </summary>
		private void ViewMapping(object sender, System.EventArgs e)
		{
			toolBar1.Buttons[0].Pushed = false;
			toolBar1.Buttons[1].Pushed = true;
			listView1.Visible = false;
			listView2.Visible = true;
		}

		/// <summary>
		/// Opens the connection wizard with the shared finder and worker and no device.
		/// </summary>
		private void Connect(object sender, System.EventArgs e)
		{
			XTool.FormConnectWizard form = new XTool.FormConnectWizard(m_finder, m_worker, null);
			form.ShowDialog(this);
		}

		private void ShowBusyWarning()
		{
			MessageBox.Show(this, "There is a background process that is busy\nTry again later or cancel all tasks from the file menu.","Warning");
		}

		/// <summary>
		/// Queues a configuration read for every selected device and records the group; the
		/// configure dialog opens only when m_worker_Complete sees that group finish.
		/// </summary>
		private void Config(object sender, System.EventArgs e)
		{
			m_cancelAllPings = true;
			if (m_worker.Busy)
			{
				ShowBusyWarning();
				return;
			}
			int count = listView1.SelectedItems.Count;

			if (count == 0)
			{
				return;
			}

			TaskGetConfig[] configtasks = new TaskGetConfig[count];
			for (int i = 0; i < count; i++)
			{
				configtasks[i] = new TaskGetConfig((Device)listView1.SelectedItems[i].Tag);
			}
			TaskGroup group = new TaskGroup("Get Configuration", configtasks);
			m_taskgroup = group;
			m_worker.AddTask(group);
		}

		private void StartConfig(TaskGroup group)
		{
			// The devices are those of the group's tasks, that is of the selection Config used,
			// even if the selection has changed since.
			int count = group.Tasks.Length;
			Device[] devices = new Device[count];
			for (int i = 0; i < count; i++)
			{
				devices[i] = group.Tasks[i].Device;
			}
			XTool.FormConfigure frmConfigure = new XTool.FormConfigure(devices, m_worker, this);
			DialogResult result = frmConfigure.ShowDialog(this);
			// Changes are committed only after OK; any other result leaves the devices untouched.
			if (result != DialogResult.OK) return;
			frmConfigure.CommitChanges();
		}

		/// <summary>
		/// Opens the install wizard for exactly one selected online device; any other selection
		/// does nothing.
		/// </summary>
		private void Files(object sender, System.EventArgs e)
		{
			if (listView1.SelectedItems.Count != 1)
			{
				return;
			}
			Device device = (Device)listView1.SelectedItems[0].Tag;
			if (device.OnlineStatus != OnlineStatus.Online)
			{
				return;
			}
			Lormerio.Windows.Forms.FormInstallWizard form = new Lormerio.Windows.Forms.FormInstallWizard(m_finder, m_worker, device, null);
			form.StartPosition = FormStartPosition.CenterParent;
			form.ShowDialog(this);
		}

		/// <summary>
		/// Handler for device property changes.
		/// </summary>
		public void DeviceChanged(object sender, PropertyChangedEventArgs e)
		{
			// Devices change on the worker and ping threads: the row changes on the UI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new PropertyChangedEventHandler(DeviceChanged), new object[] { sender, e });
				return;
			}
			Device device =  (Device)sender;
			// Only property names starting with '@' refresh the row; others are ignored.
			if (e.PropertyName[0] == '@')
			{
				UpdateDevice(device, false);
			}
		}

		/// <summary>
		/// The '.' key removes every selected row. The loop runs from the last selected index down,
		/// so removing rows does not shift the ones still to visit.
		/// </summary>
		private void listView1_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '.')
			{
				for (int i = listView1.SelectedItems.Count - 1; i >= 0; i--)
				{
					ListViewItem lvi = listView1.SelectedItems[i];
					listView1.Items.Remove(lvi);
				}
			}
		}

		/// <summary>
		/// Same 100 ms pause after cancelling pings as Remove, then closes, which runs
		/// Form1_Closing.
		/// </summary>
		private void Exit(object sender, System.EventArgs e)
		{
			m_cancelAllPings = true;
			System.Threading.Thread.Sleep(100);
			Close();
		}

		/// <summary>
		/// Queues a TaskAdd for the address typed in the add dialog; OnComplete adds the row or
		/// reports that nothing was found.
		/// </summary>
		private void AddDevice(object sender, System.EventArgs e)
		{
			if (!NetworkTest()) return;

			FormAddDevice frmAdd = new FormAddDevice();
			DialogResult result = frmAdd.ShowDialog();
			if (result != DialogResult.OK)
			{
				return;
			}
			IPAddress addr = IPAddress.Parse(frmAdd.textBox1.Text);
			m_worker.AddTask(new TaskAdd(m_finder, addr));
		}

		/// <summary>
		/// Clicking the sorted column again flips the order; any other column starts ascending.
		/// </summary>
		private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Determine if clicked column is already the column that is being sorted.
			if (e.Column == m_columnSorter.SortColumn)
			{
				// Reverse the current sort direction for this column.
				if (m_columnSorter.Order == SortOrder.Ascending)
				{
					m_columnSorter.Order = SortOrder.Descending;
				}
				else
				{
					m_columnSorter.Order = SortOrder.Ascending;
				}
			}
			else
			{
				// Set the column number that is to be sorted; default to ascending.
				m_columnSorter.SortColumn = e.Column;
				m_columnSorter.Order = SortOrder.Ascending;
			}

			// Perform the sort with these new sort options.
			listView1.Sort();
		}

		/// <summary>
		/// Opens a web page in the default browser, either for the one selected device or for an
		/// address typed into the manage dialog.
		/// </summary>
		private void ShowWebPage(object sender, System.EventArgs e)
		{
			string url = "http://";
			if (listView1.SelectedItems.Count != 1)
			{
				FormManage frmManage = new FormManage();
				DialogResult result = frmManage.ShowDialog();
				if (result != DialogResult.OK)
				{
					return;
				}
				url = url + frmManage.textBox1.Text;
			}
			else
			{
				Device selected = (Device)listView1.SelectedItems[0].Tag;
				if (selected.WebPort == 0)
				{
					return;
				}
				// Port 443 switches the scheme to https. A port other than 80 or 443 is added to
				// the URL.
				if (selected.WebPort == 443)
				{
					url = "https://";
				}
				url = url + selected.Address;
				if (selected.WebPort != 80 && selected.WebPort != 443)
				{
					url = url + ":" + selected.WebPort;
				}
 			}
			ProcessStartInfo startInfo = new ProcessStartInfo(url);
			// Shell execution lets the system open the URL with its default handler.
			startInfo.UseShellExecute = true;
			Process.Start(startInfo);
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			FormAbout frmAbout = new FormAbout();
			frmAbout.ShowDialog();
		}

		private void menuItemSelectAll_Click(object sender, System.EventArgs e)
		{
			// Selecting each item raises SelectedIndexChanged, so UpdateSelections runs once per
			// row and may launch pings.
			for (int i = 0; i < listView1.Items.Count; i++)
			{
				listView1.Items[i].Selected = true;

			}
		}

		private void menuItemSelectNone_Click(object sender, System.EventArgs e)
		{
			listView1.SelectedItems.Clear();
		}

		private void menuItemViewIcons_Click(object sender, System.EventArgs e)
		{
			// Icon and detail views are exclusive; the two menu checks are kept opposite.
			listView1.View = View.LargeIcon;
			menuItemViewDetails.Checked = false;
			menuItemViewIcons.Checked = true;
		}

		private void menuItemViewDetails_Click(object sender, System.EventArgs e)
		{
			listView1.View = View.Details;
			menuItemViewDetails.Checked = true;
			menuItemViewIcons.Checked = false;
		}
		
		/// <summary>
		/// Opens the help file from the program folder with its associated viewer; any failure
		/// shows the help error.
		/// </summary>
		private void menuItemHelpContents_Click(object sender, System.EventArgs e)
		{
			string path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
			
			try
			{
				Process.Start(path + "XToolHelp.chm");
			}
			catch
			{
				MessageBox.Show(this, "The help file was not found; it might not have been included with this version.  Check the Lormerio website for availability.", "Help Error");
			}
		}

		/// <summary>
		/// Opens the release notes from the program folder with their associated program.
		/// </summary>
		private void menuItemHelpReleaseNotes_Click(object sender, System.EventArgs e)
		{
			string path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

			try
			{
				Process.Start(path + "release.txt");
			}
			catch
			{
				MessageBox.Show(this, "The release notes file was not found.", "Help Error");
			}
		}

		/// <summary>
		/// Reads one device per line: only the first comma-separated field is used, as an IP
		/// address with its quotes trimmed. Each address is looked up at once, added to the list,
		/// and given a queued configuration read.
		/// </summary>
		private void LoadFile(string path)
		{
			try
			{
				StreamReader inputStream = new StreamReader(path);
				string line = inputStream.ReadLine();
				bool badformat = false;
				bool oldversion = false;
				bool notfound = false;

				while (line != null)
				{
					try
					{
						string[] words = line.Split(new Char[] {','});
						for(int i = 0; i < words.Length; i++)
						{
							words[i] = words[i].Trim(new Char[] {'"'});
						}

						// A line whose first field is not an address throws into the inner catch
						// and marks badformat; the next line is still read.
						IPAddress addr = IPAddress.Parse(words[0]);

						Device device = null;
						try
						{
							OnStatus(this, new StatusEventArgs("Searching " + addr.ToString(), 0, true));
							// Runs on the calling thread, so the window waits for each lookup; a
							// lookup that throws marks notfound.
							device = m_finder.FindDevice(addr);
						}
						catch
						{
							notfound = true;
						}

						if (device != null)
						{
							UpdateDevice(device,true);
							UpdateDevice(device,true);
							TaskGetConfig config = new TaskGetConfig(device);
							m_worker.AddTask(config);
						}
					}
					catch(Exception)
					{
						badformat = true;
					}

					line = inputStream.ReadLine();
				}

				inputStream.Close();
				// At most one summary message: a format error hides the not-found note.
				if (badformat)
				{
					MessageBox.Show("Bad file format; one or more items were not imported properly.", "Import Error");
				}
				else if (oldversion)
				{
					MessageBox.Show("Note: The imported file may have been created from an earlier version of DeviceInstaller, so the 'Device Type' fields may be blank.", "Import");
				}
				else if (notfound)
				{
					MessageBox.Show("One or more items were not found on the network.", "Import");
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, e.Source);
			}
		}

		/// <summary>
		/// Draws the header row and then one line per item at fixed spacing (15 after the header,
		/// 12 per row), starting 70 units in from the page edge. Rows stop 50 units above the
		/// bottom, and no further page is requested.
		/// </summary>
		private void PrintListView(ListView listview, System.Drawing.Printing.PrintPageEventArgs e)
		{
			Font header = new Font("Arial",8,FontStyle.Bold);
			Font normal = new Font("Arial",8,FontStyle.Regular);

			float offsetx = e.PageBounds.Left + 70;
			float x = offsetx;
			float y = e.PageBounds.Top + 70;
			for (int i = 0; i < listview.Columns.Count; i++)
			{
				e.Graphics.DrawString(listview.Columns[i].Text, header, Brushes.Black, x, y);
				// Each column advances by its width in listView1, so printed columns follow the
				// on-screen widths.
				x += listview.Columns[i].Width;
			}
			y+=15;
			IEnumerator enu = listview.Items.GetEnumerator();
			while(enu.MoveNext())
			{
				x = offsetx;
				ListViewItem lvi = (ListViewItem)enu.Current;
				for (int i = 0; i < listview.Columns.Count; i++)
				{
					e.Graphics.DrawString(lvi.SubItems[i].Text, normal, Brushes.Black, x, y);
					x += listview.Columns[i].Width;
				}
				y+=12;
				if(y > e.PageBounds.Bottom - 50)
					break;
			}
			header.Dispose();
			normal.Dispose();
		}

		/// <summary>
		/// Draws a border 50 units inside the page, then the list.
		/// </summary>
		private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			Rectangle rect = new Rectangle(e.PageBounds.Left + 50, e.PageBounds.Top + 50, e.PageBounds.Width - 100, e.PageBounds.Height - 100);

			try
			{
				Pen p = new Pen(Color.Black);
				e.Graphics.DrawRectangle(p, rect);
				p.Dispose();
				PrintListView(listView1, e);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message);
			}
		}

		/// <summary>
		/// Refuses an empty list; otherwise prints through the dialog's document once the print
		/// dialog returns OK.
		/// </summary>
		private void menuItemFilePrint_Click(object sender, System.EventArgs e)
		{
			if (listView1.Items.Count == 0)
			{
				MessageBox.Show(this, "There are no devices to print.", "Print");
				return;
			}

			try
			{
				DialogResult result = printDialog1.ShowDialog(this);
				if (result != DialogResult.OK)
				{
					return;
				}
				printDocument1.Print();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message + "\n" + ex.HelpLink + "\n" + ex.InnerException + "\n"+ ex.TargetSite + "\n" + ex.StackTrace, ex.Source);
			}
		}

		private void menuItemPrintPreview_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Closes a preview that is still open; Close on a preview that is not shown would
				// dispose it, and ShowDialog below would throw.
				if (printPreviewDialog1.Visible)
					printPreviewDialog1.Close();
				// Each preview gets a fresh BugFixPrintDocument with the same page handler, rather
				// than reusing printDocument1.
				printPreviewDialog1.Document = new BugFixPrintDocument();
				printPreviewDialog1.Document.PrintPage += new PrintPageEventHandler(this.printDocument1_PrintPage);
				printPreviewDialog1.ShowDialog(this);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message + "\n" + ex.HelpLink + "\n" + ex.StackTrace, ex.Source);
			}
		}

		/// <summary>
		/// Clears the list and file path and resets the title.
		/// </summary>
		private void menuItemFileNew_Click(object sender, System.EventArgs e)
		{
			m_filepath = null;
			listView1.Items.Clear();
			UpdateWindowTitle();
		}

		/// <summary>
		/// After a name is chosen, saving goes through menuItemFileSave_Click. Save calls back here
		/// only when the path is null, so a chosen path ends the loop and a cancel ends it without
		/// saving.
		/// </summary>
		private void menuItemFileSaveAs_Click(object sender, System.EventArgs e)
		{
			DialogResult result = saveFileDialogSaveAs.ShowDialog(this);
			if (result != DialogResult.OK)
			{
				return;
			}
			m_filepath = saveFileDialogSaveAs.FileName;
			UpdateWindowTitle();
			menuItemFileSave_Click(sender, e);
		}

		/// <summary>
		/// Writes every row to m_filepath, overwriting the file; an empty list is refused and a
		/// missing path asks for one.
		/// </summary>
		private void menuItemFileSave_Click(object sender, System.EventArgs e)
		{
			if (listView1.Items.Count == 0)
			{
				MessageBox.Show(this, "There are no devices to save.");
				return;
			}

			if (m_filepath == null)
			{
				menuItemFileSaveAs_Click(sender, e);
				return;
			}

			try
			{
				StreamWriter output = new StreamWriter(m_filepath, false);
				IEnumerator en = listView1.Items.GetEnumerator();
				while(en.MoveNext())
				{
					ListViewItem lvi = (ListViewItem)en.Current;
					Device dev = (Device)lvi.Tag;
					string fType = "";
					if (dev.FirmwareType != null)
					{
						fType = dev.FirmwareType.ID;
					}
					output.WriteLine("\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\",\"{6}\",\"{7}\"", dev.Address, dev.HardwareAddress,
													dev.m_name, dev.m_group, dev.FirmwareVersion, fType, "", dev.m_comment);
				}
				output.Flush();
				output.Close();
			}
			catch (Exception ex)
			{
				// On a write error the path is cleared, so the next save asks for a name.
				MessageBox.Show(ex.Message, ex.Source);
				m_filepath = null;
				UpdateWindowTitle();
			}
		}

		/// <summary>
		/// Clears the list before loading; the path and title take the chosen file even if loading
		/// reported errors.
		/// </summary>
		private void menuItemFileOpen_Click(object sender, System.EventArgs e)
		{
			DialogResult result = openFileDialogOpen.ShowDialog(this);
			if (result != DialogResult.OK)
			{
				return;
			}
			menuItemFileNew_Click(sender, e);
			LoadFile(openFileDialogOpen.FileName);
			m_filepath = openFileDialogOpen.FileName;
			UpdateWindowTitle();
		}

		/// <summary>
		/// For example, a file "site.txt" gives "site.txt - " followed by m_appname.
		/// </summary>
		private void UpdateWindowTitle()
		{
			if (m_filepath != null)
			{
				Text = Path.GetFileName(m_filepath) + " - ";
				Text += m_appname;
			}
			else
			{
				Text = m_appname;
			}
		}

		private void menuItemRefresh_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// True for the four set-configuration task types listed; OnComplete skips its follow-up
		/// ping for them.
		/// </summary>
		private bool IsGordianSetTask(TaskSetConfig taskSet)
		{
			if (taskSet is TaskSetGordianAuthenticate ||
				taskSet is TaskSetGordianWaitForReboot ||
				taskSet is TaskSetGordianUpgradeFirmware ||
				taskSet is TaskSetGordianWaitForNewBoot)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// An event with arguments shows its text and icon and resets the progress bar, in front or
		/// behind by ShowProgress. Null arguments mean idle: "Ready", icon 4, progress bar behind.
		/// </summary>
		private void OnStatus(object sender, StatusEventArgs e)
		{
			// TaskManager raises this on its worker thread: the controls change on the UI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new StatusEventHandler(OnStatus), new object[] { sender, e });
				return;
			}
			if (e != null)
			{
				statusBarPanel1.Text = e.Status;
				statusBarPanel1.Icon = m_iconArray[e.IconIndex];
				progressBar2.Value = 0;
				progressBar2.Visible = true;
				if (e.ShowProgress)
				{
					progressBar2.BringToFront();
				}
				else
				{
					progressBar2.SendToBack();
				}
			}
			else
			{
				statusBarPanel1.Text = "Ready";
				statusBarPanel1.Icon = m_iconArray[4];
				progressBar2.SendToBack();
			}
		}
			
		/// <summary>
		/// Sets the bar's maximum and position from the event and brings it in front of the status
		/// bar.
		/// </summary>
		private void OnProgress(object sender, ProgressEventArgs e)
		{
			// TaskManager raises this on its worker thread: the controls change on the UI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new ProgressEventHandler(OnProgress), new object[] { sender, e });
				return;
			}
			progressBar2.Maximum = e.Max;
			progressBar2.Value = e.Step;
			progressBar2.BringToFront();
			progressBar2.Update();
		}

		/// <summary>
		/// Acts on each finished task by its type: updates rows, reports problems, and queues
		/// follow-up searches, adds or pings. Any task that carries an exception only shows its
		/// message.
		/// </summary>
		private void OnComplete(object sender, TaskEventArgs e)
		{
			// TaskManager raises this on its worker thread: the controls change on the UI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new TaskEventHandler(OnComplete), new object[] { sender, e });
				return;
			}
			// Display an error presented by a task
			if (e.Task.Exception != null)
			{
				MessageBox.Show(this, e.Task.Exception.Message, e.Task.ToString());
				return;
			}

			Type type = e.Task.GetType();
			// Exact type comparisons, so a subclass of these task types is not matched here; only
			// the TaskAssign branch accepts derived types.
			if (type == typeof(TaskSearch))
			{
				bool unassignedIP = false;
				bool IPConflict = false;
				TaskSearch search = (TaskSearch)(e.Task);
				if (search.SearchResults.Length > 0)
				{
					for (int i = 0; i < search.SearchResults.Length; i++)
					{
						Device d = search.SearchResults[i];

						// If only a single device is selected and the Assign IP button is not present we need to update it here
						if (listView1.SelectedItems.Count == 1 && menuItemUpgrade.Enabled == false) // for configure and update
						{
							Device activeDevice = (Device)listView1.SelectedItems[0].Tag;
							if (d != null && d.HardwareAddress == activeDevice.HardwareAddress && d.OnlineStatus == OnlineStatus.Online)
							{
								UpdateToolAndMenu(d, true, true);
							}
						}

						// Rows are matched by hardware address; new devices are added only when
						// the search was started with AddNew.
						UpdateDevice(d, search.AddNew);
						if (d.OnlineStatus == OnlineStatus.IPConflict)
						{
							IPConflict = true;
						}
						
						if (Util.IPToUInt32(d.Address) == 0)
						{
							unassignedIP = true;
						}
					}

					// Notify the user the discovered devices has a problem
					if (m_bMessageShown == false && (unassignedIP || IPConflict))
					{
						m_bMessageShown = true;
						MessageBox.Show(this, "The devices marked in red either do not have their IP address assigned or their IP address is on a different subnet.\nTo set the IP address, select the device and click the \"Assign IP\" button.",
							"IP Address needs to be set");
					}
				}
				else if (search.AddNew)
				{
					// A search with no results clears the whole list; one queued only to refresh
					// existing rows leaves it.
					foreach (ListViewItem lvi in new ArrayList(listView1.Items))
					{
						lvi.Remove();
					}

					MessageBox.Show(this, "No devices were found.", "Search");
				}

				// Remove any devices that are not found in the search results
				if (search.AddNew)
				{
					// Rows still at NotFound after a full search were not found again and are
					// removed. A copy of the items is walked so removal does not disturb the loop.
					foreach (ListViewItem lvi in new ArrayList(listView1.Items))
					{
						Device d = (Device)lvi.Tag;
						if (d.OnlineStatus == OnlineStatus.NotFound)
						{
							lvi.Remove();
						}
					}
				}
			}
			else if (type == typeof(TaskAdd))
			{
				TaskAdd taskAdd = (TaskAdd)(e.Task);
				if (taskAdd.SearchResult != null)
				{
					// A found device is always added, even if it was not listed before.
					Device d = taskAdd.SearchResult;
					UpdateDevice(d, true);
				}
				else
				{
					MessageBox.Show(this, "No device was found at address " + taskAdd.Address, "Add Device");
				}
			}
			else if (type == typeof(TaskGroup))
			{
				// A finished group refreshes every row and the selection-dependent tools.
				UpdateListViewItems();
			}
			else if (type == typeof(TaskGetConfig))
			{
				TaskGetConfig getTask = (TaskGetConfig)(e.Task);
				UpdateDevice(getTask.Device, false);
			}
			else if (type == typeof(TaskSetConfig))
			{
				TaskSetConfig setTask = (TaskSetConfig)(e.Task);
				// The address value is taken before the row update so both checks below test the
				// same address.
				uint ipint = Util.IPToUInt32(setTask.Device.IPAddress);
				UpdateDevice(setTask.Device, false);

				// Update the discovery if the address has changed
				if (Util.IPToUInt32(setTask.Device.IPAddress) == 0 ||
					((((ipint & 0x00070000)>0) && ((ipint & 0xFFF8FFFF)==0))))
				{
					// Give some time to apply settings
					TaskSearch search = new TaskSearch(m_finder, false);
					// Queued with a delay argument, so the device has time to apply its settings
					// before it is searched for.
					m_worker.AddTask(search, 10);

					// Don't ping if the search will be appended to a Gordian process
					if (!IsGordianSetTask(setTask))
					{
						// CanAssign is forced true so PingThread does not skip the device, and
						// restored once LaunchPingThread has returned, by which time the thread
						// has read it.
						bool assignable = setTask.Device.CanAssign;

						// If the device is pingable, then do not delay reporting the new address
						setTask.Device.CanAssign = true;
						LaunchPingThread(setTask.Device, false);
						setTask.Device.CanAssign = assignable;
					}
				}
				else if (!IsGordianSetTask(setTask))
				{
					// Try pinging using a short delay
					bool assignable = setTask.Device.CanAssign;
					setTask.Device.CanAssign = true;
					LaunchPingThread(setTask.Device, false);
					setTask.Device.CanAssign = assignable;
				}
			}
			else if (type == typeof(TaskRecover))
			{
				// This task does not require additional processing
				MessageBox.Show(this, "The firmware was successfully transferred to the device.", "Recovery Successful");
			}
				// IP assignments, plain or by an alternate method
			else if (typeof(TaskAssign).IsAssignableFrom(type))
			{
				TaskAssign assignment = (TaskAssign)(e.Task);
				// This may no longer exist if the original settings were changed
				if (assignment.Device != null)
				{
					// The device is marked as processing and its tools disabled until a search,
					// add or ping brings it back.
					assignment.Device.OnlineStatus = OnlineStatus.Processing;
					UpdateToolAndMenu(assignment.Device, false, false);
					UpdateDevice(assignment.Device, false);
				}

				uint ipAddr = 0;
				if (assignment.IPAddress != null)
				{
					ipAddr = Util.IPToUInt32(assignment.IPAddress);
				}
				// A null or zero address, an address passing the mask test, or a low byte of 0xA9
				// leads to a search; any other address is pinged directly and then followed by an
				// add or a search.
				if ((assignment.IPAddress == null) ||
					(ipAddr == 0) ||
					(((ipAddr & 0x00070000)>0) && ((ipAddr & 0xFFF8FFFF)==0)) ||
					(ipAddr & 0x000000FF)==0xA9)
				{
					// Look for rebooted device
					TaskSearch search = new TaskSearch(m_finder, false);
					m_worker.AddTask(search, 1);
				}
				else
				{
					// Device has a static address
					// Try to communicate to the device at the new address
					bool assignable = true;
					if (assignment.Device != null)
					{
						assignable = assignment.Device.CanAssign;
						assignment.Device.CanAssign = true;
					}
					
					// The device may be null here; the ping launch is still made.
					LaunchPingThread(assignment.Device, false);

					if (assignment.Device != null)
					{
						assignment.Device.CanAssign = assignable;
					}

					// Exact type TaskAssignGordian queues a search; every other assignment queues
					// a TaskAdd at the new address.
					if (type == typeof(TaskAssignGordian))
					{
						TaskSearch search = new TaskSearch(m_finder, false);
						m_worker.AddTask(search, 1);
					}
					else
					{
						TaskAdd add = new TaskAdd(m_finder, assignment.IPAddress);
						m_worker.AddTask(add, 10);
					}
				}
			}
				// This is needed to handle the case where a device that has a static IP is attached to a different subnet
				// of a DHCP adapter
			else if (type == typeof(TaskPrePing))
			{
				// The device is marked as pinging, its configured address is set to the current
				// one, and it shows BadAddress with actions off and Assign on while a ping at its
				// actual address runs.
				TaskPrePing prePing = (TaskPrePing)(e.Task);
				prePing.Device.m_pingCount = 1;
				prePing.Device.IPAddress = prePing.Device.Address;
				prePing.Device.OnlineStatus = OnlineStatus.BadAddress;
				UpdateToolAndMenu(prePing.Device, false, true);
				UpdateDevice(prePing.Device, false);
				
				bool assignable = prePing.Device.CanAssign;
				prePing.Device.CanAssign = true;
				LaunchPingThread(prePing.Device, true);
				prePing.Device.CanAssign = assignable;
			}
			else if (type == typeof(TaskPing))
			{
				// A finished ping queues an add at the device's configured address.
				TaskPing ping = (TaskPing)(e.Task);
				TaskAdd add = new TaskAdd(m_finder, ping.Device.IPAddress);
				m_worker.AddTask(add);
			}
		}

		/// <summary>
		/// After a cancel the tools and every row are refreshed before the cancel message is shown.
		/// </summary>
		private void OnCancel(object sender, Lormerio.Platforms.CancelEventArgs e)
		{
			UpdateSelections();
			UpdateListViewItems();
			MessageBox.Show(this, e.Str);
		}
	
		/// <summary>
		/// Queues a firmware recovery over a serial port from the recover dialog's port, model and
		/// file. The dialog object is kept, so its last choices remain.
		/// </summary>
		private void menuItemRecover_Click(object sender, System.EventArgs e)
		{
			DialogResult result = m_frmRecover.ShowDialog();
			if (result != DialogResult.OK) return;
			string strPort = m_frmRecover.comboBoxPort.SelectedItem.ToString();
			// The first three characters of the port name are dropped; for example "COM4" gives
			// port 4.
			int port = Int16.Parse(strPort.Substring(3));
			Lormerio.IO.BaudRate baud = Lormerio.IO.BaudRate._115200;
			StorageType storageType = StorageType.SerialFlash;
			// Models 1 and 3 use 57600 baud, and the others 115200. Indexes 0 to 3 all select
			// parallel flash; any other index keeps serial flash.
			switch (m_frmRecover.comboBoxModel.SelectedIndex)
			{
				case 0:
					storageType = StorageType.ParallelFlash;
					break;
				case 1:
					storageType = StorageType.ParallelFlash;
					baud = Lormerio.IO.BaudRate._57600;
					break;
				case 2:
					storageType = StorageType.ParallelFlash;
					break;
				case 3:
					storageType = StorageType.ParallelFlash;
					baud = Lormerio.IO.BaudRate._57600;
					break;
			}

			m_worker.AddTask(new TaskRecover(port, storageType, m_frmRecover.textBoxFile.Text, baud, m_frmRecover.comboBoxModel.Text));
		}

		private void menuItemGetConfig_Click(object sender, System.EventArgs e)
		{
			GetConfig(sender, e);
		}

		private void menuItemSetConfig_Click(object sender, System.EventArgs e)
		{
			SetConfig(sender, e);
		}

		/// <summary>
		/// Cancels pings, then asks before closing if any device has uncommitted changes or the
		/// worker still has tasks. Cancel at either question keeps the window open; otherwise the
		/// worker is disabled.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			m_cancelAllPings = true;
			System.Threading.Thread.Sleep(100);
			bool bDirty = false;
			IEnumerator enumerator = listView1.Items.GetEnumerator();
			while (enumerator.MoveNext() && bDirty == false)
			{
				ListViewItem lvi = (ListViewItem)enumerator.Current;
				Device device = (Device)lvi.Tag;
				if (device.Modified == true)
				{
					bDirty = true;
				}
			}

			if (bDirty)
			{
				string str = "Changes have been made but not committed to devices.  Click OK to exit without modifying the devices or Cancel to return.";
				DialogResult result = MessageBox.Show(this, str, "Uncommitted Items", MessageBoxButtons.OKCancel);
				if (result != DialogResult.OK)
				{
					e.Cancel = true;
					return;
				}
			}

			if (m_worker.Busy ||
				m_worker.CurrentTaskRunning)
			{
				string str = "There are background tasks still occuring.  Click OK to exit without completing tasks, or Cancel to return.";
				DialogResult result = MessageBox.Show(this, str, "Outstanding Tasks", MessageBoxButtons.OKCancel);
				if (result != DialogResult.OK)
				{
					e.Cancel = true;
					return;
				}

				// Pending tasks are cancelled only after the user confirms; the worker is disabled
				// either way.
				m_worker.CancelAllTasks();
				m_worker.Enabled = false;
			}
			else
			{
				m_worker.Enabled = false;
			}
		}

		/// <summary>
		/// The Delete key uses the same removal as the Remove menu item, including the ping cancel.
		/// </summary>
		private void listView1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				Remove(sender, e);
			}
		}

		private void menuItemTasks_Click(object sender, System.EventArgs e)
		{
			m_frmTasks.Visible = !m_frmTasks.Visible;
		}

		/// <summary>
		/// Cancels all tasks when any are pending or running, and puts the status bar back to idle.
		/// </summary>
		private void menuItemAbort_Click(object sender, System.EventArgs e)
		{
			if (m_worker.Busy == false &&
				m_worker.CurrentTaskRunning == false)
			{
				MessageBox.Show(this, "No tasks are pending.");
				return;
			}
			m_worker.CancelAllTasks();
			statusBarPanel1.Text = "Ready";
			statusBarPanel1.Icon = m_iconArray[4];
			progressBar2.SendToBack();
		}

		private void menuItemAutoTask_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Activating a row opens configuration only when the first selected device is online.
		/// </summary>
		private void listView1_ItemActivate(object sender, System.EventArgs e)
		{
			Device device = (Device)listView1.SelectedItems[0].Tag;
			if (device.OnlineStatus != OnlineStatus.Online)
			{
				return;
			}
			Config(sender, e);
		}

		private void menuItemConfigure_Click(object sender, System.EventArgs e)
		{
			Config(sender, e);
		}

		private void group_OnStatus(object sender, StatusEventArgs e)
		{
		}

		private void group_OnProgress(object sender, ProgressEventArgs e)
		{
		}

		/// <summary>
		/// The group is cleared before the dialog opens. Invoke, unlike BeginInvoke, waits until
		/// StartConfig and its configure dialog return.
		/// </summary>
		private void m_worker_Complete(object sender, TaskEventArgs e)
		{
			if (e.Task == m_taskgroup)
			{
				m_taskgroup = null;
				Invoke(new TaskEventHandler(this.OnConfigure), new object[] { sender, e });
			}
		}

		/// <summary>
		/// Runs on the UI thread through Invoke and opens the configure dialog for the finished
		/// group.
		/// </summary>
		private void OnConfigure(object sender, TaskEventArgs e)
		{
			StartConfig((TaskGroup)e.Task);
		}

        /// <summary>
        /// Opens the options dialog on the shared finder; its changes are applied only on OK.
        /// </summary>
        private void menuItemToolsOptions_Click(object sender, System.EventArgs e)
		{
			XTool.FormOptions frmOptions = new XTool.FormOptions(m_finder);
			DialogResult result = frmOptions.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				frmOptions.CommitChanges();
			}
		}

		private void menuItemSupport_Click(object sender, System.EventArgs e)
		{
			Process.Start("http://www.lormerio.com/support");
		}
		
		private void process_Exited(object sender, System.EventArgs e)
		{
		}

		private void menuItemSearch_Click(object sender, System.EventArgs e)
		{
			Search(sender, e);
		}

		/// <summary>
		/// Function keys work anywhere in the window, since the designer sets KeyPreview. F7
		/// assigns only when the Assign menu item is enabled.
		/// </summary>
		private void Form1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				case Keys.F2:
					Process.Start("http://www.lormerio.com/support");
					break;
				case Keys.F3:
					menuItemAbort_Click(sender, e);
					break;
				case Keys.F4:
					Ping(sender, e);
					break;
				case Keys.F5:
					Search(sender, e);
					break;
				case Keys.F6:
					AddDevice(sender, e);
					break;
				case Keys.F7:
					if (menuItemAssign.Enabled)
					{
						Assign(sender, e);
					}
					break;
				case Keys.F8:
					menuItemRecover_Click(sender, e);
					break;
			}
		}

		/// <summary>
		/// Sends a reset to the device only when exactly one row is selected.
		/// </summary>
		private void menuItemReset_Click(object sender, System.EventArgs e)
		{
			Device selected = null;
			if (listView1.SelectedItems.Count == 1)
			{
				selected = (Device)listView1.SelectedItems[0].Tag;
				selected.SendResetCommand();
			}
		}

		/// <summary>
		/// Clears the cached culture data and shows the current culture, its parent and the UI
		/// culture, with LCIDs as four hex digits.
		/// </summary>
		private void menuItemLanguage_Click(object sender, System.EventArgs e)
		{
			System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
			System.Globalization.CultureInfo.CurrentUICulture.ClearCachedData();

			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo uiCulture = System.Globalization.CultureInfo.CurrentUICulture;
			MessageBox.Show(this, "CurrentCulture:\n   EnglishName\t= " + culture.EnglishName + 
										"\n   Name\t\t= " + culture.Name + 
										"\n   LCID\t\t= 0x" + culture.LCID.ToString("X4") +
										"\n\nCurrentCulture.Parent:\n   EnglishName\t= " + culture.Parent.EnglishName + 
										"\n   Name\t\t= " + culture.Parent.Name + 
										"\n   LCID\t\t= 0x" + culture.Parent.LCID.ToString("X4") +
										"\n\nCurrentUICulture:\n   EnglishName\t= " + uiCulture.EnglishName + 
										"\n   Name\t\t= " + uiCulture.Name + 
										"\n   LCID\t\t= 0x" + uiCulture.LCID.ToString("X4"), "Language Information");
		}
	}
}

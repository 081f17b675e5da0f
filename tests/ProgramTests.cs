using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Drawing.Printing;
using System.Windows.Forms;
using DeviceInstaller;
using Lormerio.Platforms;
using Xunit;
using CobOS = Lormerio.Platforms.CobOS;

namespace Lormerio.Tests
{
	// The program's jobs, run from the main window's handlers against the device stand-ins
	// (stubs/run-devices.sh: CobOS 127.0.0.2, XPort 127.0.0.3, Gordian 127.0.0.4, CobOS 127.0.1.2).
	[Collection("devices")]
	public class ProgramTests : IDisposable
	{
		readonly Form1 m_form;
		readonly TaskManager m_worker;
		readonly DeviceFinder m_finder;
		static readonly string s_devices = Environment.GetEnvironmentVariable("DEVICES_DIR") ?? "/tmp/lormerio-devices";

		public ProgramTests()
		{
			Ui.Start();
			m_form = new Form1();
			m_form.Show();
			m_worker = Ui.Get<TaskManager>(m_form, "m_worker");
			m_finder = Ui.Get<DeviceFinder>(m_form, "m_finder");
			Ui.Pump(200);
		}

		public void Dispose()
		{
			Ui.Answer = null;
			try
			{
				Assert.True(Ui.Pump(Idle, 30000));
				// the completions posted to the window run before it closes
				Ui.Pump(200);
			}
			finally
			{
				// a failed test leaves no worker, window or socket to the next one
				m_worker.Enabled = false;
				m_form.Dispose();
				Ui.Close(m_finder);
			}
		}

		ListView List { get { return Ui.Get<ListView>(m_form, "listView1"); } }

		bool Idle()
		{
			return !m_worker.Busy && !m_worker.CurrentTaskRunning;
		}

		void Handler(string name)
		{
			Ui.Call(m_form, name, m_form, EventArgs.Empty);
		}

		ListViewItem Row(string address)
		{
			return List.Items.Cast<ListViewItem>().FirstOrDefault(i => ((Device)i.Tag).Address.ToString() == address);
		}

		Device Select(string address)
		{
			List.SelectedItems.Clear();
			Row(address).Selected = true;
			Ui.Pump(100);
			return (Device)Row(address).Tag;
		}

		void Search(int rows = 4)
		{
			Handler("Search");
			Assert.True(Ui.Pump(() => Idle() && List.Items.Count >= rows, 15000));
			Ui.Pump(200);
		}

		[Fact]
		public void StartShowsMenusToolbarListAndReadyStatus()
		{
			Assert.Empty(Ui.Messages);
			Assert.Equal("Ready", Ui.Get<StatusBarPanel>(m_form, "statusBarPanel1").Text);
			Assert.Equal(8, Ui.Get<ToolBar>(m_form, "toolBar1").Buttons.Count);
			Assert.Equal(6, List.Columns.Count);
			Assert.True(Ui.Get<MainMenu>(m_form, "mainMenu2").MenuItems.Count >= 5);
			Assert.Equal("127.0.0.1", m_finder.NetworkInterface.Address.ToString());
		}

		[Fact]
		public void SearchListsDevicesMarksConflictsAndDropsLostOnes()
		{
			Lormerio.Platforms.CobOS.Device gone = new Lormerio.Platforms.CobOS.Device(IPAddress.Parse("127.0.0.99"), LibraryTests.Reply("A1"), m_finder);
			Ui.Call(m_form, "UpdateDevice", gone, true);
			IPAddress mask = m_finder.NetworkInterface.m_subnetMask;
			m_finder.NetworkInterface.m_subnetMask = IPAddress.Parse("255.255.255.0");
			try
			{
				Search();
			}
			finally
			{
				m_finder.NetworkInterface.m_subnetMask = mask;
			}

			Assert.Equal(4, List.Items.Count);
			Assert.Equal(new[] { "CoBox", "127.0.0.2", "00-20-4A-00-00-02", "Found" },
				new[] { 0, 3, 4, 5 }.Select(i => Row("127.0.0.2").SubItems[i].Text).ToArray());
			Assert.IsType<CobOS.XPort.XPortDevice>(Row("127.0.0.3").Tag);
			Assert.IsType<Lormerio.Platforms.Gordian.Device>(Row("127.0.0.4").Tag);
			Assert.Equal(System.Drawing.Color.Red, Row("127.0.1.2").ForeColor);
			Assert.Equal(System.Drawing.Color.Black, Row("127.0.0.2").ForeColor);
			Assert.True(Ui.SawMessage("The devices marked in red"));

			Assert.Same(Row("127.0.0.2"), m_form.FindItemByIPAddress(IPAddress.Parse("127.0.0.2")));
			m_finder.NetworkInterface.m_subnetMask = IPAddress.Parse("255.255.255.254");
			try
			{
				// a refresh that finds nothing, as while a device reboots, keeps the rows
				m_worker.AddTask(new TaskSearch(m_finder, false));
				Assert.True(Ui.Pump(Idle, 15000));
				Assert.False(Ui.SawMessage("No devices were found.", 500));
				Assert.Equal(4, List.Items.Count);
				Handler("Search");
				Assert.True(Ui.SawMessage("No devices were found."));
			}
			finally
			{
				m_finder.NetworkInterface.m_subnetMask = mask;
			}
			Assert.Empty(List.Items);
		}

		[Fact]
		public void AddDeviceAddsAnsweringAddressAndRefusesOthers()
		{
			int step = 0;
			string[] texts = { "127.0.0.3", "127.0.0.9" };
			Ui.Answer = f => f.BeginInvoke((Action)(() => { ((FormAddDevice)f).textBox1.Text = texts[step++]; Ui.Click(f, "buttonOK"); }));
			Handler("AddDevice");
			Assert.True(Ui.Pump(() => Row("127.0.0.3") != null));
			Handler("AddDevice");
			Assert.True(Ui.SawMessage("No device was found at address 127.0.0.9"));

			step = 0;
			Ui.Answer = f =>
			{
				if (step++ == 0)
				{
					((FormAddDevice)f).textBox1.Text = "not an address";
					Ui.Click(f, "buttonOK");
				}
				else
				{
					f.DialogResult = DialogResult.Cancel;
				}
			};
			Handler("AddDevice");
			Assert.True(Ui.SawMessage("\"not an address\" is not a valid IP address."));
			Assert.Single(List.Items);
		}

		static void Assign(DeviceFinder finder, string hardware, string address)
		{
			new TaskAssign(finder, hardware, IPAddress.Parse(address)).Run();
			System.Threading.Thread.Sleep(300);
		}

		[Fact]
		public void AssignMovesTheDeviceAndItsRowFollows()
		{
			Search();
			Device xport = Select("127.0.0.3");
			Ui.Answer = f =>
			{
				Ui.Get<TextBox>(f, "textBoxIPAddress").Text = "127.0.0.13";
				Ui.Click(f, "buttonOK");
			};
			try
			{
				Ui.Call(m_form, "Form1_KeyDown", m_form, new KeyEventArgs(Keys.F7));
				Assert.True(Ui.Pump(() => Row("127.0.0.13") != null, 20000));
				Assert.Null(Row("127.0.0.3"));
				Assert.NotNull(m_finder.FindDevice(IPAddress.Parse("127.0.0.13")));
			}
			finally
			{
				Assign(m_finder, xport.HardwareAddress, "127.0.0.3");
			}
		}

		[Fact]
		public void ConfigureChangesNameAndPortOfTheDevice()
		{
			Search();
			Device cobos = Select("127.0.0.2");
			int baud = 0;
			Ui.Answer = f =>
			{
				if (f is XTool.FormConfigure)
				{
					if (baud == 0)
					{
						Ui.Get<TextBox>(f, "textBoxName").Text = "Lab bench";
						Ui.Get<TextBox>(f, "textBoxGroup").Text = "Tests";
						Ui.Get<TabControl>(f, "tabControl1").SelectedTab = Ui.Get<TabPage>(f, "tabPagePorts");
						ListView ports = Ui.Get<ListView>(f, "listViewPorts");
						ports.Items[0].Selected = true;
						baud = 1;
						Ui.Call(f, "ShowPortProperties");
					}
					else
					{
						Ui.Click(f, "buttonApply");
						f.DialogResult = DialogResult.OK;
					}
				}
				else if (f is XTool.FormPort)
				{
					((CobOS.Port)Ui.Get<PropertyGrid>(f, "propertyGrid1").SelectedObject).BaudRate = Lormerio.IO.BaudRate._57600;
					Ui.Click(f, "buttonOK");
				}
			};
			Handler("Config");
			// the dialog configures the devices chosen, whatever is selected while it opens
			Select("127.0.0.3");
			Assert.True(Ui.Pump(() => baud == 1 && Row("127.0.0.2").SubItems[1].Text == "Lab bench", 20000));
			Assert.Equal("Tests", Row("127.0.0.2").SubItems[2].Text);
			Assert.True(Ui.Pump(Idle, 30000));

			CobOS.Device check = (CobOS.Device)m_finder.FindDevice(IPAddress.Parse("127.0.0.2"));
			check.GetConfiguration();
			Assert.Equal(Lormerio.IO.BaudRate._57600, check.Ports[0].BaudRate);
			Assert.Equal("Lab bench", check.Name);
			Search();
			Assert.Equal("Lab bench", Row("127.0.0.2").SubItems[1].Text);

			check.Ports[0].BaudRate = Lormerio.IO.BaudRate._9600;
			Assert.Equal(10, check.SetConfiguration());
		}

		[Fact]
		public void UpgradeSendsFirmwareAndWebPagesToTheDevice()
		{
			Search();
			Select("127.0.0.2");
			string rom = Path.GetTempFileName();
			File.WriteAllBytes(rom, Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray());
			string tftp = Path.Combine(s_devices, "tftp");
			File.Delete(Path.Combine(tftp, "ROM"));
			Ui.Answer = f =>
			{
				CobOS.Configuration configuration = Ui.Get<CobOS.Configuration>(f, "m_configuration");
				configuration.Firmware = rom;
				configuration.m_webCOB.WebPage2 = rom;
				Ui.Click(f, "buttonFinish");
				f.DialogResult = DialogResult.OK;
			};
			Handler("Files");
			Assert.True(Ui.Pump(() => File.Exists(Path.Combine(tftp, "ROM")) && Idle(), 30000));
			Assert.Equal(File.ReadAllBytes(rom), File.ReadAllBytes(Path.Combine(tftp, "ROM")));
			Assert.Equal(File.ReadAllBytes(rom), File.ReadAllBytes(Path.Combine(tftp, "WEB2")));
		}

		[Fact]
		public void TelnetStartsTheClientOnTheDevicesPort()
		{
			Search();
			Select("127.0.0.2");
			string log = Path.Combine(s_devices, "telnet-exe.log");
			File.Delete(log);
			string shown = null;
			Ui.Answer = f =>
			{
				shown = ((FormTelnet)f).textBoxIPAddress.Text + " " + ((FormTelnet)f).textBoxPort.Text;
				f.DialogResult = DialogResult.OK;
			};
			Handler("Telnet");
			Assert.Equal("127.0.0.2 9999", shown);
			Assert.True(Ui.Pump(() => File.Exists(log), 5000));
			Assert.Contains("telnet.exe 127.0.0.2 9999", File.ReadAllText(log));
		}

		[Fact]
		public void ManageBuildsTheDevicesWebAddress()
		{
			Ui.Answer = f =>
			{
				((FormManage)f).textBox1.Text = "127.0.0.2";
				Ui.Click(f, "buttonOK");
				f.DialogResult = DialogResult.OK;
			};
			// Mono here has no way to open a browser, so starting the URL fails after it is built.
			Assert.Throws<System.ComponentModel.Win32Exception>(() => Handler("ShowWebPage"));
			Assert.Contains("00-20-4A-00-00-02", new WebClient().DownloadString("http://127.0.0.2/"));
		}

		[Fact]
		public void PingAndRecoverFromTheirKeys()
		{
			string result = null;
			Ui.Answer = f =>
			{
				((FormPing)f).textBoxIPAddress.Text = "127.255.255.255";
				Ui.Click(f, "buttonPing");
				string silent = Ui.Get<Label>(f, "labelResult").Text;
				((FormPing)f).textBoxIPAddress.Text = "127.0.0.2";
				Ui.Click(f, "buttonPing");
				result = silent + " / " + Ui.Get<Label>(f, "labelResult").Text;
				f.DialogResult = DialogResult.Cancel;
			};
			Ui.Call(m_form, "Form1_KeyDown", m_form, new KeyEventArgs(Keys.F4));
			Assert.Equal("127.255.255.255 did not reply. / 127.0.0.2 replied.", result);

			string rom = Path.GetTempFileName();
			File.WriteAllBytes(rom, Enumerable.Range(0, 1500).Select(i => (byte)(i * 3)).ToArray());
			Ui.Answer = f =>
			{
				FormRecover recover = (FormRecover)f;
				recover.comboBoxPort.SelectedIndex = 0;
				recover.comboBoxModel.SelectedIndex = 2;
				recover.textBoxFile.Text = rom;
				Ui.Click(f, "buttonOK");
			};
			Ui.Call(m_form, "Form1_KeyDown", m_form, new KeyEventArgs(Keys.F8));
			Assert.True(Ui.SawMessage("The firmware was successfully transferred to the device.", 60000));
			Assert.True(Ui.Pump(() => File.Exists(Path.Combine(s_devices, "received.img")), 5000));
			byte[] image = File.ReadAllBytes(Path.Combine(s_devices, "received.img"));
			Assert.Equal(File.ReadAllBytes(rom), image.Take(1500).ToArray());
		}

		[Fact]
		public void OptionsKeepTheChosenInterface()
		{
			Ui.Answer = f =>
			{
				ListBox list = Ui.Get<ListBox>(f, "listBoxInterfaces");
				list.SelectedItem = list.Items.Cast<Lormerio.Platforms.NetworkInterface>().First(i => i.Address.ToString() == "127.0.0.1");
				Ui.Click(f, "buttonOK");
				f.DialogResult = DialogResult.OK;
			};
			Handler("menuItemToolsOptions_Click");

			DeviceFinder next = new DeviceFinder();
			Assert.True(next.SetNetworkInterfaceFromRegistry());
			Assert.Equal("127.0.0.1", next.NetworkInterface.Address.ToString());
		}

		[Fact]
		public void ConnectWizardPointsThePortAtTheHost()
		{
			// The first Finish has no host: it is refused and the wizard, still open, is answered again.
			bool refused = false;
			Ui.Answer = f =>
			{
				if (!refused)
				{
					refused = true;
					Ui.Click(f, "buttonSearch");
					ListBox devices = Ui.Get<ListBox>(f, "listBoxDevices");
					devices.SelectedIndex = devices.Items.Cast<string>().ToList().FindIndex(d => d.StartsWith("127.0.0.3 "));
					Ui.Click(f, "buttonFinish");
					return;
				}
				Ui.Get<TextBox>(f, "textBoxHost").Text = "127.0.0.5";
				Ui.Get<TextBox>(f, "textBoxPort").Text = "10002";
				Ui.Click(f, "buttonFinish");
			};
			Handler("Connect");
			Assert.True(Ui.Pump(Idle, 30000));
			Assert.True(Ui.SawMessage("The remote host must be an IP address"));

			CobOS.Device check = (CobOS.Device)m_finder.FindDevice(IPAddress.Parse("127.0.0.3"));
			check.GetConfiguration();
			Assert.Equal("127.0.0.5", check.Ports[0].RemoteHost.ToString());
			Assert.Equal(10002, check.Ports[0].RemotePort);
		}

		[Fact]
		public void FileCommandsAndExitPrompts()
		{
			Handler("menuItemFilePrint_Click");
			Assert.True(Ui.SawMessage("There are no devices to print."));
			Search();
			string path = Path.GetTempFileName();
			Ui.Set(m_form, "m_filepath", path);
			Handler("menuItemFileSave_Click");
			string[] lines = File.ReadAllLines(path);
			Assert.Equal(4, lines.Length);
			Assert.Contains(lines, l => l.StartsWith("\"127.0.0.2\",\"00-20-4A-00-00-02\","));

			Handler("menuItemFileNew_Click");
			Assert.Empty(List.Items);
			Ui.Call(m_form, "LoadFile", path);
			Assert.True(Ui.Pump(() => List.Items.Count == 4 && Idle(), 20000));

			((Device)Row("127.0.0.2").Tag).Gateway = IPAddress.Parse("127.0.0.254");
			m_worker.AddTask(new TaskWait(3));
			Ui.MessageAnswer = text => text.StartsWith("Changes have been made") ? DialogResult.OK : DialogResult.Cancel;
			System.ComponentModel.CancelEventArgs closing = new System.ComponentModel.CancelEventArgs();
			Ui.Call(m_form, "Form1_Closing", m_form, closing);
			Assert.True(closing.Cancel);
			Assert.True(Ui.SawMessage("Changes have been made but not committed to devices."));
			Assert.True(Ui.SawMessage("There are background tasks still occuring."));

		}

		[Fact]
		public void PrintWritesTheDeviceListToThePrinter()
		{
			Search();
			string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
			string[] before = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
			Ui.Answer = f => f.DialogResult = DialogResult.OK;
			Handler("menuItemFilePrint_Click");
			string text = "";
			Assert.True(Ui.Pump(() =>
			{
				string pdf = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").Except(before).FirstOrDefault() : null;
				text = pdf == null ? "" : PdfText(pdf);
				return text.Contains("127.0.1.2");
			}, 30000));
			foreach (string address in new[] { "127.0.0.2", "127.0.0.3", "127.0.0.4" })
				Assert.Contains(address, text);
			Assert.Empty(Ui.Messages);
		}

		static string PdfText(string pdf)
		{
			var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
			string text = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return text;
		}

		[Fact]
		public void PrintPreviewDrawsTheDeviceRows()
		{
			Search();
			int lines = 0;
			Ui.Answer = f =>
			{
				// the preview's page, drawn in hundredths of an inch: the lines of text inside the frame
				PreviewPageInfo[] pages = Ui.Get<PreviewPageInfo[]>(((PrintPreviewDialog)f).PrintPreviewControl, "page_infos");
				if (pages == null)
					return;
				System.Drawing.Bitmap page = (System.Drawing.Bitmap)pages[0].Image;
				bool inLine = false;
				for (int y = 60; y < 400; y++)
				{
					bool ink = false;
					for (int x = 60; x < page.Width - 60 && !ink; x++)
						ink = page.GetPixel(x, y).GetBrightness() < 0.5f;
					if (ink && !inLine)
						lines++;
					inLine = ink;
				}
				f.DialogResult = DialogResult.Cancel;
			};
			Handler("menuItemPrintPreview_Click");
			Assert.Empty(Ui.Messages);
			// the column headers and one line a device
			Assert.Equal(1 + List.Items.Count, lines);
		}

		[Fact]
		public void EditAndViewCommands()
		{
			Search();
			Handler("menuItemSelectAll_Click");
			Assert.Equal(4, List.SelectedItems.Count);
			Handler("menuItemSelectNone_Click");
			Assert.Empty(List.SelectedItems);

			Ui.Call(m_form, "listView1_ColumnClick", List, new ColumnClickEventArgs(3));
			Assert.Equal("127.0.0.2", List.Items[0].SubItems[3].Text);
			Ui.Call(m_form, "listView1_ColumnClick", List, new ColumnClickEventArgs(3));
			Assert.Equal("127.0.1.2", List.Items[0].SubItems[3].Text);

			Handler("menuItemViewIcons_Click");
			Assert.Equal(View.LargeIcon, List.View);
			Handler("menuItemViewDetails_Click");
			Assert.Equal(View.Details, List.View);

			Select("127.0.0.4");
			Handler("Remove");
			Assert.Null(Row("127.0.0.4"));
			Select("127.0.0.3");
			Ui.Call(m_form, "listView1_KeyPress", List, new KeyPressEventArgs('.'));
			Assert.Null(Row("127.0.0.3"));
		}

		[Fact]
		public void CancelResetAboutLanguageAndHelp()
		{
			Handler("menuItemAbort_Click");
			Assert.True(Ui.SawMessage("No tasks are pending."));
			m_worker.AddTask(new TaskWait(5));
			m_worker.AddTask(new TaskWait(5));
			Assert.True(Ui.Pump(() => m_worker.CurrentTaskRunning, 2000));
			Ui.Call(m_form, "Form1_KeyDown", m_form, new KeyEventArgs(Keys.F3));
			Assert.True(Ui.SawMessage("task(s) were cancelled."));
			Assert.True(Idle());

			Search();
			Select("127.0.0.2");
			string log = Path.Combine(s_devices, "devices.log");
			int before = File.ReadAllLines(log).Length;
			Handler("menuItemReset_Click");
			Assert.True(Ui.Pump(() => File.ReadAllLines(log).Skip(before).Any(l => l.Contains("reset")), 3000));

			bool about = false;
			Ui.Answer = f => { about = f is FormAbout; f.DialogResult = DialogResult.OK; };
			Handler("menuItemAbout_Click");
			Assert.True(about);
			Handler("menuItemLanguage_Click");
			Assert.True(Ui.SawMessage("CurrentCulture:"));
			Handler("menuItemHelpContents_Click");
			Assert.True(Ui.SawMessage("The help file was not found"));
			Handler("menuItemHelpReleaseNotes_Click");
			Assert.True(Ui.SawMessage("The release notes file was not found."));
		}
	}
}

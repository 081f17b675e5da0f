namespace DeviceInstaller
{
	using System;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// Asks for the serial port, the device model and the firmware file of a recovery. Form1
	/// keeps one instance and reads the three controls after OK.
	/// </summary>
	public class FormRecover : Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		internal System.Windows.Forms.ComboBox comboBoxPort;
		internal System.Windows.Forms.ComboBox comboBoxModel;
		internal System.Windows.Forms.TextBox textBoxFile;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public FormRecover()
		{
			InitializeComponent();
			// Form1 reads the port number from "COM<n>". Its model index rules: 0-3 are Flash
			// models, and 1 and 3 run at 57600 baud.
			comboBoxPort.Items.AddRange( new object[] { "COM1", "COM2", "COM3", "COM4" } );
			comboBoxPort.SelectedIndex = 0;
			comboBoxModel.Items.AddRange( new object[] { "XPort", "CoBox", "WiPort", "Micro" } );
			comboBoxModel.SelectedIndex = 0;
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBoxPort = new System.Windows.Forms.ComboBox();
			this.comboBoxModel = new System.Windows.Forms.ComboBox();
			this.textBoxFile = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.Text = "Serial port:";
			// 
			// comboBoxPort
			// 
			this.comboBoxPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPort.Location = new System.Drawing.Point(96, 12);
			this.comboBoxPort.Size = new System.Drawing.Size(96, 21);
			this.comboBoxPort.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 48);
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.Text = "Model:";
			// 
			// comboBoxModel
			// 
			this.comboBoxModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxModel.Location = new System.Drawing.Point(96, 44);
			this.comboBoxModel.Size = new System.Drawing.Size(160, 21);
			this.comboBoxModel.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 80);
			this.label3.Size = new System.Drawing.Size(80, 16);
			this.label3.Text = "Firmware file:";
			// 
			// textBoxFile
			// 
			this.textBoxFile.Location = new System.Drawing.Point(96, 76);
			this.textBoxFile.Size = new System.Drawing.Size(200, 20);
			this.textBoxFile.TabIndex = 2;
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(304, 75);
			this.buttonBrowse.Size = new System.Drawing.Size(72, 23);
			this.buttonBrowse.TabIndex = 3;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(224, 116);
			this.buttonOK.Size = new System.Drawing.Size(72, 23);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(304, 116);
			this.buttonCancel.Size = new System.Drawing.Size(72, 23);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormRecover
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(384, 148);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.label1, this.comboBoxPort, this.label2, this.comboBoxModel,
				this.label3, this.textBoxFile, this.buttonBrowse, this.buttonOK, this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormRecover";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Recover Firmware";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Form1 shows the same instance each time. Mono keeps the last DialogResult, so closing
		/// the window would return the previous OK; it is cleared whenever the form is shown.
		/// </summary>
		protected override void OnVisibleChanged( EventArgs e )
		{
			if( Visible )
			{
				DialogResult = DialogResult.None;
			}
			base.OnVisibleChanged( e );
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Firmware files (*.rom;*.sdb)|*.rom;*.sdb|All files (*.*)|*.*";
			dialog.FileName = textBoxFile.Text;
			if( dialog.ShowDialog( this ) == DialogResult.OK )
			{
				textBoxFile.Text = dialog.FileName;
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// The recovery task opens the file only when it runs, so a missing file is refused
			// here. The result is set only here: under Mono a result set by the button closes the
			// dialog even when it is put back to None.
			if( File.Exists( textBoxFile.Text ) )
			{
				DialogResult = DialogResult.OK;
				return;
			}
			MessageBox.Show( this, "The firmware file \"" + textBoxFile.Text + "\" was not found.", Text );
			textBoxFile.Focus();
		}
	}
}

/*
 * Fills a list box with the finder's interfaces and selects its current one. The choice reaches
 * the finder only through CommitChanges, which the form never calls itself; OK and Cancel only
 * close it with their DialogResult.
 */
namespace XTool
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Lormerio.Platforms;

	/// <summary>
	/// The Options dialog: chooses the network interface that searches use.
	/// </summary>
	public class FormOptions : Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox listBoxInterfaces;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		private DeviceFinder	m_finder;

		/// <summary>
		/// Lists the finder's interfaces with its current one selected.
		/// </summary>
		public FormOptions( DeviceFinder finder )
		{
			InitializeComponent();

			m_finder = finder;
			listBoxInterfaces.Items.AddRange( finder.InterfaceList );
			if( finder.NetworkInterface != null )
			{
				// An interface not among the listed items leaves nothing selected, and
				// CommitChanges then keeps the finder's interface.
				listBoxInterfaces.SelectedItem = finder.NetworkInterface;
			}
		}

		/// <summary>
		/// Makes the chosen interface the finder's; its setter keeps the choice in the registry.
		/// Nothing changes when no interface is chosen.
		/// </summary>
		public void CommitChanges()
		{
			NetworkInterface chosen = (NetworkInterface)listBoxInterfaces.SelectedItem;
			if( chosen != null )
			{
				m_finder.NetworkInterface = chosen;
			}
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.listBoxInterfaces = new System.Windows.Forms.ListBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(384, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Network adapter used to search for devices:";
			// 
			// listBoxInterfaces
			// 
			this.listBoxInterfaces.HorizontalScrollbar = true;
			this.listBoxInterfaces.IntegralHeight = false;
			this.listBoxInterfaces.Location = new System.Drawing.Point(8, 28);
			this.listBoxInterfaces.Name = "listBoxInterfaces";
			this.listBoxInterfaces.Size = new System.Drawing.Size(384, 120);
			this.listBoxInterfaces.TabIndex = 1;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOK.Location = new System.Drawing.Point(232, 160);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(320, 160);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormOptions
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(400, 192);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label1,
																		  this.listBoxInterfaces,
																		  this.buttonOK,
																		  this.buttonCancel});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.ResumeLayout(false);
		}
	} // FormOptions

}

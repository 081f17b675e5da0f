namespace XTool
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;
	using Lormerio.Platforms;
	using CobOS = Lormerio.Platforms.CobOS;

	/// <summary>
	/// The Port Properties dialog: a property grid over one or more CobOS ports.
	/// </summary>
	public class FormPort : Form
	{
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		// Entries of { object, FieldInfo, value } taken before any edit, so Cancel can undo them.
		private ArrayList	m_saved = new ArrayList();

		/// <summary>
		/// The grid edits the ports themselves, so after OK they already hold the new settings.
		/// </summary>
		/// <param name="ports">The CobOS.Port objects to edit</param>
		/// <param name="device">The ports' device, or null when they come from several devices</param>
		public FormPort( object[] ports, Device device )
		{
			InitializeComponent();

			foreach( object port in ports )
			{
				Save( port );
			}
			if( device != null )
			{
				Text = "Port Properties - " + device.Address;
			}
			propertyGrid1.SelectedObjects = ports;
		}

		/// <summary>
		/// Keeps every field of the object, and of the flush settings it holds.
		/// </summary>
		private void Save( object obj )
		{
			foreach( FieldInfo field in obj.GetType().GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic ) )
			{
				object value = field.GetValue( obj );
				m_saved.Add( new object[] { obj, field, value } );
				if( value is CobOS.FlushSettings )
				{
					Save( value );
				}
			}
		}

		private void InitializeComponent()
		{
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.HelpVisible = true;
			this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid1.Location = new System.Drawing.Point(8, 8);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGrid1.Size = new System.Drawing.Size(376, 400);
			this.propertyGrid1.TabIndex = 0;
			this.propertyGrid1.ToolbarVisible = false;
			this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOK.Location = new System.Drawing.Point(224, 416);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(312, 416);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormPort
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(392, 448);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.propertyGrid1,
																		  this.buttonOK,
																		  this.buttonCancel});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormPort";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Port Properties";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormPort_FormClosed);
			this.ResumeLayout(false);
		}

		private void propertyGrid1_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// Which settings are read-only depends on the others, so the grid is rebuilt.
			propertyGrid1.Refresh();
		}

		private void FormPort_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			// Anything but OK (Cancel, Esc, the close box) puts the ports back as they were.
			if( DialogResult != DialogResult.OK )
			{
				foreach( object[] entry in m_saved )
				{
					((FieldInfo)entry[1]).SetValue( entry[0], entry[2] );
				}
			}
		}
	} // FormPort

}

namespace DeviceInstaller
{
	using System.Windows.Forms;

	/// <summary>
	/// The task list window. Form1 only keeps a field of it and toggles its Visible property.
	/// </summary>
	public class FormTasks : Form
	{
		public FormTasks()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.ClientSize = new System.Drawing.Size(400, 240);
			this.Name = "FormTasks";
			this.ShowInTaskbar = false;
			this.Text = "Tasks";
		}
	}
}

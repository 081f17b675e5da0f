/*
 * Describes the firmware and web-page settings of a CobOS device for a property grid. Three
 * file-name editors set the filter of the open dialog for ROM, COB and executable files. Each
 * Archive class holds the paths for one web-page format. Configuration owns one instance of each
 * and points Format at the chosen one, COB by default. FileArchiveTypeConverter offers the COB and
 * directory instances as a fixed drop-down list and maps the picked text back to one of those same
 * objects.
 */
namespace Lormerio.Platforms.CobOS
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms.Design;
	using Lormerio.UI;

	/// <summary>
	/// These editors only set the filter of the dialog the base FileNameEditor shows; each filter
	/// pairs a label with a pattern, separated by '|'.
	/// </summary>
	public class FileNameEditorROM : FileNameEditor
	{
		protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
		{
			openFileDialog.Filter = "Firmware Files (*.ROM)|*.ROM|All files (*.*)|*.*";
		}
	}

	public class FileNameEditorCOB : FileNameEditor
	{
		protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
		{
			openFileDialog.Filter = "COB Files (*.COB)|*.COB|All files (*.*)|*.*";
		}
	}

	public class FileNameEditorEXE : FileNameEditor
	{
		protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
		{
			openFileDialog.Filter = "Applications (*.exe)|*.EXE|All files (*.*)|*.*";
		}
	}

	[Serializable]
	public class FileArchiveTypeConverter : ExpandableObjectConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Only the COB and directory instances are listed, so the .NET archive cannot be picked
		/// here; exclusive values stop free text from being typed.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			Configuration c = (Configuration)context.Instance;
			IFileArchive [] array = new IFileArchive[] {
				c.m_webCOB,
				c.m_webDirectory
			};
			return new StandardValuesCollection(array);
		}

		/// <summary>
		/// Any source type is accepted, but ConvertFrom casts the value to string.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
		{
			return true;
		}

		public override Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object val)
		{
			Configuration c = (Configuration)context.Instance;

			string valueString = (string)val;
			
			// Only the first letter is checked: "Directory", the ToString of ArchiveDirectory,
			// selects the directory instance, and any other text, such as "COB Archives", selects
			// the COB instance.
			if(valueString[0] == 'D')
				return c.m_webDirectory;

			return c.m_webCOB;
		}
	}

	public class ArchiveNET : IFileArchive
	{
		public string m_exe;

		/// <summary>
		/// ToString supplies the text shown in the drop-down, which ConvertFrom reads back by its
		/// first letter.
		/// </summary>
		public override string ToString()
		{
			return ".NET Application";
		}

		[DescriptionAttribute("The .NET Application executable.")]
		[EditorAttribute(typeof(FileNameEditorEXE), typeof(System.Drawing.Design.UITypeEditor))]
		[CategoryAttribute("Application")]
		public string File
		{
			get { return m_exe; }
			set { m_exe = value; }
		}
	}

	public class ArchiveDirectory : IFileArchive
	{
		public string m_directory;
		
		public override string ToString()
		{
			return "Directory";
		}

		[DescriptionAttribute("Directory of web pages to transfer.")]
		[EditorAttribute(typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[CategoryAttribute("Web Pages")]
		public string Directory
		{
			get { return m_directory; }
			set { m_directory = value; }
		}
	}

	/// <summary>
	/// Six separate slots, each with a COB file picker, hold the web-page packages.
	/// </summary>
	public class ArchiveCOB : IFileArchive
	{
		string  m_Webpage1;
		string  m_Webpage2;
		string  m_Webpage3;
		string  m_Webpage4;
		string  m_Webpage5;
		string  m_Webpage6;

		public override string ToString()
		{
			return "COB Archives";
		}

		[DescriptionAttribute("Package of web pages (COB Files)")]
		[EditorAttribute(typeof(FileNameEditorCOB), typeof(System.Drawing.Design.UITypeEditor))]
		[CategoryAttribute("Web Pages")]
		public string WebPage1
		{
			get { return m_Webpage1; }
			set { m_Webpage1 = value; }
        }

		[DescriptionAttribute("Package of web pages (COB Files)")]
		[EditorAttribute(typeof(FileNameEditorCOB), typeof(System.Drawing.Design.UITypeEditor))]
		[CategoryAttribute("Web Pages")]
		public string WebPage2
		{
			get { return m_Webpage2; }
			set { m_Webpage2 = value; }
        }

		[DescriptionAttribute("Package of web pages (COB Files)")]
		[EditorAttribute(typeof(FileNameEditorCOB), typeof(System.Drawing.Design.UITypeEditor))]
		[CategoryAttribute("Web Pages")]
		public string WebPage3
		{
			get { return m_Webpage3; }
			set { m_Webpage3 = value; }
        }

		[DescriptionAttribute("Package of web pages (COB Files)")]
		[EditorAttribute(typeof(FileNameEditorCOB), typeof(System.Drawing.Design.UITypeEditor))]
		[CategoryAttribute("Web Pages")]
		public string WebPage4
		{
			get { return m_Webpage4; }
			set { m_Webpage4 = value; }
        }

		[DescriptionAttribute("Package of web pages (COB Files)")]
		[EditorAttribute(typeof(FileNameEditorCOB), typeof(System.Drawing.Design.UITypeEditor))]
		[CategoryAttribute("Web Pages")]
		public string WebPage5
		{
			get { return m_Webpage5; }
			set { m_Webpage5 = value; }
        }

		[DescriptionAttribute("Package of web pages (COB Files)")]
		[EditorAttribute(typeof(FileNameEditorCOB), typeof(System.Drawing.Design.UITypeEditor))]
		[CategoryAttribute("Web Pages")]
		public string WebPage6
		{
			get { return m_Webpage6; }
			set { m_Webpage6 = value; }
        }
	}

	public class Configuration
	{
		string      m_Firmware;
		public IFileArchive    m_webFormat;

		public ArchiveDirectory   m_webDirectory;
		public ArchiveCOB         m_webCOB;
        public ArchiveNET   m_webNET;

		/// <summary>
		/// All three archives are created up front, so the converter always has existing objects to
		/// return and a chosen format keeps its paths when the user switches away and back.
		/// </summary>
		public Configuration()
		{
			m_webDirectory = new ArchiveDirectory();
			m_webCOB = new ArchiveCOB();
            m_webNET = new ArchiveNET();
			m_webFormat = m_webCOB;
		}

		[DescriptionAttribute("Firmware file consisting of the ROM image.")]
		[EditorAttribute(typeof(FileNameEditorROM), typeof(System.Drawing.Design.UITypeEditor))]
		[CategoryAttribute("Firmware")]
		public string Firmware
		{
			set { m_Firmware = value; }
			get { return m_Firmware; }
		}

		[DescriptionAttribute("Whether to transfer raw files or COB archives.")]
		[TypeConverter(typeof(FileArchiveTypeConverter))]
		[CategoryAttribute("File Format")]
		public IFileArchive Format
		{
		    get { return m_webFormat; }
			set { m_webFormat = value; }
		}
	}

}

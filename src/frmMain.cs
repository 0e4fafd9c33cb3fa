/*
 * Main window of a disassembler front end: the user picks a ROM, optionally a text file of extra
 * labels, then starts disassembly. Picking a ROM creates a clsNes bound to this form and stores
 * the file path in it. The labels button and the Disassemble button both act on that instance.
 * Disassemble stays disabled until a ROM has been chosen.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Media;

namespace SmartRENES
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabMain;
		private System.Windows.Forms.TabPage tabPageInput;
		private System.Windows.Forms.TabPage tabPageOutput;
		private System.Windows.Forms.Button btnDisassemble;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnLoadCartridge;
		private System.Windows.Forms.Button btnLoadJMPTableFile;
		private System.Windows.Forms.Label lblLoadCartridge;
		private System.Windows.Forms.Label lblLoadJMPTable;
		private string strApplicationTitle;
		private System.Windows.Forms.PictureBox bmpPicture;
		public System.Windows.Forms.CheckBox cbCHRDumping;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.ComboBox cbSizes;
		private System.Windows.Forms.GroupBox gbCHR;
		private System.Windows.Forms.GroupBox gbGeneral;
		public System.Windows.Forms.CheckBox cbDumpCartInfo;
		private System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.CheckBox cbMultipleFiles;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel3;
		public System.Windows.Forms.RadioButton rbHex;
		public System.Windows.Forms.RadioButton rbBin;
		private System.Windows.Forms.StatusBar sbStatus;
		private System.Windows.Forms.StatusBarPanel sbText;
		private System.Windows.Forms.StatusBarPanel sbBar;
		/// <summary>
		/// Null until a ROM is chosen; each successful choice replaces it with a new clsNes, so a
		/// labels file set on the old instance is not carried over.
		/// </summary>
		private clsNes Disassembler;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmMain()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new frmMain());
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// With no disassembler and a disabled Disassemble button at start, disassembly can
			// only begin after a cartridge has been picked.
			Disassembler = null;
			strApplicationTitle = "SmartRENES - Another Interactive Disassembler";
			this.Text = strApplicationTitle;
			btnDisassemble.Enabled = false;
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnLoadCartridge_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Title = "Select ROM...";
			ofd.AddExtension = true;
			ofd.DefaultExt = ".nes";
			ofd.Filter = "iNES Format (*.nes) |*.nes|SPC Music (*.spc)|*.spc";
			ofd.CheckFileExists = true;
			ofd.ShowDialog();
			// A new dialog starts with an empty FileName, so an empty name here means nothing was
			// chosen, and the current disassembler, title and button state stay unchanged.
			if (ofd.FileName == "")
			{
				ofd.Dispose();
				return;
			}

			// The form itself is handed to clsNes, so its public option controls are reachable
			// through that reference.
			Disassembler = new clsNes(this);
			Disassembler.WorkingFile = ofd.FileName;
            ofd.Dispose();
			strApplicationTitle = "SmartRENES - Working on [" + ofd.FileName + "]";
			this.Text = strApplicationTitle;
			btnDisassemble.Enabled = true;
			sbStatus.Panels[0].Text = "File loaded successfully.";
		}

		private void btnDisassemble_Click(object sender, System.EventArgs e)
		{

			// Without a disassembler or with an empty working file, the click does nothing.
			if (Disassembler != null && Disassembler.WorkingFile != "")
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				sbStatus.Panels[0].Text = "Initializing...";
                
				// Each click runs LoadFile and then Disassemble in that order, and the status text
				// set between them shows which stage is under way.
				Disassembler.LoadFile();

				sbStatus.Panels[0].Text = "Disassembling...";
                
				Disassembler.Disassemble();
                
				sbStatus.Panels[0].Text = "Done.";

				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}			
		}

		private void btnLoadJMPTableFile_Click(object sender, System.EventArgs e)
		{
			// The labels file is stored on the current disassembler, so the click is ignored until
			// a cartridge has been loaded.
			if (Disassembler == null) return;

			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Title = "Select a File Containing Information On Extra Labels...";
			ofd.AddExtension = true;
			ofd.DefaultExt = ".txt";
			ofd.Filter = "Text File (*.txt) |*.txt";
			ofd.CheckFileExists = true;
			ofd.ShowDialog();
			// As with the cartridge dialog, an empty name leaves any labels file set earlier in
			// place.
			if (ofd.FileName == "")
			{
				ofd.Dispose();
				return;
			}

			Disassembler.ExtraLabelsFile = ofd.FileName;
			sbStatus.Panels[0].Text = "Labels loaded successfully.";

            ofd.Dispose();
		}
	}
}

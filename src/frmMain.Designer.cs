using System.Drawing;
using System.Windows.Forms;

namespace SmartRENES
{
	public partial class frmMain
	{
		/// <summary>
		/// Creates the controls that frmMain declares and hooks the form's and buttons' events.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabMain = new System.Windows.Forms.TabControl();
			this.tabPageInput = new System.Windows.Forms.TabPage();
			this.tabPageOutput = new System.Windows.Forms.TabPage();
			this.btnLoadCartridge = new System.Windows.Forms.Button();
			this.lblLoadCartridge = new System.Windows.Forms.Label();
			this.btnLoadJMPTableFile = new System.Windows.Forms.Button();
			this.lblLoadJMPTable = new System.Windows.Forms.Label();
			this.bmpPicture = new System.Windows.Forms.PictureBox();
			this.gbGeneral = new System.Windows.Forms.GroupBox();
			this.cbDumpCartInfo = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cbMultipleFiles = new System.Windows.Forms.CheckBox();
			this.gbCHR = new System.Windows.Forms.GroupBox();
			this.cbCHRDumping = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cbSizes = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.rbHex = new System.Windows.Forms.RadioButton();
			this.rbBin = new System.Windows.Forms.RadioButton();
			this.btnDisassemble = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.sbStatus = new System.Windows.Forms.StatusBar();
			this.sbText = new System.Windows.Forms.StatusBarPanel();
			this.sbBar = new System.Windows.Forms.StatusBarPanel();

			// Input tab: the cartridge and the optional extra labels file.
			this.btnLoadCartridge.Name = "btnLoadCartridge";
			this.btnLoadCartridge.Text = "Load Cartridge...";
			this.btnLoadCartridge.Location = new Point(16, 16);
			this.btnLoadCartridge.Size = new Size(130, 24);
			this.btnLoadCartridge.Click += new System.EventHandler(this.btnLoadCartridge_Click);
			this.lblLoadCartridge.Text = "Pick the .nes cartridge image to disassemble.";
			this.lblLoadCartridge.Location = new Point(156, 16);
			this.lblLoadCartridge.Size = new Size(220, 32);
			this.btnLoadJMPTableFile.Name = "btnLoadJMPTableFile";
			this.btnLoadJMPTableFile.Text = "Load Labels...";
			this.btnLoadJMPTableFile.Location = new Point(16, 60);
			this.btnLoadJMPTableFile.Size = new Size(130, 24);
			this.btnLoadJMPTableFile.Click += new System.EventHandler(this.btnLoadJMPTableFile_Click);
			this.lblLoadJMPTable.Text = "Optional: a text file of extra labels, picked after the cartridge.";
			this.lblLoadJMPTable.Location = new Point(156, 60);
			this.lblLoadJMPTable.Size = new Size(220, 32);
			this.bmpPicture.Location = new Point(16, 104);
			this.bmpPicture.Size = new Size(360, 76);
			this.tabPageInput.Text = "Input";
			this.tabPageInput.Controls.AddRange(new Control[] { this.btnLoadCartridge, this.lblLoadCartridge, this.btnLoadJMPTableFile, this.lblLoadJMPTable, this.bmpPicture });

			// Output tab: general options and the CHR dump.
			this.cbDumpCartInfo.Text = "Dump cart info";
			this.cbDumpCartInfo.Location = new Point(12, 20);
			this.cbDumpCartInfo.Size = new Size(170, 20);
			this.panel1.BorderStyle = BorderStyle.Fixed3D;
			this.panel1.Location = new Point(186, 18);
			this.panel1.Size = new Size(2, 24);
			this.cbMultipleFiles.Text = "Multiple files";
			this.cbMultipleFiles.Location = new Point(196, 20);
			this.cbMultipleFiles.Size = new Size(170, 20);
			this.gbGeneral.Text = "General";
			this.gbGeneral.Location = new Point(8, 8);
			this.gbGeneral.Size = new Size(376, 52);
			this.gbGeneral.Controls.AddRange(new Control[] { this.cbDumpCartInfo, this.panel1, this.cbMultipleFiles });

			this.cbCHRDumping.Text = "Dump CHR banks";
			this.cbCHRDumping.Location = new Point(12, 20);
			this.cbCHRDumping.Size = new Size(170, 20);
			this.label1.Text = "Size:";
			this.label1.Location = new Point(12, 50);
			this.label1.Size = new Size(50, 20);
			this.cbSizes.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbSizes.Location = new Point(66, 46);
			this.cbSizes.Size = new Size(116, 21);
			this.panel2.BorderStyle = BorderStyle.Fixed3D;
			this.panel2.Location = new Point(12, 76);
			this.panel2.Size = new Size(170, 2);
			this.label3.Text = "One Chr_N.s per CHR bank.";
			this.label3.Location = new Point(12, 82);
			this.label3.Size = new Size(170, 20);
			this.label2.Text = "Format:";
			this.label2.Location = new Point(196, 22);
			this.label2.Size = new Size(60, 20);
			this.rbHex.Text = "Hex (.byte text)";
			this.rbHex.Checked = true;
			this.rbHex.Location = new Point(4, 4);
			this.rbHex.Size = new Size(150, 20);
			this.rbBin.Text = "Binary";
			this.rbBin.Location = new Point(4, 28);
			this.rbBin.Size = new Size(150, 20);
			this.panel3.Location = new Point(196, 44);
			this.panel3.Size = new Size(170, 52);
			this.panel3.Controls.AddRange(new Control[] { this.rbHex, this.rbBin });
			this.gbCHR.Text = "CHR";
			this.gbCHR.Location = new Point(8, 68);
			this.gbCHR.Size = new Size(376, 108);
			this.gbCHR.Controls.AddRange(new Control[] { this.cbCHRDumping, this.label1, this.cbSizes, this.panel2, this.label3, this.label2, this.panel3 });
			this.tabPageOutput.Text = "Output";
			this.tabPageOutput.Controls.AddRange(new Control[] { this.gbGeneral, this.gbCHR });

			this.tabMain.Name = "tabMain";
			this.tabMain.Location = new Point(8, 8);
			this.tabMain.Size = new Size(400, 212);
			this.tabMain.TabPages.AddRange(new TabPage[] { this.tabPageInput, this.tabPageOutput });

			this.btnDisassemble.Name = "btnDisassemble";
			this.btnDisassemble.Text = "Disassemble";
			this.btnDisassemble.Location = new Point(232, 228);
			this.btnDisassemble.Size = new Size(85, 24);
			this.btnDisassemble.Click += new System.EventHandler(this.btnDisassemble_Click);
			this.btnClose.Name = "btnClose";
			this.btnClose.Text = "Close";
			this.btnClose.Location = new Point(323, 228);
			this.btnClose.Size = new Size(85, 24);
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);

			// Panel 0 carries the status text that the handlers set.
			this.sbText.AutoSize = StatusBarPanelAutoSize.Spring;
			this.sbBar.Width = 100;
			this.sbStatus.ShowPanels = true;
			this.sbStatus.Panels.AddRange(new StatusBarPanel[] { this.sbText, this.sbBar });

			this.ClientSize = new Size(416, 284);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Controls.AddRange(new Control[] { this.tabMain, this.btnDisassemble, this.btnClose, this.sbStatus });
			this.Load += new System.EventHandler(this.frmMain_Load);
		}
	}
}

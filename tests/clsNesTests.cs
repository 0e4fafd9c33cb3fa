/*
 * Tests clsNes by driving it through a real frmMain. Each test builds an iNES image in memory,
 * writes it to its own temporary folder, and can add a one-row labels file. It loads the image,
 * disassembles it, and then checks the Prg_N.s and Chr_N.s files written there. Options such as
 * cart info, CHR dumping and the CHR format come from the form's controls, so a test sets those
 * controls before it calls Disassemble.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SmartRENES;
using Xunit;

namespace SmartRENES.Tests
{
	/// <summary>
	/// Runs clsNes against a real frmMain, as the form's buttons do. Disassemble writes into the
	/// current folder, so each test works in a folder of its own and the tests of this one class
	/// run one at a time.
	/// </summary>
	public class clsNesTests : IDisposable
	{
		private string Folder;
		private frmMain Form;

		public clsNesTests()
		{
			// The random name keeps each test's folder apart; Load and the output files both use
			// relative paths, so the current directory has to be this folder.
			Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Folder);
			Directory.SetCurrentDirectory(Folder);
			Form = new frmMain();
		}

		public void Dispose()
		{
			Form.Dispose();
			// Moves out of Folder first, so that Folder is no longer the current directory when it
			// is deleted.
			Directory.SetCurrentDirectory(Path.GetTempPath());
			Directory.Delete(Folder, true);
		}

		// An iNES image: the 16-byte header, then zeroed PRG and CHR pages.
		private static byte[] Cart(byte Flags6, byte PRGPages, byte CHRPages)
		{
			// Makes the magic bytes plus 16 KB per PRG page and 8 KB per CHR page; Cart(0x00, 1,
			// 1) gives 16 + 16384 + 8192 = 24592 bytes. Header bytes 7 to 15 stay zero.
			byte[] Image = new byte[16 + PRGPages * 0x4000 + CHRPages * 0x2000];
			new byte[] { 0x4E, 0x45, 0x53, 0x1A, PRGPages, CHRPages, Flags6 }.CopyTo(Image, 0);
			return Image;
		}

		private static void Poke(byte[] Image, int PRGOffset, params byte[] Bytes)
		{
			// PRGOffset counts from the first PRG byte, just after the 16-byte header.
			Bytes.CopyTo(Image, 16 + PRGOffset);
		}

		private clsNes Load(byte[] Image, string Labels = null)
		{
			File.WriteAllBytes("cart.nes", Image);
			clsNes Nes = new clsNes(Form);
			Nes.WorkingFile = Path.Combine(Folder, "cart.nes");
			if (Labels != null)
			{
				// Writes a header row and one row in that column order; the tests give the address
				// in hex, such as C001.
				File.WriteAllText("labels.txt", "bank,address,type,access,name\n" + Labels + "\n");
				Nes.ExtraLabelsFile = "labels.txt";
			}
			// WorkingFile, and ExtraLabelsFile if it is used, are set before LoadFile reads them.
			Nes.LoadFile();
			return Nes;
		}

		private string Disassemble(byte[] Image, string Labels = null)
		{
			Load(Image, Labels).Disassemble();
			// Only the first PRG file is returned; tests that need the other files read them
			// directly.
			return File.ReadAllText("Prg_0.s");
		}

		private Control Find(string Name)
		{
			// Searches nested controls as well; indexing with [0] throws if no control has that
			// name.
			return Form.Controls.Find(Name, true)[0];
		}

		[Fact]
		public void WindowOpensWithTitleTwoTabsAndDisassembleDisabledThenCloses()
		{
			Form.Show();
			Assert.NotEqual("", Form.Text);
			Assert.Equal(2, ((TabControl)Find("tabMain")).TabPages.Count);
			Assert.False(Find("btnDisassemble").Enabled);

			((Button)Find("btnClose")).PerformClick();
			Assert.True(Form.IsDisposed);
		}

		[Fact]
		public void HeaderGivesMapperPagesAndFlags()
		{
			// 0x4E has bits 1, 2 and 3 set and mapper nibble 4; with byte 7's high nibble 1 this
			// gives mapper 0x14, SRAM, trainer and Mirroring 3.
			byte[] Image = Cart(0x4E, 2, 1);
			Image[7] = 0x10;
			clsNes Nes = Load(Image);
			Assert.Equal(0x14, Nes.HeaderInfo.Mapper);
			Assert.Equal(2, (int)Nes.HeaderInfo.PRGPages);
			Assert.Equal(1, (int)Nes.HeaderInfo.CHRPages);
			Assert.Equal(3, (int)Nes.HeaderInfo.Mirroring);
			Assert.True(Nes.HeaderInfo.SRAM);
			Assert.True(Nes.HeaderInfo.Trainer);

			// A set low nibble in byte 7 clears the whole byte, its mapper nibble too.
			Image[6] = 0x41;
			Image[7] = 0x11;
			Nes = Load(Image);
			Assert.Equal(4, Nes.HeaderInfo.Mapper);
			Assert.Equal(1, (int)Nes.HeaderInfo.Mirroring);
			Assert.False(Nes.HeaderInfo.SRAM);
			Assert.False(Nes.HeaderInfo.Trainer);
		}

		[Fact]
		public void Mapper0WritesItsPageWithResetCodeAndVectors()
		{
			byte[] Image = Cart(0x00, 1, 0);
			// One page sits at $C000, so its last six bytes at 0x3FFA are the NMI, reset and IRQ
			// vectors, each $C000 in little-endian order.
			Poke(Image, 0x0000, 0xA9, 0x01, 0x60);
			Poke(Image, 0x3FFA, 0x00, 0xC0, 0x00, 0xC0, 0x00, 0xC0);
			string Prg = Disassemble(Image);
			Assert.Contains(".segment \"PRG_0\"", Prg);
			Assert.Contains("\r\nLbl_c000:\r\n\tlda #$01\r\n\trts \r\n", Prg);
			Assert.EndsWith(".segment \"VECTORS\"\r\n\r\n\t.word $c000\r\n\t.word $c000\r\n\t.word $c000\r\n", Prg);
		}

		[Fact]
		public void Mapper2WritesAFilePerPageAndImportsLabelsIntoTheFixedPage()
		{
			// Flags 0x20 select mapper 2: page 0 is switchable at $8000 and page 1 is fixed at
			// $C000. The label makes bank 0's $8000 an exported entry.
			byte[] Image = Cart(0x20, 2, 0);
			// Page 0 calls 0xC005, which the fixed page's own code never reaches.
			Poke(Image, 0x0000, 0x20, 0x05, 0xC0, 0x60);
			Poke(Image, 0x4000, 0x60);
			Poke(Image, 0x4005, 0xA9, 0x02, 0x60);
			Poke(Image, 0x7FFA, 0x00, 0xC0, 0x00, 0xC0, 0x00, 0xC0);
			Load(Image, "0,8000,CODE,GLOBAL,Start").Disassemble();
			string Switchable = File.ReadAllText("Prg_0.s");
			Assert.Contains("\t.export Lbl_8000", Switchable);
			Assert.Contains("\tjsr Lbl_c005", Switchable);
			Assert.Contains("Lbl_c005:\r\n\tlda #$02", File.ReadAllText("Prg_1.s"));
			Assert.False(File.Exists("Prg_2.s"));
		}

		[Fact]
		public void Mapper4WritesEveryBankWithTheCartridgesVectors()
		{
			// Mapper 4 splits the 32 KB into four 8 KB banks, Prg_0 to Prg_3, and the last bank
			// sits at $E000. Every file ends with the vectors, but only the last has the VECTORS
			// segment.
			byte[] Image = Cart(0x40, 2, 0);
			Poke(Image, 0x6000, 0xA9, 0x07, 0x60);
			Poke(Image, 0x7FFA, 0x10, 0xE0, 0x00, 0xE0, 0x20, 0xE0);
			Load(Image).Disassemble();
			string Vectors = "\r\n\t.word $e010\r\n\t.word $e000\r\n\t.word $e020\r\n";
			for (int b = 0; b < 3; b++)
				Assert.EndsWith(Vectors, File.ReadAllText("Prg_" + b + ".s"));
			string Last = File.ReadAllText("Prg_3.s");
			Assert.Contains("Lbl_e000:\r\n\tlda #$07", Last);
			Assert.EndsWith(".segment \"VECTORS\"\r\n" + Vectors, Last);
		}

		[Fact]
		public void Mapper7WritesAFilePerBankWithItsOwnVectors()
		{
			// Mapper 7 uses 32 KB banks at $8000, so four pages give two files, and each bank's
			// vectors come from its own final bytes.
			byte[] Image = Cart(0x70, 4, 0);
			Poke(Image, 0x7FFA, 0x00, 0x80, 0x00, 0x80, 0x00, 0x80);
			Poke(Image, 0x8100, 0x60);
			Poke(Image, 0xFFFA, 0x00, 0x81, 0x00, 0x81, 0x00, 0x81);
			Load(Image).Disassemble();
			Assert.EndsWith("\t.word $8000\r\n", File.ReadAllText("Prg_0.s"));
			string Second = File.ReadAllText("Prg_1.s");
			Assert.Contains("Lbl_8100:\r\n\trts", Second);
			Assert.EndsWith("\t.word $8100\r\n", Second);
			Assert.False(File.Exists("Prg_2.s"));
		}

		[Fact]
		public void ExtraLabelMarkedCodeChangesWhatIsTraced()
		{
			byte[] Image = Cart(0x00, 1, 0);
			// The rts at $C000 ends the flow, so without a label the next three bytes stay data. A
			// CODE label makes them traced as lda #$05; rts.
			Poke(Image, 0x0000, 0x60, 0xA9, 0x05, 0x60);
			Poke(Image, 0x3FFA, 0x00, 0xC0, 0x00, 0xC0, 0x00, 0xC0);
			Assert.Contains("Lbl_c001:\r\n\t.byte $a9,$05,$60", Disassemble(Image));
			Assert.Contains("Lbl_c001:\r\n\tlda #$05", Disassemble(Image, "0,C001,CODE,GLOBAL,Hidden"));
		}

		[Fact]
		public void CartInfoIsWrittenOnlyWhenTicked()
		{
			// Bit 0 of flags 6 selects vertical mirroring.
			byte[] Image = Cart(0x01, 1, 0);
			Assert.DoesNotContain(";** Mapper", Disassemble(Image));

			Form.cbDumpCartInfo.Checked = true;
			string Prg = Disassemble(Image);
			Assert.StartsWith(";****", Prg);
			Assert.Contains(";** Mirroring: vertical", Prg);
			Assert.Contains(";** Mapper: $00", Prg);
		}

		[Fact]
		public void CHRIsDumpedAsHexTextOrRawBytes()
		{
			byte[] Image = Cart(0x00, 1, 1);
			Image[16 + 0x4000] = 0xAB;
			Image[Image.Length - 1] = 0xCD;
			Form.cbCHRDumping.Checked = true;
			Disassemble(Image);
			string Hex = File.ReadAllText("Chr_0.s");
			Assert.Contains("Chr_0:\r\n\t.byte $ab,$00", Hex);
			Assert.EndsWith(",$cd", Hex);

			Form.rbBin.Checked = true;
			Disassemble(Image);
			// In binary mode the file holds exactly the CHR bytes that follow the PRG page.
			Assert.Equal(Image.Skip(16 + 0x4000), File.ReadAllBytes("Chr_0.s"));
		}

		[Fact]
		public void TracingFollowsBranchesAndEndsFlowAtReturnsJumpsAndUndefinedOpcodes()
		{
			byte[] Image = Cart(0x00, 1, 0);
			// ldx #$03; dex; bne back to dex; jmp over two bytes; rts; then one data byte
			Poke(Image, 0x0000, 0xA2, 0x03, 0xCA, 0xD0, 0xFD, 0x4C, 0x0A, 0xC0, 0xFF, 0xFF, 0x60, 0x11);
			// The NMI vector points here, and rti ends the flow just as rts does.
			Poke(Image, 0x0010, 0x40, 0x22);
			// The IRQ vector points at 0x02, which the output marks as an undefined opcode.
			Poke(Image, 0x0020, 0x02);
			Poke(Image, 0x3FFA, 0x10, 0xC0, 0x00, 0xC0, 0x20, 0xC0);
			string Prg = Disassemble(Image);
			// bne at $C003 carries offset 0xFD, which is -3 from $C005, giving $C002.
			Assert.Contains("Lbl_c002:\r\n\tdex \r\n\tbne Lbl_c002\r\n\tjmp Lbl_c00a\r\n", Prg);
			Assert.Contains("Lbl_c008:\r\n\t.byte $ff,$ff\r\n", Prg);
			Assert.Contains("Lbl_c00a:\r\n\trts \r\n\r\nLbl_c00b:\r\n\t.byte $11,", Prg);
			Assert.Contains("Lbl_c010:\r\n\trti \r\n\r\nLbl_c011:\r\n\t.byte $22,", Prg);
			Assert.Contains("Lbl_c020:\r\n\r\n\t.byte $02; Badly defined as code.\r\n", Prg);

			// jsr; rts; code that only a later branch back reaches; rts; data; lda; beq back; rts
			Image = Cart(0x00, 1, 0);
			// beq at $C00A carries offset 0xF8, which is -8 from $C00C, giving $C004. So $C004
			// becomes code only after the branch is found, while $C007 stays data.
			Poke(Image, 0x0000, 0x20, 0x08, 0xC0, 0x60, 0xA9, 0x02, 0x60, 0x00, 0xA9, 0x00, 0xF0, 0xF8, 0x60);
			Poke(Image, 0x3FFA, 0x00, 0xC0, 0x00, 0xC0, 0x00, 0xC0);
			Assert.Contains("Lbl_c004:\r\n\tlda #$02\r\n\trts \r\n\r\nLbl_c007:\r\n\t.byte $00", Disassemble(Image));
		}
	}
}

/*
 * Disassembles a ROM made of 0x4000-byte banks into one file per bank. Each switchable bank goes
 * into the low half of a shared 0x8000-byte block and is disassembled over 0x8000-0xBFFF. The last
 * bank then fills the high half, supplies the vectors and is disassembled from 0xC000 up to them.
 */
using System;

namespace SmartRENES
{
	public class clsMapper_2 : clsMapper
	{
		public clsMapper_2(clsNes Parent)
		{
			this.Parent = Parent;

			// There is one 0x8000-entry table per page, indexed by address & 0x7FFF, so one table
			// covers both halves of the window.
			BankLabels = new clsNes.LabelStructure[Parent.HeaderInfo.PRGPages][];

			for (byte b = 0; b < Parent.HeaderInfo.PRGPages; b++)
			{
				BankLabels[b] = new clsNes.LabelStructure[0x8000];
				Array.Clear(BankLabels[b], 0, 0x8000);
			}

			uiAddrMask = 0x7FFF;
		}

		public override void Disassemble()
		{
			byte[] Block = new byte[0x8000];

			clsOutput Output;

			// Organize each bank into a block from 0x8000 to 0xFFFF and then disassemble
			for (byte b = 0; b < Parent.HeaderInfo.PRGPages - 1; b++)
			{
				// Bank b starts at b * 0x4000 in PRGROM; bank 2, for example, is bytes
				// 0x8000-0xBFFF.
				Array.Copy(Parent.PRGROM, b * 0x4000, Block, 0, 0x4000);

				Output = new clsOutput("Prg_" + b + ".s");
				Parent.OutputCartInfo(Output);

				Parent.DisassembleBlock(b, Block, ref BankLabels, 0x8000, 0xC000, uiAddrMask, Output, "PRG_" + b);

				Output.Close();
			}

			// Fill the block with the last bank
			Array.Copy(Parent.PRGROM, (Parent.HeaderInfo.PRGPages - 1) * 0x4000, Block, 0x4000, 0x4000);

			Parent.ROMVectors.NMI = (ushort)(Block[0xFFFA & uiAddrMask] | Block[0xFFFB & uiAddrMask] << 8);
			Parent.ROMVectors.Reset = (ushort)(Block[0xFFFC & uiAddrMask] | Block[0xFFFD & uiAddrMask] << 8);
			Parent.ROMVectors.IRQ = (ushort)(Block[0xFFFE & uiAddrMask] | Block[0xFFFF & uiAddrMask] << 8);

			Output = new clsOutput("Prg_" + (Parent.HeaderInfo.PRGPages - 1) + ".s");
			Parent.OutputCartInfo(Output);

			// Import all bank labels into the last bank
			for (byte b = 0; b < Parent.HeaderInfo.PRGPages - 1; b++)
				for (ushort s = 0x4000; s < 0x8000; s++)
					if (BankLabels[b][s].Type != clsNes.LabelStructure.TypeEnum.UNKNOWN)
						BankLabels[Parent.HeaderInfo.PRGPages - 1][s].Type = BankLabels[b][s].Type;

			// Label the vectors as code
			BankLabels[Parent.HeaderInfo.PRGPages - 1][Parent.ROMVectors.NMI & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;
			BankLabels[Parent.HeaderInfo.PRGPages - 1][Parent.ROMVectors.Reset & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;
			BankLabels[Parent.HeaderInfo.PRGPages - 1][Parent.ROMVectors.IRQ & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;

			// Starting at 0xC000 covers only the high half of Block. The low half still holds the
			// last switchable bank copied in the first loop.
			Parent.DisassembleBlock((byte)(Parent.HeaderInfo.PRGPages - 1), Block, ref BankLabels, 0xC000, 0xFFFA, uiAddrMask, Output, "PRG_" + (Parent.HeaderInfo.PRGPages - 1));

			Output.Write("s", "\r\n.segment \"VECTORS\"\r\n");
			Output.Write("sws", "\r\n\t.word ", Parent.ROMVectors.NMI, "\r\n");
			Output.Write("sws", "\t.word ", Parent.ROMVectors.Reset, "\r\n");
			Output.Write("sws", "\t.word ", Parent.ROMVectors.IRQ, "\r\n");

			Output.Close();
		}
	}
}

/*
 * Disassembles a ROM made of 0x8000-byte banks, each a full 0x8000-0xFFFF image with its own
 * vector table, into one file per bank. For each bank it copies the image, reads that bank's
 * vectors, marks their targets as code, disassembles up to 0xFFFA, and writes the vectors as .word
 * lines.
 */
using System;

namespace SmartRENES
{
	public class clsMapper_7 : clsMapper
	{
		public clsMapper_7(clsNes Parent)
		{
			this.Parent = Parent;

			// Banks are 32KB
			BankLabels = new clsNes.LabelStructure[Parent.HeaderInfo.PRGPages >> 1][];

			// Two header pages form one bank; for example, 8 pages give 4 banks, and a single page
			// gives none.
			for (byte b = 0; b < Parent.HeaderInfo.PRGPages >> 1; b++)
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

			for (byte b = 0; b < Parent.HeaderInfo.PRGPages >> 1; b++)
			{
				Array.Copy(Parent.PRGROM, b * 0x8000, Block, 0, 0x8000);

				Output = new clsOutput("Prg_" + b + ".s");
				Parent.OutputCartInfo(Output);

				// The vectors are re-read for every bank because each image carries its own.
				// ROMVectors holds only the bank currently being written.
				Parent.ROMVectors.NMI = (ushort)(Block[0xFFFA & uiAddrMask] | Block[0xFFFB & uiAddrMask] << 8);
				Parent.ROMVectors.Reset = (ushort)(Block[0xFFFC & uiAddrMask] | Block[0xFFFD & uiAddrMask] << 8);
				Parent.ROMVectors.IRQ = (ushort)(Block[0xFFFE & uiAddrMask] | Block[0xFFFF & uiAddrMask] << 8);

				// Label the vectors as code
				BankLabels[b][Parent.ROMVectors.NMI & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;
				BankLabels[b][Parent.ROMVectors.Reset & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;
				BankLabels[b][Parent.ROMVectors.IRQ & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;

				Parent.DisassembleBlock(b, Block, ref BankLabels, 0x8000, 0xFFFA, uiAddrMask, Output, "PRG_" + b);

				Output.Write("sws", "\r\n\t.word ", Parent.ROMVectors.NMI, "\r\n");
				Output.Write("sws", "\t.word ", Parent.ROMVectors.Reset, "\r\n");
				Output.Write("sws", "\t.word ", Parent.ROMVectors.IRQ, "\r\n");

				Output.Close();
			}
		}
	}
}

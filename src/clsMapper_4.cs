/*
 * Disassembles a ROM split into 0x2000-byte banks, two per header page, with one file per bank.
 * The vectors are read first from the last bank, because the loop then reuses Block and every
 * earlier bank's file ends with those vectors. Earlier banks are disassembled from 0x8000 and the
 * last from 0xE000. Each file turns on .autoimport so symbols it does not define are treated as
 * imports.
 */
using System;

namespace SmartRENES
{
	public class clsMapper_4 : clsMapper
	{
		public clsMapper_4(clsNes Parent)
		{
			this.Parent = Parent;

			// Two tables per header page; for example, 8 pages give 16 tables of 0x2000 entries.
			BankLabels = new clsNes.LabelStructure[Parent.HeaderInfo.PRGPages << 1][];

			for (byte b = 0; b < Parent.HeaderInfo.PRGPages << 1; b++)
			{
				BankLabels[b] = new clsNes.LabelStructure[0x2000];
				Array.Clear(BankLabels[b], 0, 0x2000);
			}

			uiAddrMask = 0x1FFF;
		}

		public override void Disassemble()
		{
			byte[] Block = new byte[0x2000];

			clsOutput Output;

			byte b = 0;

			// The last bank begins at ((pages << 1) - 1) * 0x2000; with 8 pages that is 0x1E000.
			// Inside it, 0xFFFA & 0x1FFF = 0x1FFA is where the vectors sit.
			Array.Copy(Parent.PRGROM, ((Parent.HeaderInfo.PRGPages << 1) - 1) * 0x2000, Block, 0, 0x2000);
			Parent.ROMVectors.NMI = (ushort)(Block[0xFFFA & uiAddrMask] | Block[0xFFFB & uiAddrMask] << 8);
			Parent.ROMVectors.Reset = (ushort)(Block[0xFFFC & uiAddrMask] | Block[0xFFFD & uiAddrMask] << 8);
			Parent.ROMVectors.IRQ = (ushort)(Block[0xFFFE & uiAddrMask] | Block[0xFFFF & uiAddrMask] << 8);

			// b is declared outside the loop so that afterwards it indexes the last bank for the
			// steps below.
			for (; b < (Parent.HeaderInfo.PRGPages << 1) - 1; b++)
			{
				Array.Copy(Parent.PRGROM, b * 0x2000, Block, 0, 0x2000);

				Output = new clsOutput("Prg_" + b + ".s");
				Parent.OutputCartInfo(Output);

				Output.Write("s", "\r\n\r\n.autoimport +\r\n");
				Parent.DisassembleBlock(b, Block, ref BankLabels, 0x8000, 0xFFFA, uiAddrMask, Output, "Prg_" + b);

				// Every bank's file ends with the cartridge's own vectors, read above from the last
				// bank.
				Output.Write("sws", "\r\n\t.word ", Parent.ROMVectors.NMI, "\r\n");
				Output.Write("sws", "\t.word ", Parent.ROMVectors.Reset, "\r\n");
				Output.Write("sws", "\t.word ", Parent.ROMVectors.IRQ, "\r\n");

				Output.Close();
			}
			// Block is reloaded because the loop overwrote it with the other banks.
			Array.Copy(Parent.PRGROM, b * 0x2000, Block, 0, 0x2000);

			// Label the vectors as code
			BankLabels[b][Parent.ROMVectors.NMI & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;
			BankLabels[b][Parent.ROMVectors.Reset & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;
			BankLabels[b][Parent.ROMVectors.IRQ & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;

			Output = new clsOutput("Prg_" + b + ".s");
			Parent.OutputCartInfo(Output);

			Output.Write("s", "\r\n\r\n.autoimport +\r\n");
			// The last bank is fixed at 0xE000-0xFFFF, so it is disassembled there, up to its
			// vectors.
			Parent.DisassembleBlock(b, Block, ref BankLabels, 0xE000, 0xFFFA, uiAddrMask, Output, "Prg_" + b);

			Output.Write("s", "\r\n.segment \"VECTORS\"\r\n");
			Output.Write("sws", "\r\n\t.word ", Parent.ROMVectors.NMI, "\r\n");
			Output.Write("sws", "\t.word ", Parent.ROMVectors.Reset, "\r\n");
			Output.Write("sws", "\t.word ", Parent.ROMVectors.IRQ, "\r\n");

			Output.Close();
		}
	}
}

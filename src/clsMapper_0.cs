/*
 * Disassembles a cartridge whose program ROM is a single fixed block into Prg_0.s. The constructor
 * picks the mask, start address and table size from the page count. Disassemble reads the three
 * vectors, marks their targets as code, disassembles up to the vector table, then writes the
 * vectors out as .word entries.
 */
using System;

namespace SmartRENES
{
	public class clsMapper_0 : clsMapper
	{
		private ushort uiBeginningAddr;

		public clsMapper_0(clsNes Parent)
		{
			this.Parent = Parent;

			BankLabels = new clsNes.LabelStructure[1][];

			// With one page, 0x3FFF folds 0xC000-0xFFFF onto indexes 0-0x3FFF. For example, vector
			// byte 0xFFFA reads PRGROM[0x3FFA].
			uiAddrMask = (Parent.HeaderInfo.PRGPages == 1) ? ((ushort)0x3FFF) : ((ushort)0x7FFF);

			uiBeginningAddr = (Parent.HeaderInfo.PRGPages == 1) ? ((ushort)0xC000) : ((ushort)0x8000);

			BankLabels[0] = new clsNes.LabelStructure[(Parent.HeaderInfo.PRGPages == 1) ? 0x4000 : 0x8000];
			Array.Clear(BankLabels[0], 0, uiAddrMask + 1);
		}

		public override void Disassemble()
		{
			Parent.ROMVectors.NMI = (ushort)(Parent.PRGROM[0xFFFA & uiAddrMask] | Parent.PRGROM[0xFFFB & uiAddrMask] << 8);
			Parent.ROMVectors.Reset = (ushort)(Parent.PRGROM[0xFFFC & uiAddrMask] | Parent.PRGROM[0xFFFD & uiAddrMask] << 8);
			Parent.ROMVectors.IRQ = (ushort)(Parent.PRGROM[0xFFFE & uiAddrMask] | Parent.PRGROM[0xFFFF & uiAddrMask] << 8);

			// Label the vectors as code
			BankLabels[0][Parent.ROMVectors.NMI & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;
			BankLabels[0][Parent.ROMVectors.Reset & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;
			BankLabels[0][Parent.ROMVectors.IRQ & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;

			clsOutput Output = new clsOutput("Prg_0.s");
			Parent.OutputCartInfo(Output);

			// Disassembly stops at 0xFFFA, so the six vector bytes appear only in the VECTORS
			// segment below and are never decoded as instructions.
			Parent.DisassembleBlock(0, Parent.PRGROM, ref BankLabels, uiBeginningAddr, 0xFFFA, uiAddrMask, Output, "PRG_0");

			Output.Write("s", "\r\n.segment \"VECTORS\"\r\n");
			Output.Write("sws", "\r\n\t.word ", Parent.ROMVectors.NMI, "\r\n");
			Output.Write("sws", "\t.word ", Parent.ROMVectors.Reset, "\r\n");
			Output.Write("sws", "\t.word ", Parent.ROMVectors.IRQ, "\r\n");

			Output.Close();
		}
	}
}

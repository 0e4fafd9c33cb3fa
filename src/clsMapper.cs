/*
 * Base for the per-mapper disassemblers. It holds the owning clsNes, one label table per bank, and
 * a mask that turns a CPU address into an index within a bank. Subclass constructors size
 * BankLabels and set uiAddrMask, and each subclass overrides Disassemble. LoadExtraLabelsFile
 * writes user labels into those tables, so it can only run after a subclass constructor has built
 * them.
 */
using System;
using System.IO;

namespace SmartRENES
{
	public class clsMapper
	{
		protected ushort uiAddrMask;
		protected clsNes Parent;
		protected clsNes.LabelStructure[][] BankLabels;

		public clsMapper()
		{
		}

		public clsMapper(clsNes Parent)
		{
		}

		public virtual void Disassemble()
		{
		}

		public virtual void LoadExtraLabelsFile()
		{
			byte bank;
			ushort address;
			System.IO.StreamReader Reader;
			String Line;
			String[] Cols;

			Reader = new System.IO.StreamReader(System.IO.File.OpenRead(Parent.ExtraLabelsFile));

			// The reader is closed even when a row throws.
			try
			{
				// The first line is read and dropped as a header row.
				Line = Reader.ReadLine();
				while ((Line = Reader.ReadLine()) != null)
				{
					// The columns are bank and address in hex, then type, access and name. For
					// example, address C010 with mask 0x3FFF lands at index 0x0010 of its bank.
					Cols = Line.Split(new Char[]{','});
					bank = Byte.Parse(Cols[0], System.Globalization.NumberStyles.HexNumber);
					address = UInt16.Parse(Cols[1], System.Globalization.NumberStyles.HexNumber);

					// A type or access other than the two listed leaves that field unchanged.
					switch (Cols[2].ToUpper())
					{
						case "CODE":
							BankLabels[bank][address & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.CODE;
							break;
						case "DATA":
							BankLabels[bank][address & uiAddrMask].Type = clsNes.LabelStructure.TypeEnum.DATA;
							break;
					}

					switch (Cols[3].ToUpper())
					{
						case "LOCAL":
							BankLabels[bank][address & uiAddrMask].Access = clsNes.LabelStructure.AccessEnum.LOCAL;
							break;
						case "GLOBAL":
							BankLabels[bank][address & uiAddrMask].Access = clsNes.LabelStructure.AccessEnum.GLOBAL;
							break;
					}

					BankLabels[bank][address & uiAddrMask].Name = Cols[4];
				}
			}
			finally
			{
				Reader.Close();
			}
		}
	}
}

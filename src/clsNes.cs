/*
 * Loads an iNES ROM image into header fields and PRG/CHR byte arrays, then turns it into assembler
 * source. LoadFile must run first, because every other method reads the HeaderInfo, PRGROM and
 * CHRROM values it fills. Disassemble picks a mapper object by mapper number and hands control to
 * it. It then writes each CHR page as a text .byte listing or as a raw binary file.
 * DisassembleBlock takes a label table shared across banks, first classifies addresses as code or
 * data by tracing jumps and branches, and then writes labels, .byte runs and mnemonics through a
 * clsOutput. Checkboxes on the parent form decide whether the cart summary and CHR dumps are
 * written.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SmartRENES
{
    public class clsNes
    {
        /*** 2A03 Addressing Modes ***/
        public const byte IMM = 0;
        public const byte ZPA = 1;
        public const byte ZPX = 2;
        public const byte ZPY = 3;
        public const byte ABS = 4;
        public const byte ABX = 5;
        public const byte ABY = 6;
        public const byte IDR = 7;
        public const byte PRE = 8;
        public const byte POS = 9;
        public const byte IMP = 10;
        public const byte REL = 11;
        public const byte JMP = 12;
        /// <summary>
        /// NIL is the mode given to opcodes listed as (undef) in the mnemonic table. The
        /// addressing-mode table below stores these constants as raw numbers indexed by opcode, so
        /// 0x4C maps to 12 (JMP) and 0x6C to 7 (IDR).
        /// </summary>
        public const byte NIL = 13;
        /*** 2A03 Instruction Set ***/
        public static readonly string[] _2A03_instructionSet = new string[]
        {
            "brk", "ora", "(undef)", "(undef)", "(undef)", "ora", "asl", "(undef)", "php", "ora", "asl a", "(undef)", "(undef)", "ora", "asl", "(undef)",
            "bpl", "ora", "(undef)", "(undef)", "(undef)", "ora", "asl", "(undef)", "clc", "ora", "(undef)", "(undef)", "(undef)", "ora", "asl", "(undef)",
            "jsr", "and", "(undef)", "(undef)", "bit", "and", "rol", "(undef)", "plp", "and", "rol a", "(undef)", "bit", "and", "rol", "(undef)",
            "bmi", "and", "(undef)", "(undef)", "(undef)", "and", "rol", "(undef)", "sec", "and", "(undef)", "(undef)", "(undef)", "and", "rol", "(undef)",
            "rti", "eor", "(undef)", "(undef)", "(undef)", "eor", "lsr", "(undef)", "pha", "eor", "lsr a", "(undef)", "jmp", "eor", "lsr", "(undef)",
            "bvc", "eor", "(undef)", "(undef)", "(undef)", "eor", "lsr", "(undef)", "cli", "eor", "(undef)", "(undef)", "(undef)", "eor", "lsr", "(undef)",
            "rts", "adc", "(undef)", "(undef)", "(undef)", "adc", "ror", "(undef)", "pla", "adc", "ror a", "(undef)", "jmp", "adc", "ror", "(undef)",
            "bvs", "adc", "(undef)", "(undef)", "(undef)", "adc", "ror", "(undef)", "sei", "adc", "(undef)", "(undef)", "(undef)", "adc", "ror", "(undef)",
            "(undef)", "sta", "(undef)", "(undef)", "sty", "sta", "stx", "(undef)", "dey", "(undef)", "txa", "(undef)", "sty", "sta", "stx", "(undef)",
            "bcc", "sta", "(undef)", "(undef)", "sty", "sta", "stx", "(undef)", "tya", "sta", "txs", "(undef)", "(undef)", "sta", "(undef)", "(undef)",
            "ldy", "lda", "ldx", "(undef)", "ldy", "lda", "ldx", "(undef)", "tay", "lda", "tax", "(undef)", "ldy", "lda", "ldx", "(undef)",
            "bcs", "lda", "(undef)", "(undef)", "ldy", "lda", "ldx", "(undef)", "clv", "lda", "tsx", "(undef)", "ldy", "lda", "ldx", "(undef)",
            "cpy", "cmp", "(undef)", "(undef)", "cpy", "cmp", "dec", "(undef)", "iny", "cmp", "dex", "(undef)", "cpy", "cmp", "dec", "(undef)",
            "bne", "cmp", "(undef)", "(undef)", "(undef)", "cmp", "dec", "(undef)", "cld", "cmp", "(undef)", "(undef)", "(undef)", "cmp", "dec", "(undef)",
            "cpx", "sbc", "(undef)", "(undef)", "cpx", "sbc", "inc", "(undef)", "inx", "sbc", "nop", "(undef)", "cpx", "sbc", "inc", "(undef)",
            "beq", "sbc", "(undef)", "(undef)", "(undef)", "sbc", "inc", "(undef)", "sed", "sbc", "(undef)", "(undef)", "(undef)", "sbc", "inc", "(undef)"
        };
        /*** 2A03 Instruction Addressing Modes ***/
        public static readonly byte[] _2A03_instructionAddrMode = new byte[]
        {
            10,  8, 13, 13, 13,  1,  1, 13, 10,  0, 10, 13, 13,  4,  4, 13,
            11,  9, 13, 13, 13,  2,  2, 13, 10,  6, 13, 13, 13,  5,  5, 13,
            12,  8, 13, 13,  1,  1,  1, 13, 10,  0, 10, 13,  4,  4,  4, 13,
            11,  9, 13, 13, 13,  2,  2, 13, 10,  6, 13, 13, 13,  5,  5, 13,
            10,  8, 13, 13, 13,  1,  1, 13, 10,  0, 10, 13, 12,  4,  4, 13,
            11,  9, 13, 13, 13,  2,  2, 13, 10,  6, 13, 13, 13,  5,  5, 13,
            10,  8, 13, 13, 13,  1,  1, 13, 10,  0, 10, 13,  7,  4,  4, 13,
            11,  9, 13, 13, 13,  2,  2, 13, 10,  6, 13, 13, 13,  5,  5, 13,
            13,  8, 13, 13,  1,  1,  1, 13, 10, 13, 10, 13,  4,  4,  4, 13,
            11,  9, 13, 13,  2,  2,  3, 13, 10,  6, 10, 13, 13,  5, 13, 13,
             0,  8,  0, 13,  1,  1,  1, 13, 10,  0, 10, 13,  4,  4,  4, 13,
            11,  9, 13, 13,  2,  2,  3, 13, 10,  6, 10, 13,  5,  5,  6, 13,
             0,  8, 13, 13,  1,  1,  1, 13, 10,  0, 10, 13,  4,  4,  4, 13,
            11,  9, 13, 13, 13,  2,  2, 13, 10,  6, 13, 13, 13,  5,  5, 13,
             0,  8, 13, 13,  1,  1,  1, 13, 10,  0, 10, 13,  4,  4,  4, 13,
            11,  9, 13, 13, 13,  2,  2, 13, 10,  6, 13, 13, 13,  5,  5, 13
        };

        public struct PRGVectors
        {
            public UInt16 Reset;
            public UInt16 NMI;
            public UInt16 IRQ;
        }

        public struct HeaderStructure
        {
            public Int32 Mapper;
            public byte CHRPages;
            public byte PRGPages;
            /// <summary>
            /// Set by LoadFile to 0 (horizontal), 1 (vertical) or 3 (four-screen); LoadFile never
            /// produces 2.
            /// </summary>
            public byte Mirroring;
            public bool SRAM;
            public bool Trainer;
        }

        public struct LabelStructure
        {
            public enum TypeEnum
            {
                UNKNOWN = 0x00,
                CODE = 0x01,
                DATA = 0x02
            };
            public enum AccessEnum
            {
                LOCAL = 0x01,
                GLOBAL = 0x02,
            };
            public TypeEnum Type;
            public AccessEnum Access;
            public string Name;
            public string Description;
        }

        public enum EDumpType
        {
            HEX = 0,
            BIN = 1,
        }

        /// <summary>
        /// Its checkboxes and radio buttons select which outputs OutputCartInfo and Disassemble
        /// write.
        /// </summary>
        private frmMain ParentForm;

        private string strFilePath;
        private string strExtraLabelsPath;
        /// <summary>
        /// Holds the 16 header bytes as read, except that byte 7 may have been zeroed by LoadFile.
        /// </summary>
        public byte[] ROMHeader;
        /// <summary>
        /// Stays null after construction when the header lists no CHR pages, because LoadFile
        /// returns before allocating it.
        /// </summary>
        public byte[] CHRROM;
        public byte[] PRGROM;
        public HeaderStructure HeaderInfo;
        public PRGVectors ROMVectors;

        /// <summary>
        /// Nothing is read here; WorkingFile must be set before LoadFile is called.
        /// </summary>
        public clsNes(frmMain Parent)
        {
            this.ParentForm = Parent;
            this.strFilePath = null;
            this.WorkingFile = "";
            this.ExtraLabelsFile = "";
            this.ROMHeader = null;
            this.CHRROM = null;
            this.PRGROM = null;
        }

        public string WorkingFile
        {
            get
            {
                return this.strFilePath;
            }
            set
            {
                this.strFilePath = value;
            }
        }

        public string ExtraLabelsFile
        {
            get
            {
                return this.strExtraLabelsPath;
            }
            set
            {
                this.strExtraLabelsPath = value;
            }
        }

        public void LoadFile()
        {
            BinaryReader InputFile;

            /* Open the INES file */
            InputFile = new BinaryReader(File.OpenRead(this.strFilePath));

            /* Read header info */
            ROMHeader = new byte[16];
            InputFile.Read(ROMHeader, 0, 16);

            // Only the low nibble is tested, but the whole byte is cleared, so the mapper's high
            // nibble from byte 7 also becomes 0. The mapper number below is built as the high
            // nibble of byte 6 OR'ed with the high nibble of byte 7; for example byte 6 = 0x41 and
            // byte 7 = 0x00 give (0x40 >> 4) | 0x00 = 4.
            if ((ROMHeader[7] & 0x0F) != 0) // Clear the DiskDude nesasm (nesasm version < 2.5.1) garbage
                ROMHeader[7] = 0;

            /* Save what is useful */
            this.HeaderInfo.Mapper = ((ROMHeader[6] & 0xF0) >> 4) | (ROMHeader[7] & 0xF0);
            this.HeaderInfo.PRGPages = ROMHeader[4];
            this.HeaderInfo.CHRPages = ROMHeader[5];
            this.HeaderInfo.SRAM = (ROMHeader[6] & 0x02) != 0;
            this.HeaderInfo.Trainer = (ROMHeader[6] & 0x04) != 0;
            this.HeaderInfo.Mirroring = (byte)(ROMHeader[6] & 0x01);
            // Bit 3 overrides bit 0, so a byte 6 of 0x09 gives 3 rather than 1.
            if ((ROMHeader[6] & 0x08) != 0)
                this.HeaderInfo.Mirroring = 3;

            /* Read the PRG-BANKS */
            PRGROM = new byte[(HeaderInfo.PRGPages * 16384)];
            // PRG data is read from offset 16, straight after the header; for example 2 pages read
            // 32768 bytes from offsets 16 through 32783.
            InputFile.BaseStream.Seek(16, SeekOrigin.Begin);
            InputFile.Read(PRGROM, 0, HeaderInfo.PRGPages * 16384);

            /* Skip the CHR-ROM reading if there isn't CHR-ROM in this INES file (CHR RAM based) */
            if (HeaderInfo.CHRPages == 0)
            {
                // CHRROM keeps whatever value it had before this call.
                InputFile.Close();
                return;
            }

            /* Read the CHR-BANKS */
            CHRROM = new byte[(HeaderInfo.CHRPages * 8192)];
            // CHR data follows the PRG data, so with 2 PRG pages it starts at 16 + 32768 = 32784.
            InputFile.BaseStream.Seek(16 + (HeaderInfo.PRGPages * 16384), SeekOrigin.Begin);
            InputFile.Read(CHRROM, 0, HeaderInfo.CHRPages * 8192);

            /* Close the INES file */
            InputFile.Close();
        }

        /*
         * FUNCTION: OutputCartInfo
         * INPUT: 
         * RETURNS: void
         * NOTES: Output Informations about the cart like the mapper type...
         */
        public void OutputCartInfo(clsOutput OutputFile)
        {
            // Callers can call this unconditionally, since it does nothing when the cart-info
            // checkbox is unchecked.
            if(!this.ParentForm.cbDumpCartInfo.Checked) return;

            /**** Output an header and cart informations ****/
            OutputFile.Write("s",";*********************************************************************************************");
            OutputFile.Write("ss", "\r\n;** Original File: ", this.strFilePath);
            OutputFile.Write("sb", "\r\n;** 16K PRG-ROM pages: ", HeaderInfo.PRGPages);
            OutputFile.Write("sb", "\r\n;** 8K CHR-ROM pages: ", HeaderInfo.CHRPages);
            OutputFile.Write("s", "\r\n;** Mirroring: ");
            // A Mirroring value of 2 matches no case, so nothing is written after the label.
            switch (HeaderInfo.Mirroring)
            {
                case 0:
                    OutputFile.Write("s", "horizontal");
                    break;
                case 1:
                    OutputFile.Write("s", "vertical");
                    break;
                case 3:
                    OutputFile.Write("s", "four-screen");
                    break;
            }
            OutputFile.Write("ss", "\r\n;** SRAM: ", HeaderInfo.SRAM ? "available" : "not available");
            OutputFile.Write("ss", "\r\n;** Trainer: ", HeaderInfo.Trainer ? "available" : "not available");
            // Mapper is an Int32 but goes through the 'b' format, so it prints as "$" plus at
            // least two hex digits: 4 becomes $04 and 66 becomes $42.
            OutputFile.Write("sb", "\r\n;** Mapper: ", HeaderInfo.Mapper);
            OutputFile.Write("s","\r\n;*********************************************************************************************\r\n\r\n");
        }

        /// <summary>
        /// Writes uiSize raw bytes starting at uiSourceAddr into a new file. FileMode.Create
        /// replaces any existing file of that name.
        /// </summary>
        private void DumpMemoryBlock(string strFilePath, byte[] bDataBlock, UInt32 uiSourceAddr, UInt32 uiSize) 
        {
            FileStream OutputFile;
            BinaryWriter Out;

            OutputFile = new FileStream(strFilePath, FileMode.Create);
            Out = new BinaryWriter(OutputFile);
            Out.Write(bDataBlock, (int)uiSourceAddr, (int)uiSize);
            Out.Close();
            OutputFile.Close();
        }


        /// <summary>
        /// Writes a title line and then rows of up to 16 ".byte $xx,..." values; 8192 bytes give
        /// 512 rows. A zero size writes only the title, and no newline follows the last row.
        /// </summary>
        private void DumpMemoryBlock(clsOutput File, byte[] bDataBlock, string sDumpTitle, UInt32 uiSourceAddr, UInt32 uiSize)
        {
            byte bCount;
            UInt32 bIndex, dwEnd;

            File.Write("sss", "\r\n\r\n", sDumpTitle, ":\r\n");

            // dwEnd is the offset one past the last byte.
            dwEnd = uiSize + uiSourceAddr;
            bCount = 0;
            for (bIndex = uiSourceAddr; bIndex < dwEnd; bIndex++)
            {
                if (bCount == 0)
                {
                    File.Write("s", "\t.byte ");
                    File.Write("b", bDataBlock[bIndex]);
                    bCount++;
                }
                else if (bCount == 16)
                {
                    // On the 17th step no byte is written. Decrementing bIndex cancels the loop
                    // increment, so the same byte opens the next row.
                    bCount = 0;
                    bIndex--;
                    File.Write("s", "\r\n");
                }
                else
                {
                    File.Write("sb", ",", bDataBlock[bIndex]);
                    bCount++;
                }
            }

        }

        public void Disassemble()
        {
            /* Select a Mapper handling class equivalent to this INES file */
            clsMapper Mapper;
            // Mapper 1 is handled by clsMapper_2 and mapper 3 by clsMapper_0. Any number not
            // listed also falls back to clsMapper_0.
            switch (HeaderInfo.Mapper)
            {
                case 0: Mapper = new clsMapper_0(this); break;
                case 1: Mapper = new clsMapper_2(this); break;
                case 2: Mapper = new clsMapper_2(this); break;
                case 3: Mapper = new clsMapper_0(this); break;
                case 4: Mapper = new clsMapper_4(this); break;
                case 7: Mapper = new clsMapper_7(this); break;
                default: Mapper = new clsMapper_0(this); break;
            }

            // The extra labels are loaded before disassembly, and only when a path has been set.
            if (this.ExtraLabelsFile != "") Mapper.LoadExtraLabelsFile();
            Mapper.Disassemble();


            /* CHR rom dumping */
            if (!this.ParentForm.cbCHRDumping.Checked)
                return;
            // With zero CHR pages the loop body never runs, so a null CHRROM is never read. Page i
            // starts at i * 8192, for example page 1 at offset 8192.
            for (UInt32 i = 0; i < HeaderInfo.CHRPages; i++)
            {

                // Both branches name the file Chr_i.s. The hex branch writes a text listing, and
                // the other writes raw bytes.
                if (this.ParentForm.rbHex.Checked)
                {
                    clsOutput OutputFile = new clsOutput("Chr_" + i + ".s");
                    OutputCartInfo(OutputFile);
                    DumpMemoryBlock(OutputFile, CHRROM, "Chr_" + i, i * 8192, 8192);
                    OutputFile.Close();
                }
                else
                {
                    DumpMemoryBlock("Chr_" + i + ".s", CHRROM, i * 8192, 8192);
                }
            }

        }

        /// <summary>
        /// LabelInfo is indexed by bank, then by address &amp; Mask, and PRGBlock is read with the
        /// same masking. Ending is exclusive. With Beginning 0xC000 and a Mask of 0x3FFF, the first
        /// byte comes from index 0 while its label prints as Lbl_c000. Beginning is made DATA
        /// unless it is already CODE, so pass 1 skips forward to the first CODE entry and pass 2
        /// always opens with a label.
        /// </summary>
        public void DisassembleBlock(byte BankNumber, byte[] PRGBlock, ref clsNes.LabelStructure[][] LabelInfo, UInt16 Beginning, UInt32 Ending, UInt32 Mask, clsOutput OutputFile, string SegmentName)
        {
            /* Mark the beginning of the block as a label */
            if (LabelInfo[BankNumber][Beginning & Mask].Type != clsNes.LabelStructure.TypeEnum.CODE)
                LabelInfo[BankNumber][Beginning & Mask].Type = clsNes.LabelStructure.TypeEnum.DATA;

            /* Label tracing pass #1 */
            int wTempAddr;
            byte bTemp, i;

            /** Added .auto-import feature **/
            if ((HeaderInfo.Mapper != 0) && (HeaderInfo.Mapper != 7))
            {
                /** Signalize the assembler which of the labels is possibly get imported from other .prg's/.chr's */
                OutputFile.Write("s", ".autoimport +\r\n");

                /** Seacrh current segment for possible global labels **/
                OutputFile.Write("s", "\r\n;The following labels are referenced by other banks:\r\n\r\n");
                // Mappers other than 0 and 7 get an export list of every address in the block
                // whose label type is not UNKNOWN. This covers data as well as code, written as up
                // to eight names per .export line.
                i = 0;
                for (int wIndex = Beginning; wIndex < Ending; wIndex++)
                {
                    if ((i == 0) && (LabelInfo[BankNumber][wIndex & Mask].Type != clsNes.LabelStructure.TypeEnum.UNKNOWN))
                    {
                        OutputFile.Write("sa", "\t.export Lbl_", wIndex);
                        i++;
                    }
                    else if (i == 8)
                    {
                        // Once eight names are on a line, a newline is written and wIndex is
                        // stepped back so the loop increment rechecks the same address on a fresh
                        // line.
                        i = 0;
                        wIndex--;

                        OutputFile.Write("s", "\r\n");
                    }
                    else if (LabelInfo[BankNumber][wIndex & Mask].Type != clsNes.LabelStructure.TypeEnum.UNKNOWN)
                    {

                        OutputFile.Write("sa", ", Lbl_", wIndex);
                        i++;
                    }
                }
                OutputFile.Write("s", "\r\n\r\n");
            }

            // A DATA entry makes the loop jump ahead to the next CODE entry, while UNKNOWN bytes
            // are decoded as instructions in sequence. When a target's label changes, wIndex is
            // set to Beginning - 1 so the loop restarts at Beginning. Entries only rise, from
            // UNKNOWN to DATA to CODE, and a restart happens only on such a rise, so each entry
            // can cause at most two restarts and the pass ends.
            for (int wIndex = Beginning; wIndex < Ending; wIndex++)
            {

                /* if defined as data, skip to the next offset defined as code */
                if (LabelInfo[BankNumber][wIndex & Mask].Type == clsNes.LabelStructure.TypeEnum.DATA)
                    while ((LabelInfo[BankNumber][wIndex & Mask].Type != clsNes.LabelStructure.TypeEnum.CODE) && (wIndex < Ending))
                        wIndex++;

                /* Get current opcode */
                bTemp = PRGBlock[wIndex & Mask];

                /* Find its address size */
                switch (_2A03_instructionAddrMode[bTemp])
                {
                    // Modes with a one-byte operand skip that byte here; the loop increment then
                    // moves past the whole instruction.
                    case clsNes.IMM:
                    case clsNes.ZPA:
                    case clsNes.ZPX:
                    case clsNes.ZPY:
                    case clsNes.PRE:
                    case clsNes.POS:
                        wIndex++; // Skip the address            
                        break;
                    // Operands are little-endian. For example, BD 00 C0 is lda $C000,x, which
                    // marks 0xC000 as DATA if it was UNKNOWN. Targets below 0x8000 are ignored,
                    // and sta with X or Y indexing (0x9D, 0x99) is excluded from marking.
                    case clsNes.ABX:
                    case clsNes.ABY:
                        wIndex++;
                        wTempAddr = PRGBlock[wIndex & Mask];
                        wIndex++;
                        wTempAddr += PRGBlock[wIndex & Mask] << 8;
                        if ((wTempAddr >= (0x8000)) && (0x9D != bTemp) && (0x99 != bTemp))
                        {
                            if (LabelInfo[BankNumber][wTempAddr & Mask].Type == clsNes.LabelStructure.TypeEnum.UNKNOWN)
                            {
                                LabelInfo[BankNumber][wTempAddr & Mask].Type = clsNes.LabelStructure.TypeEnum.DATA;
                                wIndex = Beginning - 1; // Restart
                            }
                        }
                        break;
                    // Same as the indexed case, except that the store opcodes excluded are sty
                    // (0x8C), sta (0x8D) and stx (0x8E).
                    case clsNes.ABS:
                        wIndex++;
                        wTempAddr = PRGBlock[wIndex & Mask];
                        wIndex++;
                        wTempAddr += PRGBlock[wIndex & Mask] << 8;
                        if ((wTempAddr >= (0x8000)) && (0x8D != bTemp) && (0x8E != bTemp) && (0x8C != bTemp))
                        {
                            if (LabelInfo[BankNumber][wTempAddr & Mask].Type == clsNes.LabelStructure.TypeEnum.UNKNOWN)
                            {
                                LabelInfo[BankNumber][wTempAddr & Mask].Type = clsNes.LabelStructure.TypeEnum.DATA;
                                wIndex = Beginning - 1; // Restart
                            }
                        }
                        break;
                    // After the += 2, wIndex sits on the operand's high byte, so wIndex + 1 is the
                    // first byte after the three-byte jmp (0x6C, the only opcode with this mode).
                    // That byte is marked DATA because an indirect jump does not fall through.
                    case clsNes.IDR:
                        wIndex += 2;
                        if (LabelInfo[BankNumber][(wIndex + 1) & Mask].Type != clsNes.LabelStructure.TypeEnum.CODE)
                            LabelInfo[BankNumber][(wIndex + 1) & Mask].Type = clsNes.LabelStructure.TypeEnum.DATA;
                        break;
                    // Implied instructions have no operand to skip. Only rts (0x60) and rti (0x40)
                    // mark the following byte as DATA.
                    case clsNes.IMP:
                        if (((0x60 == bTemp) || (0x40 == bTemp)) && (LabelInfo[BankNumber][(wIndex + 1) & Mask].Type != clsNes.LabelStructure.TypeEnum.CODE))
                            LabelInfo[BankNumber][(wIndex + 1) & Mask].Type = clsNes.LabelStructure.TypeEnum.DATA;
                        break;
                    // The target is the address after the two-byte branch plus the signed offset.
                    // For example, a branch at 0x8010 with offset 0x05 sets wIndex to 0x8011 and
                    // the target to 0x8011 + 5 + 1 = 0x8017. An offset of 0xFE (-2) targets
                    // 0x8010, the branch itself.
                    case clsNes.REL:
                        wTempAddr = wIndex = wIndex + 1;
                        wTempAddr += (sbyte)PRGBlock[wIndex & Mask] + 1;
                        // A DATA label on the target, as after an rts, rti or jmp, is raised to
                        // CODE as well.
                        if (LabelInfo[BankNumber][wTempAddr & Mask].Type != clsNes.LabelStructure.TypeEnum.CODE)
                        {
                            LabelInfo[BankNumber][wTempAddr & Mask].Type = clsNes.LabelStructure.TypeEnum.CODE;
                            wIndex = Beginning - 1; // Restart
                        }
                        break;
                    // Covers jsr (0x20) and jmp (0x4C). Only jmp marks the byte after its three
                    // bytes as DATA, since jsr returns to it. A target at 0x8000 or above, such as
                    // 4C 00 80 giving 0x8000, becomes CODE and causes a restart.
                    case clsNes.JMP:
                        wIndex++;
                        wTempAddr = PRGBlock[wIndex & Mask];
                        wIndex++;
                        wTempAddr += PRGBlock[wIndex & Mask] << 8;
                        if ((0x4C == bTemp) && (LabelInfo[BankNumber][(wIndex + 1) & Mask].Type != clsNes.LabelStructure.TypeEnum.CODE))
                            LabelInfo[BankNumber][(wIndex + 1) & Mask].Type = clsNes.LabelStructure.TypeEnum.DATA;
                        if ((wTempAddr >= (0x8000)) && (LabelInfo[BankNumber][wTempAddr & Mask].Type != clsNes.LabelStructure.TypeEnum.CODE))
                        {
                            LabelInfo[BankNumber][wTempAddr & Mask].Type = clsNes.LabelStructure.TypeEnum.CODE;
                            wIndex = Beginning - 1; // Restart
                        }
                        break;
                    // An undefined opcode makes both it and the next byte DATA unless they are
                    // CODE. On the next iteration the DATA entry then skips ahead to the next CODE
                    // entry, without a restart.
                    case clsNes.NIL:
                        if ((LabelInfo[BankNumber][wIndex & Mask].Type != clsNes.LabelStructure.TypeEnum.CODE))
                            LabelInfo[BankNumber][wIndex & Mask].Type = clsNes.LabelStructure.TypeEnum.DATA;
                        if ((LabelInfo[BankNumber][(wIndex + 1) & Mask].Type != clsNes.LabelStructure.TypeEnum.CODE))
                            LabelInfo[BankNumber][(wIndex + 1) & Mask].Type = clsNes.LabelStructure.TypeEnum.DATA;
                        break;
                }
            }
            // The segment line follows the export list, so exports come before any code or data of
            // the block.
            OutputFile.Write("sss", ".segment \"", SegmentName, "\"\r\n");

            /* Dump, bytes, labels and assembly code */
            for (int wIndex = Beginning; wIndex < Ending; wIndex++)
            {


                /* Is this offset the beginning of an Hex dump ? */
                if (LabelInfo[BankNumber][wIndex & Mask].Type == clsNes.LabelStructure.TypeEnum.CODE)
                {
                    /* put a label in front of the instruction */
                    OutputFile.Write("sas", "\r\nLbl_", wIndex, ":\r\n");
                }
                else if (LabelInfo[BankNumber][wIndex & Mask].Type == clsNes.LabelStructure.TypeEnum.DATA)
                {
                    // A DATA entry starts a .byte run that continues up to the next labelled
                    // address (CODE or DATA) or up to Ending. The do loop always emits at least
                    // the labelled byte.
                    OutputFile.Write("sas", "\r\nLbl_", wIndex, ":\r\n");
                    OutputFile.Write("s", "\t.byte ");
                    // Output .byte list
                    bTemp = 0;
                    do
                    {
                        if (bTemp == 0)
                        {
                            OutputFile.Write("b", PRGBlock[wIndex & Mask]); // Hex value
                            wIndex++;
                            bTemp++;
                        }
                        else if (bTemp == 16)
                        {
                            // After 16 values a new .byte row starts without consuming a byte.
                            bTemp = 0;
                            OutputFile.Write("s", "\r\n\t.byte ");
                        }
                        else
                        {
                            OutputFile.Write("sb", ",", PRGBlock[wIndex & Mask]);
                            wIndex++;
                            bTemp++;
                        }
                    }
                    while ((wIndex < Ending) && (LabelInfo[BankNumber][wIndex & Mask].Type == clsNes.LabelStructure.TypeEnum.UNKNOWN));
                    OutputFile.Write("s", "\r\n");
                    // The run ends with wIndex on the next labelled address. Stepping it back lets
                    // the loop increment land on that address, so its label is not skipped.
                    wIndex--;
                    continue;
                }

                /* Otherwise dump assembly-like code */
                if (_2A03_instructionAddrMode[PRGBlock[wIndex & Mask]] != clsNes.NIL) // unless the code is badly defined
                    OutputFile.Write("sss", "\t", _2A03_instructionSet[PRGBlock[wIndex & Mask]], " "); // tabulation + mnemonic + space        

                // Each case advances wIndex over its operand bytes so the loop increment reaches
                // the next opcode. A CODE entry writes its label above and then falls through to
                // here.
                switch (_2A03_instructionAddrMode[PRGBlock[wIndex & Mask]])
                {
                    case clsNes.IMM:
                        wIndex++;
                        bTemp = PRGBlock[wIndex & Mask];
                        OutputFile.Write("sb", "#", bTemp);
                        break;
                    case clsNes.ZPA:
                        wIndex++;
                        bTemp = PRGBlock[wIndex & Mask];
                        OutputFile.Write("b", bTemp);
                        break;
                    case clsNes.ZPX:
                        wIndex++;
                        bTemp = PRGBlock[wIndex & Mask];
                        OutputFile.Write("bs", bTemp, ",x");
                        break;
                    case clsNes.ZPY:
                        wIndex++;
                        bTemp = PRGBlock[wIndex & Mask];
                        OutputFile.Write("bs", bTemp, ",y");
                        break;
                    // A target greater than Mask prints as a label; anything else prints as a
                    // number. For example, with a Mask of 0x7FFF, $8000 becomes Lbl_8000, $2002
                    // stays $2002, and $0012 becomes a:$0012. The a: prefix makes the assembler
                    // keep the three-byte absolute encoding instead of a shorter zero-page one.
                    case clsNes.ABS:
                    case clsNes.JMP:
                        wIndex++;
                        wTempAddr = PRGBlock[wIndex & Mask];
                        wIndex++;
                        wTempAddr += PRGBlock[wIndex & Mask] << 8;
                        if (wTempAddr > Mask)
                        {
                            OutputFile.Write("sa", "Lbl_", wTempAddr); // label
                        }
                        else
                        {
                            /* wTempAddr < 256 (implied zero page addressing) */
                            if (wTempAddr < 256)
                                OutputFile.Write("s", "a:");
                            /* absolute jump */
                            OutputFile.Write("w", wTempAddr); // wide
                        }
                        break;
                    case clsNes.ABX:
                        wIndex++;
                        wTempAddr = PRGBlock[wIndex & Mask];
                        wIndex++;
                        wTempAddr += PRGBlock[wIndex & Mask] << 8;
                        if (wTempAddr > Mask)
                        {
                            OutputFile.Write("sas", "Lbl_", wTempAddr, ",x"); // label
                        }
                        else
                        {
                            /* wTempAddr < 256 (implied zero page addressing) */
                            if (wTempAddr < 256)
                                OutputFile.Write("s", "a:");
                            /* absolute jump */
                            OutputFile.Write("ws", wTempAddr, ",x"); // wide
                        }
                        break;
                    case clsNes.ABY:
                        wIndex++;
                        wTempAddr = PRGBlock[wIndex & Mask];
                        wIndex++;
                        wTempAddr += PRGBlock[wIndex & Mask] << 8;
                        if (wTempAddr > Mask)
                        {
                            OutputFile.Write("sas", "Lbl_", wTempAddr, ",y"); // label
                        }
                        else
                        {
                            /* wTempAddr < 256 (implied zero page addressing) */
                            if (wTempAddr < 256)
                                OutputFile.Write("s", "a:");
                            /* absolute jump */
                            OutputFile.Write("ws", wTempAddr, ",y"); // wide
                        }
                        break;
                    // The pointer of an indirect jmp is always written as a number, never as a
                    // label.
                    case clsNes.IDR:
                        wIndex++;
                        wTempAddr = PRGBlock[wIndex & Mask];
                        wIndex++;
                        wTempAddr += PRGBlock[wIndex & Mask] << 8;
                        OutputFile.Write("sws", "(", wTempAddr, ")");
                        break;
                    case clsNes.PRE:
                        wIndex++;
                        bTemp = PRGBlock[wIndex & Mask];
                        OutputFile.Write("sbs", "(", bTemp, ",x)");
                        break;
                    case clsNes.POS:
                        wIndex++;
                        bTemp = PRGBlock[wIndex & Mask];
                        OutputFile.Write("sbs", "(", bTemp, "),y");
                        break;
                    // Uses the same target arithmetic as pass 1 and always writes a label
                    // reference, even when the target lies outside this block.
                    case clsNes.REL:
                        wTempAddr = wIndex = wIndex + 1;
                        wTempAddr += (sbyte)PRGBlock[wIndex & Mask] + 1;
                        OutputFile.Write("sa", "Lbl_", wTempAddr); // Label
                        break;
                    // No mnemonic was written for this opcode. The byte is emitted on its own line
                    // as .byte, followed by a remark.
                    case clsNes.NIL:
                        OutputFile.Write("sbs", "\r\n\t.byte ", PRGBlock[wIndex & Mask], "; Badly defined as code.");
                        break;
                }

                // Every decoded instruction ends its own line.
                OutputFile.Write("s", "\r\n");
            }

        }

    }
}

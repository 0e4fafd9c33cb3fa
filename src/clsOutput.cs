/*
 * Wraps a StreamWriter and writes assembler text through a short format string, in which each
 * character chooses how the matching argument is printed.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace SmartRENES
{
    public class clsOutput
    {
        public string strFilePath;
        private StreamWriter OutputFile;

        /// <summary>
        /// Leaves the writer null; only the path constructor opens one, and Write and Close need
        /// it.
        /// </summary>
        public clsOutput() {}

        public clsOutput(string  FilePath)
        {
            strFilePath = FilePath;
            OutputFile = new StreamWriter(strFilePath);
        }

        public void Close()
        {
            OutputFile.Close();
        }

        /* a string:
         *   b: byte
         *   w: word
         *   s: string
         *   a: Address of 16 bits
         * a byte:
         *   r:	raw byte (dec)
         * and a value
         */
        public void Write(string Format, params object[] List)
        {
            // Format[i] pairs with List[i]. A character not handled below skips its argument, and
            // a Format longer than List throws IndexOutOfRangeException.
            for (UInt16 i = 0; i < Format.Length; i++)
            {
                switch (Format[i])
                {
                    case 'b':
                        OutputFile.Write("$" + string.Format("{0:x2}", List[i]));
                        break;
                    case 'r':
                        // The argument is unboxed to byte, so it must be a boxed byte; 0x0A prints
                        // as 10.
                        OutputFile.Write((int)((byte)List[i]));
                        break;
                    case 'w':
                        OutputFile.Write("$" + string.Format("{0:x4}", List[i]));
                        break;
                    case 's':
                        OutputFile.Write(List[i]);
                        break;
                    case 'a': // 16 bit address + defined label.
                        // No "$" is written, so the value can follow "Lbl_"; 0xC000 gives
                        // Lbl_c000.
                        OutputFile.Write(string.Format("{0:x4}", List[i]));
                        break;
                }
            }
        }
    }
}

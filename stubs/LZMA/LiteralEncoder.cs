// Stand-in for the LZMA SDK's encoder side, for the server stand-in: writes a valid LZMA file that holds only literals.
using System;
using System.IO;

namespace SevenZip.Compression.LZMA
{
    public static class LiteralEncoder
    {
        /// <summary>
        /// The layout matchobjloadlogic reads: 5 property bytes (lc=0 lp=0 pb=0, dictionary 64 KiB), the length as an
        /// 8-byte little-endian long, then a range-coded stream in which every byte is a literal (no end marker).
        /// </summary>
        public static byte[] Compress(byte[] data)
        {
            MemoryStream outStream = new MemoryStream();
            outStream.WriteByte(0);
            outStream.Write(BitConverter.GetBytes(1u << 16), 0, 4);
            outStream.Write(BitConverter.GetBytes((long)data.Length), 0, 8);

            RangeEncoder rc = new RangeEncoder(outStream);
            ushort isMatch = 1024;
            ushort[] literal = new ushort[0x300];
            for (int i = 0; i < literal.Length; i++)
                literal[i] = 1024;

            foreach (byte b in data)
            {
                // State 0 and pos state 0 throughout, so one isMatch probability; 0 means "literal".
                rc.EncodeBit(ref isMatch, 0);
                int symbol = 1;
                for (int i = 7; i >= 0; i--)
                {
                    int bit = (b >> i) & 1;
                    rc.EncodeBit(ref literal[symbol], bit);
                    symbol = (symbol << 1) | bit;
                }
            }
            rc.Finish();
            return outStream.ToArray();
        }

        class RangeEncoder
        {
            readonly Stream stream;
            ulong low;
            uint range = 0xFFFFFFFF;
            byte cache;
            long cacheSize = 1;

            public RangeEncoder(Stream stream)
            {
                this.stream = stream;
            }

            public void EncodeBit(ref ushort prob, int bit)
            {
                uint bound = (range >> 11) * prob;
                if (bit == 0)
                {
                    range = bound;
                    prob = (ushort)(prob + ((2048 - prob) >> 5));
                }
                else
                {
                    low += bound;
                    range -= bound;
                    prob = (ushort)(prob - (prob >> 5));
                }
                while (range < (1u << 24))
                {
                    range <<= 8;
                    ShiftLow();
                }
            }

            // Bytes wait in cache (plus a run of 0xFF) until a carry out of low can no longer change them.
            void ShiftLow()
            {
                if (low < 0xFF000000UL || low > 0xFFFFFFFFUL)
                {
                    byte carry = (byte)(low >> 32);
                    byte b = cache;
                    do
                    {
                        stream.WriteByte((byte)(b + carry));
                        b = 0xFF;
                    } while (--cacheSize != 0);
                    cache = (byte)(low >> 24);
                }
                cacheSize++;
                low = (low & 0x00FFFFFFUL) << 8;
            }

            public void Finish()
            {
                for (int i = 0; i < 5; i++)
                    ShiftLow();
            }
        }
    }
}

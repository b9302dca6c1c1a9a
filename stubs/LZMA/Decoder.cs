// Stand-in for the LZMA SDK's decoder (SevenZip.Compression.LZMA.Decoder): a small LZMA decoder written from the format's description.
using System;
using System.IO;

namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}

namespace SevenZip.Compression.LZMA
{
    public class Decoder
    {
        const int NumStates = 12;
        const int MaxPosStates = 16;
        const int EndPosModelIndex = 14;
        const int NumFullDistances = 128;
        const int NumAlignBits = 4;
        const ushort ProbInit = 1024;

        int lc, lp, pb;
        uint dictSize;

        // Range decoder
        Stream input;
        uint range, code;

        // Probabilities
        ushort[] isMatch, isRep, isRepG0, isRepG1, isRepG2, isRep0Long;
        ushort[] literals, posSlots, posSpecial, align;
        LenDecoder lenDecoder, repLenDecoder;

        // Output window
        byte[] window;
        int windowPos;
        long totalOut;
        Stream output;

        /// <summary>Reads the 5 property bytes: lc/lp/pb packed in the first, then the dictionary size (little-endian).</summary>
        public void SetDecoderProperties(byte[] properties)
        {
            // Fewer than five bytes throws ArgumentException in this stub; the LZMA SDK's decoder
            // throws its own InvalidParamException.
            if (properties == null || properties.Length < 5)
                throw new ArgumentException("LZMA properties need 5 bytes");
            int d = properties[0];
            if (d >= 9 * 5 * 5)
                throw new InvalidDataException("bad LZMA properties byte");
            lc = d % 9;
            d /= 9;
            lp = d % 5;
            pb = d / 5;
            dictSize = BitConverter.ToUInt32(properties, 1);
        }

        /// <summary>Decodes from inStream to outStream; stops after outSize bytes (outSize &lt; 0: at the end marker). inSize is not needed.</summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            input = inStream;
            output = outStream;
            window = new byte[Math.Max(dictSize, 4096u)];
            windowPos = 0;
            totalOut = 0;
            InitProbs();

            // This stub rejects a stream whose first byte is not zero; the LZMA SDK's range
            // decoder reads the five opening bytes without checking the first.
            if (ReadByte() != 0)
                throw new InvalidDataException("LZMA stream must start with a zero byte");
            code = 0;
            range = 0xFFFFFFFF;
            for (int i = 0; i < 4; i++)
                code = (code << 8) | ReadByte();

            int state = 0;
            uint rep0 = 0, rep1 = 0, rep2 = 0, rep3 = 0;
            int pbMask = (1 << pb) - 1;

            while (outSize < 0 || totalOut < outSize)
            {
                int posState = (int)totalOut & pbMask;
                if (DecodeBit(isMatch, (state << 4) + posState) == 0)
                {
                    DecodeLiteral(state, rep0);
                    state = state < 4 ? 0 : (state < 10 ? state - 3 : state - 6);
                    continue;
                }

                int len;
                if (DecodeBit(isRep, state) == 0)
                {
                    rep3 = rep2;
                    rep2 = rep1;
                    rep1 = rep0;
                    len = lenDecoder.Decode(this, posState);
                    state = state < 7 ? 7 : 10;
                    rep0 = DecodeDistance(len);
                    if (rep0 == 0xFFFFFFFF)
                        break; // end marker
                }
                else
                {
                    if (totalOut == 0)
                        throw new InvalidDataException("LZMA repeat before any output");
                    if (DecodeBit(isRepG0, state) == 0)
                    {
                        if (DecodeBit(isRep0Long, (state << 4) + posState) == 0)
                        {
                            state = state < 7 ? 9 : 11;
                            PutByte(GetByte(rep0));
                            continue;
                        }
                    }
                    else
                    {
                        uint dist;
                        if (DecodeBit(isRepG1, state) == 0)
                        {
                            dist = rep1;
                        }
                        else
                        {
                            if (DecodeBit(isRepG2, state) == 0)
                            {
                                dist = rep2;
                            }
                            else
                            {
                                dist = rep3;
                                rep3 = rep2;
                            }
                            rep2 = rep1;
                        }
                        rep1 = rep0;
                        rep0 = dist;
                    }
                    len = repLenDecoder.Decode(this, posState);
                    state = state < 7 ? 8 : 11;
                }

                // Corrupt data throws InvalidDataException in this stub, where the LZMA SDK throws
                // its DataErrorException.
                if (rep0 >= totalOut || rep0 >= window.Length)
                    throw new InvalidDataException("LZMA distance out of range");
                for (int i = len + 2; i > 0 && (outSize < 0 || totalOut < outSize); i--)
                    PutByte(GetByte(rep0));
            }

            Flush();
            if (progress != null)
                progress.SetProgress(inStream.Position, totalOut);
        }

        void InitProbs()
        {
            isMatch = NewProbs(NumStates << 4);
            isRep = NewProbs(NumStates);
            isRepG0 = NewProbs(NumStates);
            isRepG1 = NewProbs(NumStates);
            isRepG2 = NewProbs(NumStates);
            isRep0Long = NewProbs(NumStates << 4);
            literals = NewProbs(0x300 << (lc + lp));
            posSlots = NewProbs(4 << 6);
            posSpecial = NewProbs(NumFullDistances - EndPosModelIndex + 1);
            align = NewProbs(1 << NumAlignBits);
            lenDecoder = new LenDecoder();
            repLenDecoder = new LenDecoder();
        }

        static ushort[] NewProbs(int count)
        {
            ushort[] probs = new ushort[count];
            for (int i = 0; i < count; i++)
                probs[i] = ProbInit;
            return probs;
        }

        void DecodeLiteral(int state, uint rep0)
        {
            int prevByte = totalOut > 0 ? GetByte(0) : 0;
            int litState = ((int)totalOut & ((1 << lp) - 1)) << lc;
            int baseIndex = 0x300 * (litState + (prevByte >> (8 - lc)));
            int symbol = 1;
            if (state >= 7)
            {
                int matchByte = GetByte(rep0);
                while (symbol < 0x100)
                {
                    int matchBit = (matchByte >> 7) & 1;
                    matchByte <<= 1;
                    int bit = (int)DecodeBit(literals, baseIndex + ((1 + matchBit) << 8) + symbol);
                    symbol = (symbol << 1) | bit;
                    if (bit != matchBit)
                        break;
                }
            }
            while (symbol < 0x100)
                symbol = (symbol << 1) | (int)DecodeBit(literals, baseIndex + symbol);
            PutByte((byte)symbol);
        }

        uint DecodeDistance(int len)
        {
            int lenState = Math.Min(len, 3);
            uint posSlot = BitTree(posSlots, lenState << 6, 6);
            if (posSlot < 4)
                return posSlot;
            int numDirectBits = (int)(posSlot >> 1) - 1;
            uint dist = (2 | (posSlot & 1)) << numDirectBits;
            if (posSlot < EndPosModelIndex)
                return dist + ReverseBitTree(posSpecial, (int)(dist - posSlot), numDirectBits);
            dist += DirectBits(numDirectBits - NumAlignBits) << NumAlignBits;
            return dist + ReverseBitTree(align, 0, NumAlignBits);
        }

        // --- range decoder ---

        uint ReadByte()
        {
            int b = input.ReadByte();
            // Running out of input throws here; the LZMA SDK's range decoder casts ReadByte's -1
            // to 0xFF and keeps decoding.
            if (b < 0)
                throw new InvalidDataException("LZMA stream ends early");
            return (uint)b;
        }

        void Normalize()
        {
            if (range < (1u << 24))
            {
                range <<= 8;
                code = (code << 8) | ReadByte();
            }
        }

        internal uint DecodeBit(ushort[] probs, int index)
        {
            uint prob = probs[index];
            uint bound = (range >> 11) * prob;
            uint bit;
            if (code < bound)
            {
                range = bound;
                probs[index] = (ushort)(prob + ((2048 - prob) >> 5));
                bit = 0;
            }
            else
            {
                range -= bound;
                code -= bound;
                probs[index] = (ushort)(prob - (prob >> 5));
                bit = 1;
            }
            Normalize();
            return bit;
        }

        uint DirectBits(int count)
        {
            uint result = 0;
            for (; count > 0; count--)
            {
                range >>= 1;
                uint bit = code >= range ? 1u : 0u;
                if (bit == 1)
                    code -= range;
                result = (result << 1) | bit;
                Normalize();
            }
            return result;
        }

        /// <summary>Decodes numBits bits, highest first, through a tree of probabilities at probs[offset + 1 ...].</summary>
        internal uint BitTree(ushort[] probs, int offset, int numBits)
        {
            uint m = 1;
            for (int i = 0; i < numBits; i++)
                m = (m << 1) | DecodeBit(probs, offset + (int)m);
            return m - (1u << numBits);
        }

        /// <summary>As BitTree, lowest bit first.</summary>
        uint ReverseBitTree(ushort[] probs, int offset, int numBits)
        {
            uint m = 1, symbol = 0;
            for (int i = 0; i < numBits; i++)
            {
                uint bit = DecodeBit(probs, offset + (int)m);
                m = (m << 1) | bit;
                symbol |= bit << i;
            }
            return symbol;
        }

        // --- output window ---

        /// <summary>The byte dist + 1 positions back.</summary>
        byte GetByte(uint dist)
        {
            int i = windowPos - (int)dist - 1;
            if (i < 0)
                i += window.Length;
            return window[i];
        }

        void PutByte(byte b)
        {
            window[windowPos++] = b;
            totalOut++;
            if (windowPos == window.Length)
            {
                output.Write(window, 0, windowPos);
                windowPos = 0;
            }
        }

        void Flush()
        {
            output.Write(window, 0, windowPos);
        }

        class LenDecoder
        {
            readonly ushort[] choice = NewProbs(2);
            readonly ushort[] low = NewProbs(MaxPosStates << 3);
            readonly ushort[] mid = NewProbs(MaxPosStates << 3);
            readonly ushort[] high = NewProbs(256);

            /// <summary>Match length minus 2: 0-7 low, 8-15 mid, 16-271 high.</summary>
            public int Decode(Decoder d, int posState)
            {
                if (d.DecodeBit(choice, 0) == 0)
                    return (int)d.BitTree(low, posState << 3, 3);
                if (d.DecodeBit(choice, 1) == 0)
                    return 8 + (int)d.BitTree(mid, posState << 3, 3);
                return 16 + (int)d.BitTree(high, 0, 8);
            }
        }
    }
}

using System;

namespace L2Base
{
    /// <summary>
    /// Save-file cipher. createAngouKey mixes the seed stored in the file header with a fixed program
    /// key. angou puts an 8-byte keyed check of the plain data in front and XORs it all with a
    /// keystream from that key; hukugou undoes it and returns null when the check does not match.
    /// </summary>
    public class Angoukun
    {
        private const ulong programKey = 0x4C32A96B3E71D05FUL;

        private ulong key;

        public void createAngouKey(long seed)
        {
            ulong s = (ulong)seed ^ programKey;
            this.key = next(ref s);
        }

        public byte[] angou(byte[] data)
        {
            byte[] ret = new byte[data.Length + 8];
            BitConverter.GetBytes(this.check(data)).CopyTo(ret, 0);
            data.CopyTo(ret, 8);
            this.crypt(ret);
            return ret;
        }

        public byte[] hukugou(byte[] data)
        {
            if (data == null || data.Length < 8)
            {
                return null;
            }
            byte[] work = (byte[])data.Clone();
            this.crypt(work);
            byte[] ret = new byte[work.Length - 8];
            Array.Copy(work, 8, ret, 0, ret.Length);
            if (BitConverter.ToUInt64(work, 0) != this.check(ret))
            {
                return null;
            }
            return ret;
        }

        private void crypt(byte[] buf)
        {
            ulong s = this.key;
            ulong r = 0;
            for (int i = 0; i < buf.Length; i++)
            {
                if ((i & 7) == 0)
                {
                    r = next(ref s);
                }
                buf[i] ^= (byte)(r >> ((i & 7) * 8));
            }
        }

        // FNV-1a over the data, started from the key and finished with the length.
        private ulong check(byte[] data)
        {
            ulong h = unchecked(this.key ^ 0xCBF29CE484222325UL);
            for (int i = 0; i < data.Length; i++)
            {
                h = unchecked((h ^ data[i]) * 0x100000001B3UL);
            }
            h ^= (ulong)data.Length;
            return next(ref h);
        }

        // splitmix64 step.
        private static ulong next(ref ulong s)
        {
            unchecked
            {
                s += 0x9E3779B97F4A7C15UL;
                ulong z = s;
                z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
                z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
                return z ^ (z >> 31);
            }
        }
    }
}

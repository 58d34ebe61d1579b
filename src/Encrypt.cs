/// <summary>
/// The protocol's encryption of packet bodies and of the login centre's replies.
/// </summary>
public static class Encrypt
{
    /// <summary>
    /// TEA, 16 rounds, in place and length-preserving: every whole 8-byte block (two little-endian
    /// words) is enciphered with the 128-bit key (4 words); the last len % 8 bytes are XORed with the
    /// key's bytes.
    /// </summary>
    public static class Tea16
    {
        /// <summary>
        /// Added to sum once per round. Decryption starts from the total after all rounds and
        /// subtracts it in reverse.
        /// </summary>
        const uint Delta = 0x9E3779B9;
        const int Rounds = 16;

        /// <summary>
        /// Reads four bytes low byte first, so bytes 01 02 03 04 make the word 0x04030201.
        /// </summary>
        static uint Word(byte[] buf, int i)
        {
            return (uint)(buf[i] | buf[i + 1] << 8 | buf[i + 2] << 16 | buf[i + 3] << 24);
        }

        static void SetWord(byte[] buf, int i, uint v)
        {
            buf[i] = (byte)v;
            buf[i + 1] = (byte)(v >> 8);
            buf[i + 2] = (byte)(v >> 16);
            buf[i + 3] = (byte)(v >> 24);
        }

        /// <summary>
        /// Only the bytes past the last whole block are XORed. For len 13, bytes 8 to 12 are XORed
        /// with the low bytes of key[2 % key.Length] and then the next word. XOR undoes itself, so
        /// encrypt and decrypt share this step.
        /// </summary>
        static void Tail(byte[] buf, int offset, int len, uint[] key)
        {
            int blocks = len / 8 * 8;
            for (int i = blocks; i < len; i++)
                buf[offset + i] ^= (byte)(key[(i / 4) % key.Length] >> (8 * (i % 4)));
        }

        public static void encrypt(byte[] buf, int offset, int len, uint[] key)
        {
            // Key words are indexed modulo the key length, so a two-word key uses key[0], key[1],
            // key[0], key[1].
            uint k0 = key[0], k1 = key[1 % key.Length], k2 = key[2 % key.Length], k3 = key[3 % key.Length];
            // The loop stops before a partial block; len 13 enciphers one block at offset and
            // leaves 5 bytes for Tail.
            for (int i = offset; i + 8 <= offset + len; i += 8)
            {
                uint v0 = Word(buf, i), v1 = Word(buf, i + 4), sum = 0;
                for (int r = 0; r < Rounds; r++)
                {
                    sum += Delta;
                    v0 += ((v1 << 4) + k0) ^ (v1 + sum) ^ ((v1 >> 5) + k1);
                    v1 += ((v0 << 4) + k2) ^ (v0 + sum) ^ ((v0 >> 5) + k3);
                }
                SetWord(buf, i, v0);
                SetWord(buf, i + 4, v1);
            }
            Tail(buf, offset, len, key);
        }

        public static void decrypt(byte[] buf, int offset, int len, uint[] key)
        {
            uint k0 = key[0], k1 = key[1 % key.Length], k2 = key[2 % key.Length], k3 = key[3 % key.Length];
            for (int i = offset; i + 8 <= offset + len; i += 8)
            {
                // unchecked lets Delta times 16 wrap modulo 2^32, which equals the sum encryption
                // reaches after its 16 additions.
                uint v0 = Word(buf, i), v1 = Word(buf, i + 4), sum = unchecked(Delta * Rounds);
                for (int r = 0; r < Rounds; r++)
                {
                    // This undoes the encryption rounds in reverse: v1 is restored before v0, and
                    // the sum is lowered after each round.
                    v1 -= ((v0 << 4) + k2) ^ (v0 + sum) ^ ((v0 >> 5) + k3);
                    v0 -= ((v1 << 4) + k0) ^ (v1 + sum) ^ ((v1 >> 5) + k1);
                    sum -= Delta;
                }
                SetWord(buf, i, v0);
                SetWord(buf, i + 4, v1);
            }
            Tail(buf, offset, len, key);
        }
    }
}

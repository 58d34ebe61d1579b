// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredString: the characters kept XOR-ed with a key,
// converting to and from string (null stays null) and compared by value.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public sealed class ObscuredString : System.IEquatable<ObscuredString>
    {
        private readonly int currentCryptoKey;
        private readonly char[] hiddenValue;

        private ObscuredString(string value)
        {
            currentCryptoKey = ObscuredKey.Next();
            hiddenValue = Crypt(value.ToCharArray(), currentCryptoKey);
        }

        private static char[] Crypt(char[] chars, int key)
        {
            for (int i = 0; i < chars.Length; i++)
                chars[i] = (char)(chars[i] ^ (char)(key >> (i % 2 * 8)));
            return chars;
        }

        public string GetDecrypted() { return new string(Crypt((char[])hiddenValue.Clone(), currentCryptoKey)); }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.GetDecrypted(); }

        public static bool operator ==(ObscuredString a, ObscuredString b)
        {
            if (ReferenceEquals(a, b)) return true;
            if ((object)a == null || (object)b == null) return false;
            return a.GetDecrypted() == b.GetDecrypted();
        }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }

        public bool Equals(ObscuredString other) { return this == other; }
        public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted(); }
    }
}

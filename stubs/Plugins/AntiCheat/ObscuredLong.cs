// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredLong: a long kept XOR-ed with a per-value key,
// converting to and from long.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredLong : System.IEquatable<ObscuredLong>
    {
        private long currentCryptoKey;
        private long hiddenValue;

        private ObscuredLong(long value)
        {
            currentCryptoKey = ((long)ObscuredKey.Next() << 32) | (uint)ObscuredKey.Next();
            hiddenValue = value ^ currentCryptoKey;
        }

        public long GetDecrypted() { return hiddenValue ^ currentCryptoKey; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.GetDecrypted(); }

        public static ObscuredLong operator ++(ObscuredLong input) { return new ObscuredLong(input.GetDecrypted() + 1); }
        public static ObscuredLong operator --(ObscuredLong input) { return new ObscuredLong(input.GetDecrypted() - 1); }

        public bool Equals(ObscuredLong other) { return GetDecrypted() == other.GetDecrypted(); }
        public override bool Equals(object obj) { return obj is ObscuredLong && Equals((ObscuredLong)obj); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}

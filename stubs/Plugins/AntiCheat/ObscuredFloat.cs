// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredFloat: the float's bits kept XOR-ed with a
// per-value key, converting to and from float.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredFloat : System.IEquatable<ObscuredFloat>
    {
        private int currentCryptoKey;
        private int hiddenValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = ObscuredKey.Next();
            hiddenValue = System.BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
        }

        public float GetDecrypted() { return System.BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey); }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.GetDecrypted(); }

        public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.GetDecrypted() + 1); }
        public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.GetDecrypted() - 1); }

        public bool Equals(ObscuredFloat other) { return GetDecrypted().Equals(other.GetDecrypted()); }
        public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}

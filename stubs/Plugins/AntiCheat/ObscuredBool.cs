// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredBool: a bool kept as a keyed number,
// converting to and from bool.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredBool : System.IEquatable<ObscuredBool>
    {
        private int currentCryptoKey;
        private int hiddenValue;

        private ObscuredBool(bool value)
        {
            currentCryptoKey = ObscuredKey.Next();
            hiddenValue = (value ? 1 : 0) ^ currentCryptoKey;
        }

        public bool GetDecrypted() { return (hiddenValue ^ currentCryptoKey) != 0; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.GetDecrypted(); }

        public bool Equals(ObscuredBool other) { return GetDecrypted() == other.GetDecrypted(); }
        public override bool Equals(object obj) { return obj is ObscuredBool && Equals((ObscuredBool)obj); }
        public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
        public override string ToString() { return GetDecrypted().ToString(); }
    }
}

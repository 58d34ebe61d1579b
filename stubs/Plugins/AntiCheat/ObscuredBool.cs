// Stand-in for the Anti-Cheat Toolkit's ObscuredBool: holds a bool and turns into one and back without a cast.
// (Nothing here reads the process memory, so the value is kept as it is.)
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredBool
    {
        readonly bool value;

        ObscuredBool(bool value) { this.value = value; }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool held) { return held.value; }

        public override bool Equals(object other) { return other is ObscuredBool o && o.value.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}

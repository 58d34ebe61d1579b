// Stand-in for the Anti-Cheat Toolkit's ObscuredInt: holds an int and turns into one and back without a cast.
// (Nothing here reads the process memory, so the value is kept as it is.)
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;

        ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt held) { return held.value; }

        public static ObscuredInt operator ++(ObscuredInt held) { return new ObscuredInt(held.value + 1); }

        public override bool Equals(object other) { return other is ObscuredInt o && o.value.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}

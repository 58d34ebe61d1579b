// Stand-in for the Anti-Cheat Toolkit's ObscuredLong: holds a long and turns into one and back without a cast.
// (Nothing here reads the process memory, so the value is kept as it is.)
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredLong
    {
        readonly long value;

        ObscuredLong(long value) { this.value = value; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong held) { return held.value; }

        public override bool Equals(object other) { return other is ObscuredLong o && o.value.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}

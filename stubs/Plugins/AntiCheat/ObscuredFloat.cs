// Stand-in for the Anti-Cheat Toolkit's ObscuredFloat: holds a float and turns into one and back without a cast.
// (Nothing here reads the process memory, so the value is kept as it is.)
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredFloat
    {
        readonly float value;

        ObscuredFloat(float value) { this.value = value; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat held) { return held.value; }

        public override bool Equals(object other) { return other is ObscuredFloat o && o.value.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}

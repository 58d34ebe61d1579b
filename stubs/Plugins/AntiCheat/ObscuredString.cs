// Stand-in for the Anti-Cheat Toolkit's ObscuredString: holds a string and turns into one and back without
// a cast (null stays null); == compares the text. (Nothing here reads the process memory, so the text is
// kept as it is.)
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public sealed class ObscuredString
    {
        readonly string text;

        ObscuredString(string text) { this.text = text; }

        public static implicit operator ObscuredString(string text) { return text == null ? null : new ObscuredString(text); }
        public static implicit operator string(ObscuredString held) { return held?.text; }

        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }

        public override bool Equals(object other) { return other is ObscuredString o && o.text == text; }
        public override int GetHashCode() { return text.GetHashCode(); }
        public override string ToString() { return text; }
    }
}

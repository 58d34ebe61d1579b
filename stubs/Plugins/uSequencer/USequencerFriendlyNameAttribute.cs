using System;

// Stand-in for WellFired uSequencer: the name an event shows in the sequence editor.
namespace WellFired
{
    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerFriendlyNameAttribute : Attribute
    {
        public USequencerFriendlyNameAttribute(string name) { }
    }
}

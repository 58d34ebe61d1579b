using System;

// Stand-in for WellFired uSequencer: the menu path an event is listed under in the sequence editor.
namespace WellFired
{
    [AttributeUsage(AttributeTargets.Class)]
    public class USequencerEventAttribute : Attribute
    {
        public USequencerEventAttribute(string path) { }
    }
}

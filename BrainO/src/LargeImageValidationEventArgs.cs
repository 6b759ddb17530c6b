using System;

namespace BrainO
{
    /// <summary>
    /// A change to the colours game's marker row: the level loaded, or the marker at position
    /// judged as type.
    /// </summary>
    public class LargeImageValidationEventArgs : EventArgs
    {
        public int level { get; set; }

        public int position { get; set; }

        public LargeImageValidationType type { get; set; }
    }
}

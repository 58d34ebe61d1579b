using UnityEngine;

namespace JALVIVO
{
    /// <summary>
    /// A piece of a text run: x and y are running measures while a run is measured; text and
    /// element.rect (relative to the run, y from its bottom) describe a piece handed back by the
    /// owner for drawing.
    /// </summary>
    public class TextElement
    {
        public struct Area
        {
            public Rect rect;
        }

        public float x;
        public float y;
        public Area element;
        public string text;
    }
}

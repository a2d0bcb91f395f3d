using System.Collections;
using System.Drawing;

namespace Syretro.Mce.mce2dvbs {
    /// <summary>
    /// Ordered list of the colours of a scheme; a TableColor value is the index of its slot.
    /// </summary>
    public class ColorCollection : CollectionBase {
        /// <summary>
        /// Appends the colours in the given order.
        /// </summary>
        public void AddRange(Color[] colors) {
            foreach (Color color in colors) {
                List.Add(color);
            }
        }

        /// <summary>
        /// The colour in the slot of the given TableColor.
        /// </summary>
        public Color this[TableColor color] {
            get { return (Color)List[(int)color]; }
        }
    }
}

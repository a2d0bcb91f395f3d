namespace Syretro.Mce.mce2dvbs {
    /// <summary>
    /// A colour scheme of the task pane controls: one colour for each TableColor slot.
    /// </summary>
    public interface IColorTable {
        /// <summary>
        /// The colours of the scheme, in the order of the TableColor enumeration.
        /// </summary>
        ColorCollection Colors { get; }
    }
}

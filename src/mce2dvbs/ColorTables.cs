using System.Windows.Forms.VisualStyles;

namespace Syretro.Mce.mce2dvbs {
    /// <summary>
    /// Gives the colour table that fits the running system.
    /// </summary>
    public sealed class ColorTables {
        private ColorTables() {
        }

        /// <summary>
        /// The table of the current XP colour scheme; blue where the scheme is not known.
        /// </summary>
        public static IColorTable Dynamic {
            get {
                switch (CurrentTheme) {
                    case XPThemeColor.Olive:
                        return new XPOliveColorTable();
                    case XPThemeColor.Silver:
                        return new XPSilverColorTable();
                    default:
                        return new XPBlueColorTable();
                }
            }
        }

        /// <summary>
        /// Maps the colour scheme of the visual styles onto XPThemeColor.
        /// </summary>
        private static XPThemeColor CurrentTheme {
            get {
                switch (VisualStyleInformation.ColorScheme) {
                    case "HomeStead":
                        return XPThemeColor.Olive;
                    case "Metallic":
                        return XPThemeColor.Silver;
                    default:
                        return XPThemeColor.Blue;
                }
            }
        }
    }
}

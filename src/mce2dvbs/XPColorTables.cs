/*
 * Three color tables each build a fixed 44-entry ColorCollection once and share it across every
 * instance of their class. Each class fills its collection in a static constructor, which the
 * runtime runs once before the type is first used, and its Colors property returns that same
 * collection. Entries 27 to 32 and 41 to 43 hold the same values in all three tables. The lists
 * differ elsewhere but share one length, so a caller that switches tables can keep asking for the
 * same entries.
 */
using System.Drawing;

namespace Syretro.Mce.mce2dvbs {
    /// <summary>
    /// Blue table; any number of instances can be created, and all of them read one static list.
    /// </summary>
    public class XPBlueColorTable : IColorTable {
        /// <summary>
        /// Shared by every instance and written only by the static constructor, so a change made
        /// through Colors is seen by all instances.
        /// </summary>
        static ColorCollection col;

        /// <summary>
        /// Runs once per AppDomain, before the first instance is built or the first static member
        /// is touched, so Colors never returns a null or half-filled list.
        /// </summary>
        static XPBlueColorTable() {
            col = new ColorCollection();
            // The order of these entries is the table's layout; inserting or removing one shifts
            // every later entry and desynchronises it from the other two tables.
            col.AddRange(new Color[] {
                Color.FromArgb(140, 170, 230),
                Color.FromArgb(100, 135, 220),
                Color.FromArgb(1, 72, 178),
                Color.FromArgb(42, 94, 210),
                Color.FromArgb(255, 255, 255),
                Color.FromArgb(66, 142, 255),
                Color.FromArgb(239, 243, 255),
                Color.FromArgb(255, 255, 255),
                Color.FromArgb(172, 205, 255),
                Color.FromArgb(255, 255, 255),
                Color.FromArgb(197, 210, 240),
                Color.FromArgb(33, 93, 198),
                Color.FromArgb(66, 142, 255),
                Color.FromArgb(215, 222, 248),
                Color.FromArgb(255, 255, 255),
                Color.FromArgb(170, 180, 210),
                Color.FromArgb(33, 93, 198),
                Color.FromArgb(66, 142, 255),
                Color.FromArgb(158, 190, 245),
                Color.FromArgb(195, 218, 249),
                Color.FromArgb(221, 236, 254),
                Color.FromArgb(129, 169, 226),
                Color.FromArgb(59, 97, 156),
                Color.FromArgb(39, 65, 118),
                Color.FromArgb(255, 255, 255),
                Color.FromArgb(0, 0, 128),
                Color.FromArgb(255, 213, 140),
                Color.FromArgb(255, 173, 85),
                Color.FromArgb(254, 145, 78),
                Color.FromArgb(255, 211, 142),
                Color.FromArgb(255, 244, 204),
                Color.FromArgb(255, 208, 145),
                Color.FromArgb(246, 246, 246),
                Color.FromArgb(0, 45, 150),
                Color.FromArgb(227, 239, 255),
                Color.FromArgb(147, 181, 231),
                Color.FromArgb(203, 221, 246),
                Color.FromArgb(121, 161, 220),
                Color.FromArgb(227, 239, 255),
                Color.FromArgb(135, 173, 228),
                Color.FromArgb(255, 238, 194),
                Color.FromArgb(255, 192, 111),
                Color.FromArgb(254, 128, 62),
                Color.FromArgb(106, 140, 203)
            });
        }

        #region IColorTable Members

        /// <summary>
        /// Hands out the shared collection itself rather than a copy, so callers should read it and
        /// not modify it.
        /// </summary>
        public ColorCollection Colors {
            get { return XPBlueColorTable.col; }
        }

        /// <summary>
        /// Nothing to set up per instance because all state is static.
        /// </summary>
        public XPBlueColorTable() {
        }
        #endregion
    }

    /// <summary>
    /// Olive table, built the same way as the blue one with its own shared list.
    /// </summary>
    public class XPOliveColorTable : IColorTable {
        static ColorCollection col;

        /// <summary>
        /// Same once-only initialisation as the blue table; the collection is complete before any
        /// instance can read it.
        /// </summary>
        static XPOliveColorTable() {
            col = new ColorCollection();

            // Keep this list the same length and in the same order as the other two tables, since
            // entries are requested by the same positions in each.
            col.AddRange(new Color[] {
                Color.FromArgb(204,217,173),
                Color.FromArgb(165,189,132),
                Color.FromArgb(120,140,66),
                Color.FromArgb(150,170,100),
                Color.FromArgb(255,255,255),
                Color.FromArgb(180,200,60),
                Color.FromArgb(246,246,236),
                Color.FromArgb(255,255,255),
                Color.FromArgb(191,207,154),
                Color.FromArgb(255,252,236),
                Color.FromArgb(224,232,184),
                Color.FromArgb(80,100,50),
                Color.FromArgb(180,200,60),
                Color.FromArgb(246,246,236),
                Color.FromArgb(255,255,255),
                Color.FromArgb(192,205,183),
                Color.FromArgb(80,100,50),
                Color.FromArgb(120,150,30),
                Color.FromArgb(217,217,167),
                Color.FromArgb(242,240,228),
                Color.FromArgb(244,247,222),
                Color.FromArgb(183,198,145),
                Color.FromArgb(96,128,88),
                Color.FromArgb(81,94,51),
                Color.FromArgb(255,255,255),
                Color.FromArgb(63,93,56),
                Color.FromArgb(255,213,140),
                Color.FromArgb(255,173,85),
                Color.FromArgb(254,145,78),
                Color.FromArgb(255,211,142),
                Color.FromArgb(255,244,204),
                Color.FromArgb(255,208,145),
                Color.FromArgb(244,244,238),
                Color.FromArgb(117,141,94),
                Color.FromArgb(236,240,213),
                Color.FromArgb(194,206,159),
                Color.FromArgb(230,230,209),
                Color.FromArgb(164,180,120),
                Color.FromArgb(255,255,237),
                Color.FromArgb(184,199,146),
                Color.FromArgb(255,238,194),
                Color.FromArgb(255,192,111),
                Color.FromArgb(254,128,62),
                Color.FromArgb(96,128,88)
            });

        }

        #region IColorTable Members

        /// <summary>
        /// Returns the single static collection shared by all olive instances.
        /// </summary>
        public ColorCollection Colors {
            get { return XPOliveColorTable.col; }
        }

        public XPOliveColorTable() {
        }
        #endregion
    }

    /// <summary>
    /// Silver table, built the same way with its own shared list.
    /// </summary>
    public class XPSilverColorTable : IColorTable {
        static ColorCollection col;

        /// <summary>
        /// Static constructor, so this list is filled exactly once however many instances exist.
        /// </summary>
        static XPSilverColorTable() {
            col = new ColorCollection();
            // Entries 27 to 32 and 41 to 43 repeat the values used in the blue and olive lists;
            // only the other entries give this table its own look.
            col.AddRange(new Color[] {
                Color.FromArgb(196, 200, 212),
                Color.FromArgb(176, 180, 200),
                Color.FromArgb(120, 120, 144),
                Color.FromArgb(185, 187, 208),
                Color.FromArgb(255, 255, 255),
                Color.FromArgb(200, 202, 212),
                Color.FromArgb(240, 240, 245),
                Color.FromArgb(255, 255, 255),
                Color.FromArgb(207, 215, 232),
                Color.FromArgb(255, 255, 255),
                Color.FromArgb(212, 212, 220),
                Color.FromArgb(0, 0, 0),
                Color.FromArgb(200, 202, 212),
                Color.FromArgb(240, 240, 245),
                Color.FromArgb(255, 255, 255),
                Color.FromArgb(187, 188, 202),
                Color.FromArgb(80, 66, 66),
                Color.FromArgb(120, 120, 144),
                Color.FromArgb(215, 215, 229),
                Color.FromArgb(243, 243, 247),
                Color.FromArgb(243, 244, 250),
                Color.FromArgb(153, 151, 181),
                Color.FromArgb(124, 124, 148),
                Color.FromArgb(84, 84, 117),
                Color.FromArgb(255, 255, 255),
                Color.FromArgb(75, 75, 111),
                Color.FromArgb(255, 213, 140),
                Color.FromArgb(255, 173, 85),
                Color.FromArgb(254, 145, 78),
                Color.FromArgb(255, 211, 142),
                Color.FromArgb(255, 244, 204),
                Color.FromArgb(255, 208, 145),
                Color.FromArgb(253, 250, 255),
                Color.FromArgb(124, 124, 148),
                Color.FromArgb(232, 233, 241),
                Color.FromArgb(186, 185, 205),
                Color.FromArgb(215, 215, 226),
                Color.FromArgb(128, 126, 158),
                Color.FromArgb(249, 249, 255),
                Color.FromArgb(159, 157, 185),
                Color.FromArgb(255, 238, 194),
                Color.FromArgb(255, 192, 111),
                Color.FromArgb(254, 128, 62),
                Color.FromArgb(110, 109, 143)
            });
        }

        #region IColorTable Members

        /// <summary>
        /// Same shared collection for every silver instance.
        /// </summary>
        public ColorCollection Colors {
            get { return XPSilverColorTable.col; }
        }

        public XPSilverColorTable() {
        }
        #endregion
    }

}

namespace Syretro.Mce.mce2dvbs
{
    /// <summary>
    /// Enumration defining the colors in the TableStyle.
    /// </summary>
    public enum TableColor
    {
        /// <summary>
        /// Start color of Taskpane background gradient.
        /// </summary>
        TaskPaneStart,

        /// <summary>
        /// End color of Taskpane background gradient.
        /// </summary>
        TaskPaneEnd,

        /// <summary>
        /// Start color of System task header background gradient.
        /// </summary>
        SystemTaskHeaderStart,

        /// <summary>
        /// End color of System task header background gradient.
        /// </summary>
        SystemTaskHeaderEnd,

        /// <summary>
        /// Text color of system task header in normal state.
        /// </summary>
        SystemTaskHeaderTextNormal,

        /// <summary>
        /// Text color of system task header in hover state.
        /// </summary>
        SystemTaskHeaderTextHover,

        /// <summary>
        /// Background color of system task area.
        /// </summary>
        SystemTaskBoxFill,

        /// <summary>
        /// Border color of system task area.
        /// </summary>
        SystemTaskBoxBorder,

        /// <summary>
        /// Button color of system task image.
        /// </summary>
        SystemTaskButtonColor,

        /// <summary>
        /// Start color of normal task header background gradient.
        /// </summary>
        NormalTaskHeaderStart,

        /// <summary>
        /// End color of normal task header background gradient.
        /// </summary>
        NormalTaskHeaderEnd,

        /// <summary>
        /// Text color of Normal task header in normal state.
        /// </summary>
        NormalTaskHeaderTextNormal,

        /// <summary>
        /// Text color of Normal task header in hover state.
        /// </summary>
        NormalTaskHeaderTextHover,

        /// <summary>
        /// Background color of normal task area.
        /// </summary>
        NormalTaskBoxFill,

        /// <summary>
        /// Border color of normal task area.
        /// </summary>
        NormalTaskBoxBorder,

        /// <summary>
        /// Button color of normal task image.
        /// </summary>
        NormalTaskButtonColor,

        /// <summary>
        /// Normal color of links within taskpane.
        /// </summary>
        LinkColorNormal,

        /// <summary>
        /// Hover color of links within taskpane
        /// </summary>
        LinkColorHover,

        /// <summary>
        /// Start color of background gradient of rebar.
        /// </summary>
        RebarGradientStart,

        /// <summary>
        /// End color of background gradient of rebar.
        /// </summary>
        RebarGradientEnd,

        /// <summary>
        /// Start color of background gradient of toolbar.
        /// </summary>
        ToolbarGradientStart,

        /// <summary>
        /// End color of background gradient of toolbar.
        /// </summary>
        ToolbarGradientEnd,

        /// <summary>
        /// Color of bottom boarder of toolbar.
        /// </summary>
        ToolbarBottom,

        /// <summary>
        /// Color of dark edge of gripper.
        /// </summary>
        GripperDark,

        /// <summary>
        /// Color of light edge of gripper.
        /// </summary>
        GripperLight,

        /// <summary>
        /// Border color of toolbar button.
        /// </summary>
        ToolbarButtonBorder,

        /// <summary>
        /// Start color of background gradient of toggeled toolbar button.
        /// </summary>
        ToolbarButtonToggledGradientStart,

        /// <summary>
        /// End color of background gradient of toggeled toolbar button.
        /// </summary>
        ToolbarButtonToggledGradientEnd,

        /// <summary>
        /// Start color of background gradient of pressed toolbar button.
        /// </summary>
        ToolbarButtonPressedGradientStart,

        /// <summary>
        /// End color of background gradient of pressed toolbar button.
        /// </summary>
        ToolbarButtonPressedGradientEnd,

        /// <summary>
        /// Start color of background gradient of toolbar button in hover state.
        /// </summary>
        ToolbarButtonHoverGradientStart,

        /// <summary>
        /// End color of background gradient of toolbar button in hover state.
        /// </summary>
        ToolbarButtonHoverGradientEnd,

        /// <summary>
        /// Color of background of popup menu.
        /// </summary>
        PopupMenuBackground,

        /// <summary>
        /// Color of border of popup menu.
        /// </summary>
        PopupMenuBorder,

        /// <summary>
        /// Start color of background gradient of menubar item.
        /// </summary>
        MenuBarItemGradientStart,

        /// <summary>
        /// End color of background gradient of menubar item.
        /// </summary>
        MenuBarItemGradientEnd,

        /// <summary>
        /// Start color of background gradient of uncommon menu item.
        /// </summary>
        PopupMenuItemUncommonGradientStart,

        /// <summary>
        /// End color of background gradient of uncommon menu item.
        /// </summary>
        PopupMenuItemUncommonGradientEnd,

        /// <summary>
        /// Start color of background gradient of common menu item.
        /// </summary>
        PopupMenuItemCommonGradientStart,

        /// <summary>
        ///End color of background gradient of common menu item.
        /// </summary>
        PopupMenuItemCommonGradientEnd,

        /// <summary>
        /// Background color of highlighted menu item.
        /// </summary>
        PopupMenuItemSelected,

        /// <summary>
        /// Background color of checked menu item.
        /// </summary>
        PopupMenuItemChecked,

        /// <summary>
        /// Backgrund color of checked menu item in hover state.
        /// </summary>
        PopupMenuItemCheckedHover,

        /// <summary>
        /// Color of separator line.
        /// </summary>
        Separator,
    }

    /// <summary>
    /// Enumeration of the avialable built in styles.
    /// </summary>
    public enum XPThemeColor
    {
        /// <summary>
        /// Blue style.
        /// </summary>
        Blue,
        /// <summary>
        /// Silver style.
        /// </summary>
        Silver,
        /// <summary>
        /// Olive style.
        /// </summary>
        Olive,
        /// <summary>
        /// Classic style.
        /// </summary>
        Classic,
    }

    /// <summary>
    /// Display state of a task pane group.
    /// </summary>
    public enum GroupState
    {
        /// <summary>
        /// The group shows its content.
        /// </summary>
        Expanded,
        /// <summary>
        /// Only the title of the group shows.
        /// </summary>
        Collapsed,
    }

    /// <summary>
    /// Arrows drawn by DrawUtil.DrawGlyph.
    /// </summary>
    public enum Glyph
    {
        /// <summary>
        /// Arrow pointing up.
        /// </summary>
        Up,
        /// <summary>
        /// Arrow pointing down.
        /// </summary>
        Down,
    }
}

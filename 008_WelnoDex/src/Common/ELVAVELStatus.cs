namespace WelnoDex.Common
{
    /// <summary>
    /// Slots of the four-state button images; ImageStatusCount is the array size, and the tiles
    /// keep their template brush in that last slot.
    /// </summary>
    public enum ImageStatus
    {
        ImageStatusNormal = 0,
        ImageStatusHover = 1,
        ImageStatusPress = 2,
        ImageStatusDisable = 3,
        ImageStatusCount = 4
    }

    /// <summary>
    /// Slot of the settings button's normal image.
    /// </summary>
    public enum ButtonStatus
    {
        Normal = 0
    }

    /// <summary>
    /// Slots of the tile background brushes (ROGAppTileImage, ROGHardwareTileImage).
    /// </summary>
    public enum TileApplicationBackgorundStyle
    {
        NormalBackground = 0,
        HoverBackground = 1,
        DarkBackground = 2,
        DisableBackground = 3,
        TemplateBackground = 4
    }

    /// <summary>
    /// Slots of the toggle switch's ON and OFF images.
    /// </summary>
    public enum ToggleSwitchStatues
    {
        NormalStatus = 0,
        HoverStatus = 1,
        DisableStatus = 2
    }

    /// <summary>
    /// ProgressBarType 0: red at or over the threshold, the second colour below it.
    /// </summary>
    public enum ROGProgressBarColorType
    {
        COLOR_BY_THRESHOLD = 0
    }

    /// <summary>
    /// Slots of the progress bars' colour lists.
    /// </summary>
    public enum ProgressBarColorIndex
    {
        PROGRESS_BAR_RED = 0,
        PROGRESS_BAR_WHITE = 1,
        PROGRESS_BAR_BLUE = 2
    }
}

namespace Crossing
{
    /// <summary>
    /// The player's controls. Keys, the desktop one, is 0: the settings screen skips it on mobile.
    /// </summary>
    public enum InputType
    {
        Keys,
        Touch,
        Gyro
    }
}

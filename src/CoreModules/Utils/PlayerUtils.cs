public static class PlayerUtils
{
    public static Player LocalPlayer { get; set; }
}

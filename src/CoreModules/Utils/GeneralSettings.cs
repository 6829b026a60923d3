public static class GeneralSettings
{
    public const string FavoriteLayout = nameof(FavoriteLayout);
}

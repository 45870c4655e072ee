namespace TinyDerby.Host
{
    public static partial class Scenes
    {
        static void RegisterMenus() { }
    }
}

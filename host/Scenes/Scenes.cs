// Registers every scene and prefab builder with the engine stand-in, as Unity's build settings list them.
namespace TinyDerby.Host
{
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            RegisterMenus();
            RegisterRace();
            RegisterPodium();
            RegisterOptions();
            RegisterTutorials();
        }
    }
}

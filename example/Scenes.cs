// The game's three scenes in build order, built in code the way Unity's scene loader builds them from the scene
// files: 0 PrePreload, 1 Preload (chunks and character parts load), 2 the game.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Alrenix.Example
{
    /// References the parts of the game scene share.
    public class GameRefs
    {
        public Transform World;
        public Transform Canvas;
    }

    public static partial class Scenes
    {
        public static void Register()
        {
            RegisterWorldAssets();
            RegisterLevelAssets();
            EngineHost.RegisterScene(0, "PrePreload", s => Kit.Make<PrePreload>("PrePreload"));
            EngineHost.RegisterScene(1, "Preload", BuildPreload);
            EngineHost.RegisterScene(2, "Game", BuildGame);
        }

        static void BuildGame(Scene scene)
        {
            var refs = new GameRefs { World = Kit.Go("World").transform, Canvas = Kit.Go("Canvas").AddComponent<RectTransform>() };
            BuildWorld(refs);
            BuildLevel(refs);
            BuildHud(refs);
            BuildPrompts(refs);
        }
    }
}

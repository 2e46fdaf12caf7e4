using System.IO;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // A fresh headless player per test: the engine stand-in's state is global.
    public static class Fresh
    {
        public static string Player()
        {
            HeadlessPlayer.Reset();
            var data = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
            HeadlessPlayer.Initialize(data);
            return data;
        }

        // A scene object as the first scene would hold it: its serialized references are blank placeholders.
        public static T SceneObject<T>() where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var c = go.AddComponent<T>();
            Placeholders.Fill(c);
            go.SetActive(true);
            return c;
        }
    }
}

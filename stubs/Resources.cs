// Stand-in for Unity's Resources, Application and Debug: assets are read from Resources/ in the
// output folder, and the console is standard output.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// path.json is a TextAsset, path.png a Texture (an empty file is a blank placeholder), path.prefab a
        /// placeholder GameObject asset with an Animator, a Renderer and one child per non-empty line. Null
        /// when there is no such file.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".json"))
                return new TextAsset { name = name, text = File.ReadAllText(file + ".json") };
            if (File.Exists(file + ".png"))
                return new Texture { name = name };
            if (!File.Exists(file + ".prefab"))
                return null;
            GameObject asset = new GameObject(name);
            asset.AddComponent<Animator>();
            asset.AddComponent<Renderer>();
            foreach (string line in File.ReadAllLines(file + ".prefab").Where(each => each.Trim() != ""))
                new GameObject(line.Trim()).transform.parent = asset.transform;
            foreach (GameObject each in asset.Hierarchy())
                GameObject.scene.Remove(each);
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class Application
    {
        /// <summary>The working folder.</summary>
        public static string persistentDataPath
        {
            get { return Directory.GetCurrentDirectory(); }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}

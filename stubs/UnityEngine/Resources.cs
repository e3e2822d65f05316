// Stand-in for UnityEngine.Resources: assets are files under the build output's Resources/ folder
// (copied from src/Resources). A GameObject is built from its view file "<path>.view" (see View.cs);
// missing art (textures, sprites, materials, clips) is a blank placeholder of the asked type.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Folder that holds the Resources (default: Resources/ beside the program).</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(GameObject));
        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = View.LoadPrefab(Path.Combine(Root, path + ".view"));
                if (go == null) return null;
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            if (type == typeof(TextAsset))
            {
                var file = Path.Combine(Root, path + ".txt");
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
            }
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }
}

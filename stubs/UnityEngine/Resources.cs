// Stand-in for the Unity engine's Resources (UnityEngine), written for this project's scripts.
// Loads <AppContext.BaseDirectory>/Resources/<path>.<ext>; .wav files become AudioClips (from the header).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            // Only a .wav file asked for as an AudioClip, or a type it derives from, loads. Any
            // other asset gives null, where the engine would load textures, prefabs and other
            // asset types.
            foreach (string f in Directory.GetFiles(dir, file + ".*"))
                if (Path.GetExtension(f).ToLowerInvariant() == ".wav" && systemTypeInstance.IsAssignableFrom(typeof(AudioClip)))
                    return ReadWav(f, file);
            return null;
        }

        // Reads the RIFF chunks: channels and rate from "fmt ", the sample count from the "data" size.
        static AudioClip ReadWav(string file, string name)
        {
            try
            {
                using var r = new BinaryReader(File.OpenRead(file));
                if (new string(r.ReadChars(4)) != "RIFF") return null;
                r.ReadInt32();
                if (new string(r.ReadChars(4)) != "WAVE") return null;
                int channels = 0, frequency = 0, blockAlign = 0;
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    string id = new string(r.ReadChars(4));
                    int size = r.ReadInt32();
                    long next = r.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        r.ReadInt16();
                        channels = r.ReadInt16();
                        frequency = r.ReadInt32();
                        r.ReadInt32();
                        blockAlign = r.ReadInt16();
                    }
                    else if (id == "data" && blockAlign > 0)
                        return AudioClip.Create(name, size / blockAlign, channels, frequency, false);
                    r.BaseStream.Position = next;
                }
            }
            catch (IOException) { }
            catch (ArgumentException) { }
            return null;
        }
    }
}

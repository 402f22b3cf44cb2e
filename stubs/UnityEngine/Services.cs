// Stand-in for the Unity engine, which cannot run here: Debug, Application, SceneManager, PlayerPrefs,
// Input, Time, AudioSource, UI.Button and the inspector's attributes, with only the members the scripts
// call. There are no scene files, browser or sound device: what is asked for is printed and kept in Host.Log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Print(message.ToString());
        }

        public static void LogError(object message, Object context = null)
        {
            Host.Print(message.ToString(), true);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }
    }

    public static class Application
    {
        /// <summary>
        /// Build index of the scene that is running; the host sets it when it builds the scene
        /// </summary>
        public static int loadedLevel;

        public static void LoadLevel(int index)
        {
            Host.Print("Application.LoadLevel(" + index + ")");
        }

        public static void OpenURL(string url)
        {
            Host.Print("Application.OpenURL(" + url + ")");
        }

        public static void Quit()
        {
            Host.Print("Application.Quit()");
            Host.Quitting = true;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Host.DeltaTime; }
        }
    }

    public enum KeyCode
    {
        O = 111
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Host.m_keysDown.Contains(key);
        }
    }

    /// <summary>
    /// Saved values, kept in a plain file of key=value lines
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Stand-in's own: the file that keeps the values, in the working directory unless set
        /// </summary>
        public static string path = "PlayerPrefs.txt";

        public static int GetInt(string key)
        {
            return Read().TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
        }

        static Dictionary<string, int> Read()
        {
            if (!File.Exists(path))
                return new Dictionary<string, int>();

            return File.ReadAllLines(path).Where(line => line.Contains('='))
                .Select(line => line.Split('='))
                .ToDictionary(pair => pair[0].Trim(), pair => int.Parse(pair[1]));
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Host.Print("AudioSource.PlayOneShot(" + clip.name + ")");
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Host.Print("SceneManager.LoadScene(" + sceneName + ")");
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

// Stand-in for the parts of the Unity engine that the game touches beside the scene: values,
// assets as blank named placeholders, UI components, screen, application, sound and log lines,
// the Android bridge (it records calls; nothing runs on a device) and analytics (printed).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(); }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public enum TextureFormat
    {
        RGB24
    }

    /// <summary>
    /// Nothing is rendered here, so the pixels read from the screen stay black.
    /// </summary>
    public class Texture2D : Object
    {
        private readonly int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", Big(width).Concat(Big(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Fastest))
            {
                zlib.Write(new byte[height * (1 + width * 3)]);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] Big(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] body = type.Select(c => (byte)c).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            png.Write(Big(data.Length));
            png.Write(body);
            png.Write(Big((int)~crc));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 here; Unity reports the actual screen or window size.
        /// </summary>
        public static int width
        {
            get { return 720; }
        }
        public static int height
        {
            get { return 1280; }
        }
    }

    public enum SystemLanguage
    {
        English,
        Russian
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            // Only Russian or English here, taken from the current UI culture; Unity reports the
            // device language from a much longer list.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }

        public static string persistentDataPath
        {
            // A persistentData folder under the temp path, created on every read. Unity gives a
            // per-application folder.
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "persistentData")).FullName; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class AudioSource : Component
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Debug.Log("Sound: " + clip.name);
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    /// <summary>
    /// Keeps what is called on a Java object: an intent's action, type and extras.
    /// </summary>
    public class AndroidJavaObject
    {
        public static AndroidJavaObject LastStartedIntent;
        public readonly string className;
        public readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        public string action, type;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            // A string static gives back the field's own name, and any other type gives a new
            // object named after it. Unity reads the Java field's value.
            return (T)(typeof(T) == typeof(string) ? fieldName : (object)new AndroidJavaObject(fieldName));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)(object)new AndroidJavaObject(className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "setAction":
                    action = (string)args[0];
                    break;
                case "setType":
                    type = (string)args[0];
                    break;
                case "putExtra":
                    extras[(string)args[0]] = args[1];
                    break;
                case "startActivity":
                    LastStartedIntent = (AndroidJavaObject)args[0];
                    Debug.Log("Android: " + className + " starts " + LastStartedIntent);
                    break;
            }
        }

        public override string ToString()
        {
            return action == null ? className : $"{action} {type} " + string.Join(" ", extras.Select(e => $"{e.Key}={e.Value}"));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Text, like Image and Button, is a MonoBehaviour; here it derives from Component
    /// directly.
    /// </summary>
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Button : Component
    {
        public bool interactable = true;
        [NonSerialized]
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void RemoveAllListeners()
            {
                listeners.Clear();
            }

            public void Invoke()
            {
                listeners.ToList().ForEach(call => call());
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // Only the event name is printed and eventData is ignored, whereas Unity sends the
            // event with its data.
            Debug.Log("Analytics: " + customEventName);
        }
    }
}

// Stand-in for Unity's assets, camera, audio and WWW (the engine is not available here), with only
// the members that src/ and the other stand-ins call. Nothing is drawn or heard: a texture is its
// name and size, a sound is its name.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int iWidth, int iHeight)
        {
            width = iWidth;
            height = iHeight;
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }
        public void PlayOneShot(AudioClip audioClip)
        {
            clip = audioClip;
            Play();
        }
        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; }

        public static Camera main
        {
            get { return (Camera)FindObjectOfType(typeof(Camera)); }
        }
    }

    // Every resource is a blank placeholder texture of that name.
    public static class Resources
    {
        public static Object Load(string strName)
        {
            return new Texture2D(2, 2) { name = strName };
        }
        public static void UnloadUnusedAssets()
        {
        }
    }

    // file:// reads the disk at once; http:// is fetched in the background, from loopback only.
    public class WWW : IDisposable
    {
        private static HttpClient m_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private Task<byte[]> m_Task;
        private string m_strName;

        public WWW(string strURL)
        {
            m_strName = Path.GetFileName(strURL.Split('?')[0]);
            try
            {
                Uri uri = new Uri(strURL);
                if (uri.IsFile)
                {
                    m_Task = Task.FromResult(File.ReadAllBytes(uri.LocalPath));
                }
                else if (uri.Scheme != "http" || !uri.IsLoopback)
                {
                    throw new InvalidOperationException("No network here but loopback: " + strURL);
                }
                else
                {
                    m_Task = m_Http.GetByteArrayAsync(uri);
                }
            }
            catch (Exception e)
            {
                m_Task = Task.FromException<byte[]>(e);
            }
        }

        public bool isDone
        {
            get { return m_Task.IsCompleted; }
        }
        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
        public string error
        {
            get { return m_Task.IsFaulted ? m_Task.Exception.InnerException.Message : null; }
        }
        public byte[] bytes
        {
            get { return m_Task.IsCompletedSuccessfully ? m_Task.Result : new byte[0]; }
        }
        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }
        // The size comes from a PNG's header; anything else gives Unity's 8 x 8.
        public Texture2D texture
        {
            get
            {
                byte[] png = bytes;
                bool bPng = png.Length >= 24 && png[1] == 'P' && png[2] == 'N' && png[3] == 'G';
                int iWidth = bPng ? (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19] : 8;
                int iHeight = bPng ? (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23] : 8;
                return new Texture2D(iWidth, iHeight) { name = m_strName };
            }
        }
        public AudioClip audioClip
        {
            get { return new AudioClip { name = m_strName }; }
        }
        public void Dispose()
        {
        }
    }
}

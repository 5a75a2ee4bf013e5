// Stand-in for UnityEngine.WWW, WWWForm and AssetBundle (Unity engine API). There is no network: file:// URLs read the
// file, any other URL ends at once with the error "no network". Asset bundles cannot be read.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly string m_Url;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, (byte[])null) { }
        public WWW(string url, byte[] postData)
        {
            m_Url = url;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring(7));
                if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
                else m_Error = "Couldn't open file " + path;
            }
            else
            {
                m_Error = "no network";
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return m_Error; } }
        /// <summary>Bundles cannot be read by the stand-in.</summary>
        public AssetBundle assetBundle { get { return null; } }

        public void Dispose() { }
    }

    public sealed class WWWForm
    {
    }

    public class AssetBundle : Object
    {
        public AssetBundle() { }
    }
}

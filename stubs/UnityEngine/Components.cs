// Stand-in for Unity's built-in components: the orthographic Camera, 2D box colliders with
// Physics2D's area query and trigger messages, and renderers, particles, materials, sprites and
// textures kept as data (nothing is drawn). Unity is the host and is not on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Works out positions and bounds from transforms and Screen: the camera maps screen, viewport
    /// and world points with orthographic formulas, collider and sprite bounds are axis-aligned
    /// boxes, and Physics2D scans Engine.Objects for enabled colliders on active objects, both for
    /// OverlapArea and for the trigger pass that Engine.Frame runs.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>The camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject tObject in Engine.Objects)
                {
                    if (tObject.tag == "MainCamera" && tObject.activeInHierarchy)
                    {
                        Camera tCamera = tObject.GetComponent<Camera>();
                        if (tCamera != null && tCamera.enabled) return tCamera;
                    }
                }
                return null;
            }
        }

        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        /// <summary>
        /// Treats every camera as orthographic and ignores its rotation, unlike Unity, which
        /// projects through the camera's full matrix and supports perspective.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 vCamera = transform.position;
            float fHalfHeight = orthographicSize;
            float fHalfWidth = orthographicSize * aspect;
            return new Vector3(vCamera.x + (position.x / Screen.width * 2f - 1f) * fHalfWidth,
                vCamera.y + (position.y / Screen.height * 2f - 1f) * fHalfHeight, vCamera.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 vCamera = transform.position;
            float fHalfHeight = orthographicSize;
            float fHalfWidth = orthographicSize * aspect;
            return new Vector3(0.5f + (position.x - vCamera.x) / (2f * fHalfWidth),
                0.5f + (position.y - vCamera.y) / (2f * fHalfHeight), position.z - vCamera.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// Ignores rotation, unlike Unity, whose bounds enclose the rotated box.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 vScale = transform.lossyScale;
                Vector3 vCenter = transform.TransformPoint(offset);
                return new Bounds(vCenter, new Vector3(Math.Abs(size.x * vScale.x), Math.Abs(size.y * vScale.y), 0f));
            }
        }
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Colliders()
        {
            foreach (GameObject tObject in Engine.Objects.ToArray())
            {
                if (!tObject.activeInHierarchy) continue;
                foreach (Component tComponent in tObject.m_tComponents)
                {
                    if (tComponent is Collider2D tCollider && tCollider.enabled && !tCollider.m_bDestroyed) yield return tCollider;
                }
            }
        }

        static bool Overlaps(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }

        /// <summary>The first enabled collider on an active object of the mask's layers that overlaps the box.</summary>
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 vMin = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            Vector2 vMax = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            Bounds tArea = new Bounds(0.5f * (vMin + vMax), vMax - vMin);
            foreach (Collider2D tCollider in Colliders())
            {
                if ((layerMask & (1 << tCollider.gameObject.layer)) != 0 && Overlaps(tArea, tCollider.bounds)) return tCollider;
            }
            return null;
        }

        /// <summary>Sends OnTriggerStay2D to both objects of each overlapping pair where one is a trigger.</summary>
        internal static void SendTriggers()
        {
            // Unlike Unity, no Rigidbody2D is needed, and OnTriggerEnter2D and OnTriggerExit2D are
            // never sent.
            List<Collider2D> tColliders = new List<Collider2D>(Colliders());
            for (int i = 0; i < tColliders.Count; i++)
            {
                for (int j = i + 1; j < tColliders.Count; j++)
                {
                    Collider2D a = tColliders[i], b = tColliders[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !Overlaps(a.bounds, b.bounds)) continue;
                    Engine.SendMessage(a.gameObject, "OnTriggerStay2D", b);
                    Engine.SendMessage(b.gameObject, "OnTriggerStay2D", a);
                }
            }
        }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public string sortingLayerName = "Default";

        /// <summary>
        /// Returns the shared material itself, while Unity's getter gives the renderer its own
        /// copy.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;

        /// <summary>
        /// Sized from size rather than from the sprite; in Unity, size matters only in sliced or
        /// tiled draw mode.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 vScale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * vScale.x), Math.Abs(size.y * vScale.y), 0f));
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class ParticleSystemRenderer : Renderer { }

    /// <summary>Counts what it emits; nothing is simulated.</summary>
    public class ParticleSystem : Component
    {
        public int particleCount { get; private set; }

        /// <summary>
        /// The count never falls, unlike Unity, where particles expire.
        /// </summary>
        public void Emit(int count) { particleCount += count; }
    }

    public enum TextureFormat { RGB24, RGBA32 }

    /// <summary>A blank image: ReadPixels reads nothing from the screen, EncodeToPNG gives a real PNG.</summary>
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            MemoryStream tRaw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                tRaw.WriteByte(0);
                tRaw.Write(new byte[width * 3], 0, width * 3);
            }
            MemoryStream tCompressed = new MemoryStream();
            using (ZLibStream tZlib = new ZLibStream(tCompressed, CompressionLevel.Optimal, true)) tRaw.WriteTo(tZlib);

            MemoryStream tPng = new MemoryStream();
            tPng.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] tHeader = new byte[13];
            WriteInt(tHeader, 0, width);
            WriteInt(tHeader, 4, height);
            tHeader[8] = 8;
            tHeader[9] = 2;
            WriteChunk(tPng, "IHDR", tHeader);
            WriteChunk(tPng, "IDAT", tCompressed.ToArray());
            WriteChunk(tPng, "IEND", new byte[0]);
            return tPng.ToArray();
        }

        static void WriteInt(byte[] o_tBuffer, int i_iOffset, int i_iValue)
        {
            o_tBuffer[i_iOffset] = (byte)(i_iValue >> 24);
            o_tBuffer[i_iOffset + 1] = (byte)(i_iValue >> 16);
            o_tBuffer[i_iOffset + 2] = (byte)(i_iValue >> 8);
            o_tBuffer[i_iOffset + 3] = (byte)i_iValue;
        }

        static void WriteChunk(Stream o_tStream, string i_sType, byte[] i_tData)
        {
            byte[] tLength = new byte[4];
            WriteInt(tLength, 0, i_tData.Length);
            o_tStream.Write(tLength, 0, 4);
            byte[] tBody = new byte[4 + i_tData.Length];
            for (int i = 0; i < 4; i++) tBody[i] = (byte)i_sType[i];
            Array.Copy(i_tData, 0, tBody, 4, i_tData.Length);
            o_tStream.Write(tBody, 0, tBody.Length);
            byte[] tCrc = new byte[4];
            WriteInt(tCrc, 0, (int)Crc32(tBody));
            o_tStream.Write(tCrc, 0, 4);
        }

        static uint Crc32(byte[] i_tData)
        {
            uint uCrc = 0xFFFFFFFF;
            foreach (byte b in i_tData)
            {
                uCrc ^= b;
                for (int k = 0; k < 8; k++) uCrc = (uCrc & 1) != 0 ? (uCrc >> 1) ^ 0xEDB88320 : uCrc >> 1;
            }
            return ~uCrc;
        }
    }
}

// Stand-in of the Unity engine: renderers, particles, animator, sprites, materials and textures (data only; Texture2D makes real PNGs).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        [NoClone] internal bool wasVisible;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity's getter gives each renderer its own copy of the shared material; here a blank
        /// Material is made the first time it is asked for, and that same one is returned after.
        /// </summary>
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>Enabled, active, and its object's position inside Camera.main's view.</summary>
        public bool isVisible { get { return Visible(Camera.main); } }
        /// <summary>
        /// Unity counts a renderer visible when its bounds are seen by any camera, scene view
        /// included; this stub tests only the object's position against Camera.main.
        /// </summary>
        bool Visible(Camera cam) { return enabled && go != null && go.IsLive && cam != null && cam.Sees(transform.position); }

        /// <summary>After LateUpdate: OnBecameInvisible / OnBecameVisible to the scripts of renderers that left / entered the view.</summary>
        internal static void CheckVisibility()
        {
            Camera cam = Camera.main;
            foreach (GameObject go in Engine.objects.ToArray())
            {
                bool live = go.IsLive;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Renderer r) || r.destroyed) continue;
                    if (!live) { r.wasVisible = false; continue; }   // inactive objects get no messages
                    bool now = r.Visible(cam);
                    if (now == r.wasVisible) continue;
                    r.wasVisible = now;
                    Engine.SendAll(go, now ? "OnBecameVisible" : "OnBecameInvisible");
                }
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[0];
        internal Color startColor = Color.white, endColor = Color.white;
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetVertexCount(int count) { Array.Resize(ref positions, Math.Max(0, count)); }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
    }

    public class ParticleSystemRenderer : Renderer { }

    /// <summary>Particles are data: Emit adds them (up to maxParticles), GetParticles/SetParticles read and write them.</summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Color32 color { get; set; }
            public Vector3 position { get; set; }
        }

        List<Particle> particles = new List<Particle>();
        /// <summary>
        /// Play and Stop only flip isPlaying, unlike Unity, where a playing system emits at
        /// emissionRate; here particles come only from Emit or SetParticles, never move and never
        /// die.
        /// </summary>
        bool playing = true;   // play on awake
        public Color startColor { get; set; } = Color.white;
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public float startSpeed { get; set; } = 5f;
        public int maxParticles { get; set; } = 1000;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Emit(int count)
        {
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
                particles.Add(new Particle { color = startColor, position = transform.position });
        }
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            this.particles = new List<Particle>(particles);
            if (size < this.particles.Count) this.particles.RemoveRange(size, this.particles.Count - size);
        }
    }

    public class Animator : Behaviour
    {
        internal string state = "";
        float entered;
        /// <summary>Stand-in API (host): the controller's exit transitions, state -> (next state, seconds before it leaves).</summary>
        public Dictionary<string, KeyValuePair<string, float>> exits = new Dictionary<string, KeyValuePair<string, float>>();
        public float speed { get; set; } = 1f;
        public void Play(string stateName) { state = stateName; entered = Time.time; }
        /// <summary>
        /// The layer and normalizedTime are ignored, so the state always starts from its beginning,
        /// unlike Unity.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
        /// <summary>
        /// Unity blends into the new state over transitionDuration; this stub switches at once.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            for (int i = 0; i < 8 && exits.TryGetValue(state, out var exit) && Time.time - entered >= exit.Value; i++) { entered += exit.Value; state = exit.Key; }
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        /// <summary>"State" or "Layer.State".</summary>
        public bool IsName(string name) { return state != null && state != "" && (name == state || name.EndsWith("." + state)); }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height)
        {
            base.width = width;
            base.height = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
        }
        public override int width { get { return base.width; } set { } }
        public override int height { get { return base.height; } set { } }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        /// <summary>
        /// Unity clamps or repeats out-of-range coordinates according to the wrap mode; this stub
        /// returns Color.clear.
        /// </summary>
        public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : Color.clear; }
        /// <summary>
        /// Unity uploads the changed pixels to the GPU here; this stub holds only the array, so
        /// GetPixel and EncodeToPNG see each SetPixel at once.
        /// </summary>
        public void Apply() { }

        /// <summary>A real RGBA PNG (row 0 of the texture is the bottom).</summary>
        public byte[] EncodeToPNG()
        {
            int w = width, h = height;
            var raw = new MemoryStream();
            for (int row = h - 1; row >= 0; row--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[row * w + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            Be(ihdr, 0, (uint)w); Be(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Be(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Be(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in data) crc = Crc(crc, b);
            var tail = new byte[4];
            Be(tail, 0, crc ^ 0xFFFFFFFF);
            s.Write(tail, 0, 4);
        }
        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }
}

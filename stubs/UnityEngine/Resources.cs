// Stand-in for Unity's Resources: data files are read from Resources/<path>.* of the project,
// art gives a blank Texture2D and a prefab path a blank GameObject, since neither was ever in the files.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static string s_strAssets;

		/// <summary>The folder holding Resources: the setting GAME_ASSETS, else found upwards from here.</summary>
		internal static string AssetsFolder
		{
			get
			{
				if (s_strAssets != null) return s_strAssets;
				string dir = Environment.GetEnvironmentVariable("GAME_ASSETS");
				if (string.IsNullOrEmpty(dir))
				{
					foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					{
						for (DirectoryInfo d = new DirectoryInfo(start); d != null && dir == null; d = d.Parent)
						{
							if (Directory.Exists(Path.Combine(d.FullName, "src")) && Directory.Exists(Path.Combine(d.FullName, "Resources"))) dir = d.FullName;
						}
						if (dir != null) break;
					}
				}
				s_strAssets = dir ?? Directory.GetCurrentDirectory();
				return s_strAssets;
			}
		}

		static string DataFile(string path)
		{
			string folder = Path.Combine(AssetsFolder, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder)) return null;
			string name = Path.GetFileName(path);
			return Directory.GetFiles(folder).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f).FirstOrDefault();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string file = DataFile(path);
			if (file != null && !typeof(Texture).IsAssignableFrom(type))
			{
				return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
			}
			// Art under design/ is a texture, but its Prefabs folders hold prefabs (the effects).
			if (typeof(Texture).IsAssignableFrom(type) || (path.StartsWith("design/") && !path.Contains("/Prefabs/")) || path.StartsWith("texture/"))
			{
				return new Texture2D(1, 1) { name = Path.GetFileName(path) };
			}
			if (type == typeof(TextAsset) || path.StartsWith("data/")) return null;
			if (type == typeof(Shader) || path.StartsWith("Shader/")) return new Shader { name = Path.GetFileName(path) };
			return new GameObject(Path.GetFileName(path), true);
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			// The load runs at once and the request is already done, unlike Unity, where LoadAsync
			// loads in the background and isDone turns true later.
			return new ResourceRequest { asset = Load(path, type) };
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_bDone = true, m_fProgress = 1f }; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset;
		public ResourceRequest() { m_bDone = true; m_fProgress = 1f; }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_pBytes;
		public TextAsset(byte[] bytes) { m_pBytes = bytes; }
		public string text { get { return new System.Text.UTF8Encoding(false).GetString(m_pBytes).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return m_pBytes; } }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Gives a new shader for any name, unlike Unity, which returns null when no shader of that
		/// name is found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public Shader shader;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { mainTexture = source.mainTexture; color = source.color; shader = source.shader; }
	}
}

// Stand-in for the engine's assets and how they are had: Resources (the Resources/ folder and the
// prefabs the host registers), asset bundles, WWW and the download cache. The DLC server is a
// folder: DLC_ROOT (the host defaults it to stubs/DLC) stands where the DLC host's URLs point, and
// nothing goes on the network. A bundle file is a zip archive: a ".unity" entry makes a scene
// the host holds for that bundle loadable, and its clips (.wav) and texts (.xml) are had with
// LoadAll.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Font : Object
	{
		public Material material;
	}
	public class Material : Object
	{
		public Color color = Color.white;
	}
	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public Color[] colors;
		public int[] triangles;
		public void RecalculateBounds() { }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
		public int frequency { get; internal set; }
		public int samples { get; internal set; }
		public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }

		// The length and rate come from the file's WAVE header.
		internal static AudioClip FromWave(Stream wave, string name)
		{
			AudioClip clip = new AudioClip { name = name };
			using (BinaryReader r = new BinaryReader(wave))
			{
				r.ReadBytes(12);
				int channels = 1, bits = 16;
				while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
				{
					string id = new string(r.ReadChars(4));
					int size = r.ReadInt32();
					long next = r.BaseStream.Position + size;
					if (id == "fmt ")
					{
						r.ReadInt16();
						channels = r.ReadInt16();
						clip.frequency = r.ReadInt32();
						r.ReadInt32(); r.ReadInt16();
						bits = r.ReadInt16();
					}
					else if (id == "data") clip.samples = size / Math.Max(1, channels * bits / 8);
					r.BaseStream.Position = next;
				}
			}
			return clip;
		}
	}

	public static class Resources
	{
		internal static List<Object> loaded = new List<Object>();
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			Object prefab;
			if (Engine.prefabs.TryGetValue(path, out prefab)) return Pick(prefab, type);
			string dir = Path.Combine(Engine.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f))
			{
				Object asset = LoadFile(file);
				if (asset != null && type.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> found = new List<Object>();
			foreach (KeyValuePair<string, Object> p in Engine.prefabs.OrderBy(p => p.Key))
				if (p.Key.StartsWith(path + "/") && Pick(p.Value, type) != null) found.Add(Pick(p.Value, type));
			string dir = Path.Combine(Engine.ResourcesFolder, path);
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f))
				{
					Object asset = LoadFile(file);
					if (asset != null && type.IsInstanceOfType(asset)) found.Add(asset);
				}
			return found.ToArray();
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindAll(type, true); }

		internal static void Forget()
		{
			loaded.Clear();
			cache.Clear();
		}

		static Object Pick(Object prefab, Type type)
		{
			if (type.IsInstanceOfType(prefab)) return prefab;
			return typeof(Component).IsAssignableFrom(type) && prefab is GameObject ? ((GameObject)prefab).GetComponent(type) : null;
		}

		internal static Object LoadFile(string file)
		{
			string full = Path.GetFullPath(file);
			Object asset;
			if (cache.TryGetValue(full, out asset)) return asset;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".xml":
				case ".txt": asset = new TextAsset { name = name, text = File.ReadAllText(file) }; break;
				case ".wav": asset = AudioClip.FromWave(File.OpenRead(file), name); break;
				case ".png": asset = new Texture2D { name = name }; break;
				default: return null;
			}
			cache[full] = asset;
			loaded.Add(asset);
			return asset;
		}
	}

	/// <summary>A bundle file is a zip archive of its assets: .wav entries are audio clips, .xml
	/// entries text assets, and a ".unity" entry names a scene the host holds for the bundle,
	/// loadable while it is loaded.</summary>
	public class AssetBundle : Object
	{
		internal List<Object> assets = new List<Object>();
		internal List<string> scenes = new List<string>();

		internal static AssetBundle FromFile(string file)
		{
			AssetBundle bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(file) };
			using (ZipArchive zip = ZipFile.OpenRead(file))
				foreach (ZipArchiveEntry entry in zip.Entries.OrderBy(e => e.FullName))
				{
					string name = Path.GetFileNameWithoutExtension(entry.Name);
					if (entry.Name.EndsWith(".unity"))
					{
						bundle.scenes.Add(name);
						Engine.OpenBundleScene(name, true);
					}
					else if (entry.Name.EndsWith(".xml"))
						using (StreamReader reader = new StreamReader(entry.Open()))
							bundle.assets.Add(new TextAsset { name = name, text = reader.ReadToEnd() });
					else if (entry.Name.EndsWith(".wav"))
						using (MemoryStream data = new MemoryStream())
						{
							using (Stream s = entry.Open()) s.CopyTo(data);
							data.Position = 0;
							bundle.assets.Add(AudioClip.FromWave(data, name));
						}
				}
			return bundle;
		}

		public Object[] LoadAll() { return assets.ToArray(); }

		public void Unload(bool unloadAllLoadedObjects)
		{
			foreach (string scene in scenes) Engine.OpenBundleScene(scene, false);
			scenes.Clear();
			if (unloadAllLoadedObjects) foreach (Object asset in assets) asset.destroyed = true;
			assets.Clear();
		}
	}

	/// <summary>What has been downloaded whole, kept in the data folder.</summary>
	public static class Caching
	{
		static string FilePath { get { return Path.Combine(Engine.DataFolder, "Cache.txt"); } }
		public static bool IsVersionCached(string url, int version)
		{
			return File.Exists(FilePath) && File.ReadAllLines(FilePath).Contains(url + "#" + version);
		}
		internal static void Add(string url, int version)
		{
			if (IsVersionCached(url, version)) return;
			Directory.CreateDirectory(Engine.DataFolder);
			File.AppendAllText(FilePath, url + "#" + version + "\n");
		}
	}

	/// <summary>
	/// Reads a file from the DLC folder (or a file:// URL) a piece each frame, as a download
	/// would come in, so isDone and progress move with time.
	/// </summary>
	public class WWW : IDisposable
	{
		public const string DlcHost = "http://dlc-host.example/";
		const int BytesPerFrame = 2048;

		public string url { get; private set; }
		public string error { get; private set; }
		readonly string file;
		readonly long total;
		readonly int version = -1;
		long received;
		int receivedWholeAt = int.MaxValue;
		bool disposed;
		int lastFrame;
		AssetBundle bundle;

		public WWW(string url)
		{
			this.url = url;
			lastFrame = Time.frameCount;
			if (url.StartsWith(DlcHost)) file = Path.Combine(Engine.DlcFolder, url.Substring(DlcHost.Length));
			else if (url.StartsWith("file://")) file = url.Substring("file://".Length);
			if (file == null) error = "Couldn't resolve host for " + url;
			else if (!File.Exists(file)) error = "404 Not Found";
			else total = new FileInfo(file).Length;
		}
		WWW(string url, int version) : this(url)
		{
			this.version = version;
			if (Caching.IsVersionCached(url, version)) { received = total; receivedWholeAt = Time.frameCount - 1; }
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, version); }

		void Advance()
		{
			if (error != null || disposed) return;
			received = Math.Min(total, received + (long)BytesPerFrame * Math.Max(0, Time.frameCount - lastFrame));
			lastFrame = Time.frameCount;
			if (received < total || receivedWholeAt != int.MaxValue) return;
			receivedWholeAt = Time.frameCount;
			if (version >= 0) Caching.Add(url, version);
		}

		// Done the frame after the last byte came in, when the bundle has been opened.
		public bool isDone { get { Advance(); return error != null || disposed || Time.frameCount > receivedWholeAt; } }
		public float progress { get { Advance(); return total == 0 ? (error == null ? 1 : 0) : (float)received / total; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || error != null || disposed) return null;
				return bundle ?? (bundle = AssetBundle.FromFile(file));
			}
		}

		public void Dispose() { disposed = true; }
	}
}

/*
 * Tests DlcManager's level downloads against bundles made on disk. A fresh temp folder gets
 * TSG_3's three zip bundles, and Engine.DlcFolder points at it. A one-object scene holds the
 * manager, and frames are stepped while its progress, cancel and cache state are polled. TSG_4 has
 * no bundles there.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

public class DownloadTests
{
	// A DLC folder with TSG_3's three bundles, the music one holding a clip big enough to take
	// several frames to come in.
	static string MakeDlcFolder()
	{
		// A GUID per call keeps runs apart; the path returned is the GUID folder that holds
		// DLCPackages.
		string dir = Path.Combine(Path.GetTempPath(), "tsg-dlc-" + System.Guid.NewGuid().ToString("N"), "DLCPackages", "Android", "1100");
		Directory.CreateDirectory(dir);
		Bundle(Path.Combine(dir, "TSG_3_scenePackage.unity3d"), "TSG_3.unity", new byte[0]);
		Bundle(Path.Combine(dir, "TSG_3_musicPackage.unity3d"), "bass.wav", Wave(40000));
		Bundle(Path.Combine(dir, "TSG_3_cutscenePackage.unity3d"), "Scene3.unity", new byte[0]);
		return Directory.GetParent(dir).Parent.Parent.FullName;
	}

	static void Bundle(string file, string entry, byte[] data)
	{
		using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
		using (Stream s = zip.CreateEntry(entry, CompressionLevel.NoCompression).Open())
			s.Write(data, 0, data.Length);
	}

	static byte[] Wave(int samples)
	{
		MemoryStream m = new MemoryStream();
		BinaryWriter w = new BinaryWriter(m);
		// A 44-byte PCM WAV header: RIFF size 36 plus the data, mono, 8000 Hz, 8-bit, byte rate
		// 8000 and block align 1, so 40000 samples make five seconds.
		w.Write("RIFF".ToCharArray()); w.Write(36 + samples); w.Write("WAVEfmt ".ToCharArray());
		w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
		// 128 is the midpoint of unsigned 8-bit samples, so the clip is silence.
		w.Write("data".ToCharArray()); w.Write(samples); w.Write(Enumerable.Repeat((byte)128, samples).ToArray());
		return m.ToArray();
	}

	static DlcManager StartWithDlcFolder()
	{
		Play.Start();
		Engine.DlcFolder = MakeDlcFolder();
		Engine.RegisterScene("Downloads", () => Scenes.Add<DlcManager>(Scenes.Obj("DlcManager")));
		Engine.LoadFirstScene("Downloads");
		return DlcManager.instance;
	}

	[Fact]
	public void DownloadingALevelFetchesItsThreeBundlesAsTheProgressRises()
	{
		DlcManager dlc = StartWithDlcFolder();
		// A cancel with nothing downloading does not stop the next download.
		dlc.CancelDownload();
		// Scene3 is the cutscene held in TSG_3's bundles, and all three TSG_3 bundles must come in
		// from this call.
		dlc.StartCoroutine(dlc.DownloadLevelBundles("Scene3"));
		List<float> progress = new List<float>();
		for (int frame = 0; frame < 200 && dlc.GetDownloadInProgress(); frame++)
		{
			progress.Add(dlc.GetTotalDownloadProgress());
			Play.Frames(1);
		}

		Assert.False(dlc.GetDownloadInProgress());
		Assert.Equal(progress.OrderBy(p => p), progress);
		// With three bundles of a third each, some sample must fall inside the middle bundle's
		// share.
		Assert.Contains(progress, p => p > 0.34f && p < 0.66f);
		Assert.True(progress.Last() >= 0.99f);
		Assert.Equal(new[] { "bass" }, dlc.chosenLevel_MusicBundle.LoadAll().Select(c => c.name));
		Assert.NotNull(dlc.chosenLevel_SceneBundle);
		Assert.NotNull(dlc.chosenLevel_CutsceneBundle);
		Assert.True(dlc.AllBundlesCached("TSG_3", true));
	}

	[Fact]
	public void ACancelledDownloadStopsPartWayAndKeepsNoBundle()
	{
		DlcManager dlc = StartWithDlcFolder();
		dlc.StartCoroutine(dlc.DownloadLevelBundles("TSG_3"));
		while (dlc.GetTotalDownloadProgress() < 0.4f) Play.Frames(1);
		dlc.CancelDownload();
		Play.Frames(5);

		float stoppedAt = dlc.GetTotalDownloadProgress();
		// A value under 0.67 shows the download stopped before the third bundle, and no music
		// bundle is kept.
		Assert.True(stoppedAt < 0.67f);
		Assert.False(dlc.GetDownloadInProgress());
		Assert.False(dlc.GetDownloadCancelled());
		Assert.Null(dlc.chosenLevel_MusicBundle);
		Assert.False(dlc.AllBundlesCached("TSG_3", true));
		Play.Frames(20);
		Assert.Equal(stoppedAt, dlc.GetTotalDownloadProgress());

		// A level the server does not hold fails and leaves no download running.
		dlc.StartCoroutine(dlc.DownloadLevelBundles("TSG_4"));
		// Twenty frames must be enough for the missing TSG_4 to fail and clear the in-progress
		// flag.
		Play.Frames(20);
		Assert.False(dlc.GetDownloadInProgress());
	}
}

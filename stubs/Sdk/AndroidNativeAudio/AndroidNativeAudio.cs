// Stand-in for the Android native-audio (SoundPool) plugin as this game modified it: every call
// names the NativeAudioType pool it works on. Written from the game's calls
// (AndroidNativeAudioPlayer). It plays no sound; like a device it keeps each pool's loaded files,
// its streams (playing or paused, with their volume) and its stream limit. 0 means failure.
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class AndroidNativeAudio
{
	class Stream
	{
		public int id;
		public int fileId;
		public int priority;
		public float left;
		public float right;
		public bool paused;
	}

	class Pool
	{
		public int maxStreams;
		public int nextFileId = 1;
		public int nextStreamId = 1;
		public Dictionary<int, string> files = new Dictionary<int, string>();
		// In order of start, oldest first.
		public List<Stream> streams = new List<Stream>();
	}

	static readonly Dictionary<NativeAudioType, Pool> pools = new Dictionary<NativeAudioType, Pool>();

	static Pool GetPool(NativeAudioType type)
	{
		Pool pool;
		pools.TryGetValue(type, out pool);
		return pool;
	}

	public static void makePool(int maxStreams, NativeAudioType type)
	{
		pools[type] = new Pool { maxStreams = maxStreams };
	}

	public static void releasePool(NativeAudioType type)
	{
		pools.Remove(type);
	}

	public static int load(string path, NativeAudioType type)
	{
		Pool pool = GetPool(type);
		if (pool == null)
			return 0;
		pool.files[pool.nextFileId] = path;
		return pool.nextFileId++;
	}

	public static int load(string path, string file, NativeAudioType type)
	{
		return load(Path.Combine(path, file), type);
	}

	public static void unload(int fileId, NativeAudioType type)
	{
		Pool pool = GetPool(type);
		if (pool != null)
			pool.files.Remove(fileId);
	}

	// When the pool is full the oldest stream of the lowest priority stops, unless the new stream
	// has a lower priority still: then it does not start.
	public static int play(int fileId, float left, float right, int priority, int loop, float rate, NativeAudioType type)
	{
		Pool pool = GetPool(type);
		if (pool == null || !pool.files.ContainsKey(fileId))
			return 0;
		if (pool.streams.Count >= pool.maxStreams)
		{
			if (pool.streams.Count == 0)
				return 0;
			Stream victim = pool.streams.OrderBy(s => s.priority).First();
			if (victim.priority > priority)
				return 0;
			pool.streams.Remove(victim);
		}
		var stream = new Stream { id = pool.nextStreamId++, fileId = fileId, priority = priority, left = left, right = right };
		pool.streams.Add(stream);
		return stream.id;
	}

	public static void stop(int streamId, NativeAudioType type)
	{
		Pool pool = GetPool(type);
		if (pool != null)
			pool.streams.RemoveAll(s => s.id == streamId);
	}

	public static void pause(int streamId, NativeAudioType type)
	{
		SetPaused(GetPool(type), streamId, true);
	}

	public static void resume(int streamId, NativeAudioType type)
	{
		SetPaused(GetPool(type), streamId, false);
	}

	public static void pauseAll(NativeAudioType type)
	{
		SetPaused(GetPool(type), 0, true);
	}

	public static void resumeAll(NativeAudioType type)
	{
		SetPaused(GetPool(type), 0, false);
	}

	// A right volume below 0 means the same as the left.
	public static void setVolume(int streamId, float left, float right, NativeAudioType type)
	{
		Pool pool = GetPool(type);
		Stream stream = pool == null ? null : pool.streams.Find(s => s.id == streamId);
		if (stream == null)
			return;
		stream.left = left;
		stream.right = right < 0f ? left : right;
	}

	// Stream id 0 stands for every stream of the pool.
	static void SetPaused(Pool pool, int streamId, bool paused)
	{
		if (pool == null)
			return;
		foreach (Stream stream in pool.streams)
		{
			if (streamId == 0 || stream.id == streamId)
				stream.paused = paused;
		}
	}
}

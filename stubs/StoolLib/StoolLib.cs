// Stand-in for StoolLib, the sound library the games play their sounds with. It makes no sound:
// it keeps each sound id's state (loaded, playing, looping, volume, pan, pitch) and writes one
// line to standard output when a sound starts and when a playing one stops.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public static class StoolLib {
	class Sound {
		public bool playing, looping;
		public int volume = 100, pan, pitch;
	}

	static Dictionary<int, Sound> sounds = new Dictionary<int, Sound>();

	static Sound Get(int id) {
		Sound s;
		sounds.TryGetValue(id, out s);
		return s;
	}

	static void Load(int id, byte[] data) {
		if(data != null && data.Length > 0) sounds[id] = new Sound();
	}

	static void Start(int id, bool loop) {
		Sound s = Get(id);
		if(s == null) return;
		s.playing = true;
		s.looping = loop;
		Console.WriteLine("sound {0} start{1} volume {2} pan {3} pitch {4}", id, loop ? " loop" : "", s.volume, s.pan, s.pitch);
	}

	public static void STInit(Form form, int flags) {
		sounds.Clear();
	}

	public static void STReadPDLBytes(int id, byte[] script, int length, int voices) { Load(id, script); }
	public static void STReadBytes(int id, byte[] wave, int voices) { Load(id, wave); }
	public static void STReadMP3Bytes(int id, byte[] mp3, int length, int voices) { Load(id, mp3); }

	public static void STVolume(int id, int volume) { STSetVolume(id, volume); }

	public static void STSetVolume(int id, int volume) {
		Sound s = Get(id);
		if(s != null) s.volume = volume;
	}

	public static void STSetPan(int id, int pan) {
		Sound s = Get(id);
		if(s != null) s.pan = pan;
	}

	public static void STSetPitch(int id, int pitch) {
		Sound s = Get(id);
		if(s != null) s.pitch = pitch;
	}

	public static void STPlay(int id) { Start(id, false); }

	public static void STPlayEx(int id, int pan, int volume, int voices) {
		STSetPan(id, pan);
		STSetVolume(id, volume);
		Start(id, false);
	}

	public static void STLoop(int id) { Start(id, true); }

	public static void STStop(int id, int fade) {
		Sound s = Get(id);
		if(s == null || !s.playing) return;
		s.playing = s.looping = false;
		Console.WriteLine("sound {0} stop", id);
	}

	public static void STEnd() {
		foreach(int id in new List<int>(sounds.Keys)) STStop(id, 0);
		sounds.Clear();
	}
}

// Stand-in for Unity's engine: sound sources that print what they play, and the Resources folder.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public class AudioClip : Object {
		internal float mLength;

		public float length { get { return mLength; } }
	}

	/// <summary>
	/// Plays on unscaled time: a clip is playing until its length has passed.
	/// </summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		float mEndTime = -1f;

		public bool isPlaying { get { return Time.realtimeSinceStartup < mEndTime; } }

		public void Play () {
			if (clip != null) {
				mEndTime = Time.realtimeSinceStartup + clip.length;
				Debug.Log ("sound " + clip.name + " on " + name);
			}
		}

		public void PlayOneShot (AudioClip oneShot) {
			Debug.Log ("sound " + oneShot.name + " on " + name);
		}

		public void Stop () {
			mEndTime = -1f;
		}
	}

	public class AudioReverbFilter : Behaviour {
	}

	/// <summary>
	/// Reads the Resources/ folder beside the program: a .wav file is an AudioClip of its length, a
	/// .prefab file an empty GameObject of its name, kept out of the level.
	/// </summary>
	public static class Resources {
		public static Object[] LoadAll (string path) {
			List<Object> assets = new List<Object> ();
			string folder = Path.Combine (System.AppContext.BaseDirectory, "Resources", path);
			if (Directory.Exists (folder)) {
				string[] files = Directory.GetFiles (folder);
				System.Array.Sort (files);
				foreach (string file in files) {
					Object asset = LoadFile (file);
					if (asset != null) {
						assets.Add (asset);
					}
				}
			}
			return assets.ToArray ();
		}

		public static Object Load (string path) {
			foreach (Object asset in LoadAll (Path.GetDirectoryName (path))) {
				if (asset.name == Path.GetFileName (path)) {
					return asset;
				}
			}
			return null;
		}

		static Object LoadFile (string file) {
			string name = Path.GetFileNameWithoutExtension (file);
			if (file.EndsWith (".wav")) {
				byte[] data = File.ReadAllBytes (file);
				// The byte rate stands at offset 28 of the header, the samples after its 44 bytes.
				int byteRate = System.BitConverter.ToInt32 (data, 28);
				return new AudioClip { name = name, mLength = (data.Length - 44) / (float)byteRate };
			}
			if (file.EndsWith (".prefab")) {
				return Engine.KeepOutOfLevel (new GameObject (name));
			}
			return null;
		}
	}
}

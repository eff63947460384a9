/*
 * Singleton that indexes every AudioClip under Resources by a Guid stored in PlayerPrefs under the
 * clip's name, so a clip keeps the same id across runs. Init_AudioManager must run before lookups.
 * FindClip and FindContainer map an id string to a clip or container, and GetGuid maps a clip back
 * to its id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class AudioManager : MonoBehaviour {

    public static AudioManager Instance;
    public List<AudioContainer> audioList;
    

    public void Init_AudioManager() {
        if (Instance)
            Destroy(this);
        else {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        audioList = new List<AudioContainer>();

		AudioClip[] loadedClips = Resources.LoadAll<AudioClip> (string.Empty);
		foreach (var load in loadedClips) {
			AudioContainer container;
			// An empty stored string means this clip has no id yet; otherwise the stored text is
			// parsed back into a Guid.
			if (PlayerPrefs.GetString(load.name) != string.Empty) {
				container = new AudioContainer (load, new System.Guid (PlayerPrefs.GetString(load.name)));
			} else {
				container = new AudioContainer (load);
				// Appending an empty string turns the Guid into its text form for storage.
				PlayerPrefs.SetString(container.audioClip.name, container.id + string.Empty);
			}
			audioList.Add (container);
		}
    }

  	public AudioClip FindClip(string audioClipID) {
		// Matches on the Guid's ToString text, so the id must be in that same format; no match
		// yields null.
		IEnumerable<AudioContainer> matches = audioList.Where (ac => ac.id.ToString () == audioClipID);
		AudioContainer found = null;
		if (matches.Count () > 0)
			found = matches.ToArray()[0];
		return found != null ? found.audioClip : null;
	}

	public AudioContainer FindContainer(string audioClipID) {
		IEnumerable<AudioContainer> matches = audioList.Where (ac => ac.id.ToString () == audioClipID);
		AudioContainer found = null;
		if (matches.Count () > 0)
			found = matches.ToArray()[0];
		return found;
	}

	public System.Guid GetGuid(AudioClip clip) {
		// First throws when the clip is not in audioList.
		return audioList.Where(ac => ac.audioClip == clip).First().id;
	}
}

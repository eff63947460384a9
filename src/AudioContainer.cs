/*
 * Pairs an AudioClip with a Guid id. A clip passed to the constructor gets a fresh Guid (a null
 * clip gets none), and the third constructor reuses a stored Guid.
 */
using UnityEngine;
using System;

[Serializable]
public class AudioContainer {
	[SerializeField]
	public Guid id;
	public AudioClip audioClip;


	public AudioContainer() {
		this.id = System.Guid.NewGuid();
	}

	public AudioContainer(AudioClip newAudio) {
		if (newAudio != null) {
			id = System.Guid.NewGuid();
		}
		audioClip = newAudio;
	}

	public AudioContainer(AudioClip newAudio, System.Guid existingGuid) {
		audioClip = newAudio;
		id = existingGuid;
	}
}

/*
 * Inspector entry pairing a sound name with its clip and volume.
 */
using UnityEngine;

[System.Serializable]
public class EffectAudio {
	public string name;
	public AudioClip clip;
	[Range(0.0f, 1.0f)]
	public float volume;
}

/*
 * Tags a pooled audio object as BGM, effect or none, and returns it to none once its AudioSource
 * stops playing.
 */
using UnityEngine;

public class SoundEffect : MonoBehaviour {

    public enum SoundState
    {
        none = 0,
        bgm = 1,
        sfx = 2,
    }

    public SoundState soundState;
	// Update is called once per frame
	void Update () {

		if(!GetComponent<AudioSource>().isPlaying)
        {
            soundState = SoundState.none;
        }
	}
}

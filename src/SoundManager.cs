/*
 * Plays looping map music from a track list, and short hit sounds at collision points. A per-frame
 * counter, cleared in LateUpdate, limits how many hit sounds start.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public bool isMusicEnabled = true;
    public AudioSource musicSource;
    public AudioClip[] musicTracks;
    public AudioClip[] hitSounds;

    private int currentTrack;
    private int soundsThisFrame;

    /// <summary>
    /// The track is stored even when music is disabled, so a later PlayMusic() call plays it.
    /// </summary>
    public void PlayMusic(int track) {
        currentTrack = track;
        PlayMusic();
    }

    public void PlayMusic() {
        if (!isMusicEnabled) {
            return;
        }
        musicSource.clip = musicTracks[currentTrack];
        musicSource.loop = true;
        musicSource.Play();
    }

    public void StopMusic() {
        musicSource.Stop();
    }

    public void GenerateSoundForCollider(Collider collider, Vector3 point) {
        // only hits near the player are heard, and only a few a frame
        if (soundsThisFrame >= Config.MaxSoundsPerFrame) {
            return;
        }
        if (Vector3.Distance(GameRoot.Player.position, point) > Config.MaxCollisionRadius) {
            return;
        }
        soundsThisFrame++;
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1 can
        // be picked.
        AudioSource.PlayClipAtPoint(hitSounds[Random.Range(0, hitSounds.Length)], point);
    }

    private void LateUpdate() {
        soundsThisFrame = 0;
    }
}

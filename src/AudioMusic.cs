/*
 * Keeps one music player alive across scene loads by destroying any later duplicate, and plays or
 * mutes it according to the sound setting.
 */
using UnityEngine;

public class AudioMusic : MonoBehaviour
{
	private static AudioMusic _instance;
    public static bool _isPlaying=false;
    private void Awake()
	{
		if(_instance != null && _instance!=this)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}    
	public static AudioMusic instance
    {
        get
        {
			return _instance;
		}
	}

    public void play() {
        if (ProgressManager.soundEnabled) {
            audio.mute = false;
            audio.volume = 0.6f;
            // Playback starts only once, and not while the store reports its own music playing;
            // later calls just restore mute state and volume.
            if (!_isPlaying && !StoreManager.instance.isMusicPlaying()) {
                audio.Play();
                _isPlaying = true;
            }
		} else {
			audio.mute = true;
			audio.volume = 0;
		}
		
	}
}

/*
 * Central sound player that survives scene loads. The first instance to wake becomes the shared
 * one and later copies destroy themselves. Every public play method funnels into
 * PlaySound(AudioClip, ...), which reuses a pooled AudioSource on this object or adds a new one.
 * Each source is routed to either the music or the sound mixer group. ChangeSoundState mutes those
 * groups from saved settings. The looped water source is kept aside so its volume can be adjusted
 * later.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utils.Patterns;
using Assets.Scripts.Utils.SoundSystem;
using Assets.Scripts.Utils.SaveSystem;
using Assets.Scripts.Utils.TimeSystem;
using Assets.Scripts.Utils.SoundSystem.Enums;

public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;
    /// <summary>
    /// Set only by the first Awake. It lets every later instance recognise that it is a duplicate.
    /// </summary>
    private static bool _inited = false;
    
    public static AudioManager Instance {
        get {
            if (_instance == null) {
                _instance = new AudioManager();
            }
            return _instance;
        }
    }
    
    [SerializeField]
    private AudioMixerGroup _soundGroup;
    [SerializeField]
    private AudioMixerGroup _musicGroup;

	[SerializeField] 
	private AudioClip _waterSound;
	
	private AudioSource _waterAudioSource;

	[SerializeField] 
	private AudioClip _coinSound;
	
	[SerializeField] 
	private AudioClip _coinOpenSound;

	[SerializeField] 
	private AudioClip _characterSound;

	[SerializeField] 
	private AudioClip _music;

    private List<PlayAudio>     _audioSourceArray = new List<PlayAudio>();
    [SerializeField] private List<AudioClip>    _landAudioArray = new List<AudioClip>();
    [SerializeField] private List<AudioClip>    _buttonAudioArray = new List<AudioClip>();
	
    
    
    
    void Awake () {
        if (_inited == false)
        {
	        _instance = this;
	        _inited = true;
	        DontDestroyOnLoad(gameObject);

	        // The timer entry is registered only once per run, because only the surviving instance
	        // reaches this line.
	        Singleton<TimeSystem>.Instance.TimeSet("AdMobTimer", 120);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }
    
    void Start () {
        ChangeSoundState();
        PlayWaterSound();
        PlayMusic(_music);
    }

    private void Update()
    {
    }

    public void ChangeSoundState()
    {
        // A missing key defaults to 1, which means on. The mixer parameter is then set to 0 dB for
        // on and -80 dB for off, which effectively silences the group.
        bool soundState = SaveHandler.Instance.GetInt("sound", 1) == 1;
        bool musicState = SaveHandler.Instance.GetInt("music", 1) == 1;

        _soundGroup.audioMixer.SetFloat("sound", soundState ? 0 : -80);
        _musicGroup.audioMixer.SetFloat("music", musicState ? 0 : -80);
    }

    public AudioSource PlaySound(SoundInfo info)
	{
		return PlaySound(info.Clip, info.SoundType == SoundType.Music, info.Volume, info.IsLooped);
	}

    public AudioSource PlayMusic(AudioClip music)
    {
		// Music is looped at 0.35, which PlaySound halves to 0.175. An already playing looped
		// music source is reused for a new track.
		return PlaySound(music, true, 0.35f, true);
	}

    public void PlayLandSound()
    {
        if (_landAudioArray.Count > 0)
        {
            // Picks a random clip from the list. Random.Range with int arguments excludes the
            // upper bound, so every index from 0 to Count-1 can be chosen.
            PlaySound(_landAudioArray[Random.Range(0, _landAudioArray.Count)], volume: 0.3f);
        }
    }

    public void PlaySoundButton()
    {
        if (_buttonAudioArray.Count > 0)
        {
            PlaySound(_buttonAudioArray[Random.Range(0, _buttonAudioArray.Count)], volume: 1.5f);
        }
    }

    public void PlayWaterSound()
    {
	    if (_waterAudioSource == null)
	    {
		    // Starts at volume 0 and looped. The loop flag keeps this source from being taken for
		    // other sounds, so the stored reference stays valid.
		    _waterAudioSource = PlaySound(_waterSound, false, 0f, true);
	    }
    }

    public void ChangeWaterVolume(float volume)
    {
	    if (_waterAudioSource != null)
	    {
			// Unlike PlaySound, this volume is not halved. For example, ChangeWaterVolume(1) sets
			// 0.13.
			_waterAudioSource.volume = volume * 0.13f;
	    }
    }

    public void PlayCoinSound() {
	    PlaySound(_coinSound, volume: 1.2f);
    }
	
    public void PlayCoinOpenSound() {
	    PlaySound(_coinOpenSound, volume: 1.2f);
    }
    
    public void PlayCharacterOpenSound() {
	    PlaySound(_characterSound, volume: 1.2f);
    }

    /// <summary>
    /// Returns null when clip is null. Every requested volume is halved, so 1.2 becomes 0.6.
    /// </summary>
    public AudioSource PlaySound(AudioClip clip, bool isMusic = false, float volume = 1, bool loop = false)
    {
        if (clip == null)
        {
            return null;
        }

		
        volume /= 2.0f;

        for (int i = 0; i < _audioSourceArray.Count; i++)
        {
            // A request for looped music takes over a playing looped music source. The clip is
            // swapped and restarted only if it differs, so asking for the same track again leaves
            // it playing uninterrupted.
            if (isMusic && loop && _audioSourceArray[i]._isMusic && _audioSourceArray[i]._audioSource.loop && _audioSourceArray[i]._audioSource.isPlaying)
            {
                if (_audioSourceArray[i]._audioSource.clip != clip)
                {
                    _audioSourceArray[i]._audioSource.clip = clip;
                    _audioSourceArray[i]._audioSource.volume = volume;
                    _audioSourceArray[i]._audioSource.Play();
                }
            }
            else
            {
                // Looped or still-playing sources are busy and skipped. The first idle one is
                // reconfigured from scratch, including routing and pitch.
                if (_audioSourceArray[i]._audioSource.loop == true || _audioSourceArray[i]._audioSource.isPlaying == true)
                {
                    continue;
                }
                
                _audioSourceArray[i]._audioSource.clip = clip;
                _audioSourceArray[i]._audioSource.loop = loop;
                _audioSourceArray[i]._audioSource.volume = volume;
                _audioSourceArray[i]._audioSource.outputAudioMixerGroup = isMusic ? _musicGroup : _soundGroup;
                _audioSourceArray[i]._audioSource.pitch = 1;

                _audioSourceArray[i]._audioSource.Play();

                _audioSourceArray[i]._isMusic = isMusic;

            }
            
            // Reached for the first source that matched the music case or was idle.
            return _audioSourceArray[i]._audioSource;
        }


        // When no pooled source is usable, a new AudioSource component is added to this object and
        // kept in the pool. The pool grows only as far as the peak number of overlapping sounds.
        var audioSource = gameObject.AddComponent<AudioSource>();
        var play = new PlayAudio();

        play._audioSource = audioSource;
        play._isMusic = isMusic;
        _audioSourceArray.Add(play);

        audioSource.playOnAwake = false;
        audioSource.loop = loop;
        audioSource.outputAudioMixerGroup = isMusic ? _musicGroup : _soundGroup;

        audioSource.clip = clip;
        audioSource.volume = volume; 
        audioSource.Play();

        return audioSource;
    }

    /// <summary>
    /// One pool entry: the source, and whether it was last used for music, which decides if the
    /// music takeover case applies.
    /// </summary>
    public class PlayAudio
    {
        public AudioSource _audioSource;
        public bool _isMusic ;
        public GameObject _creatorObject;
    }
}

public class AddButtonSound : MonoBehaviour
{
    private void Start()
    {
        // The true argument includes inactive children, so buttons that are hidden at Start also
        // get the click sound.
        var buttons = GetComponentsInChildren<UnityEngine.UI.Button>(true);

        foreach (var button in buttons)
        {
            button.gameObject.AddComponent<ButtonClickPlay>();
        }
    }
}

/// <summary>
/// Sound plays on pointer down rather than on click, so it is heard even if the press never
/// completes a click.
/// </summary>
public class ButtonClickPlay : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler
{
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        AudioManager.Instance.PlaySoundButton();
    }
}

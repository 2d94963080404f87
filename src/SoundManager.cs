/*
 * A plain class, not a component, that owns a static table of clips copied from the BGM component
 * on the scene object named main_bgm. Init must run before the other calls. It reads the saved
 * music and effects settings, fills _Sound, starts the background clip on main_bgm's AudioSource
 * and keeps that object across scene loads. Effects are played by creating a short-lived object
 * with its own AudioSource, which is destroyed once its clip has had time to finish. Music volume
 * is set directly on main_bgm's AudioSource.
 */
using UnityEngine;
 
public class SoundManager 
{
   /// <summary>
   /// Each value is also an index into _Sound and into BGM._Sound, so the order here must match the
   /// clip array on the BGM component; MAX only sizes the array and is not a sound.
   /// </summary>
   public enum SoundType
  {
	BACKGROUND,
	CLICK,
	WOODEN_BOARD_LAND,
	WOODEN_BOARD_BOUNCE,
	MOVE_D_1,
	MOVE_D_2,
	MOVE_D_3,
	MOVE_U_1,
	MOVE_U_2,
	MOVE_U_3,
	EAT1,
	EAT1_1,
	EAT2,
	EAT2_1,
	EAT3,
	EAT3_1,
	HORSE_1,
	HORSE_2,
	HORSE_3,
	PLAY,
	SELECT_1,
	SELECT_2,
	SELECT_3,
	WELCOME,
	CLICK_BACK,
	CLICK_MINOR,
	BOARD_SWAP,
	PLAY_PHASE_START,
	PLAY_PHASE_END,
	PLAY_PHASE_TURN,
	WELCOME_BACK,
	PLAY_STUCK,
	HMM1,
	HMM2,
	PLAY_PHASE_END_LOSE,
	MAX
  };
	
  /// <summary>
  /// Static, so every SoundManager instance shares one table; every slot is null until Init runs.
  /// </summary>
  public static AudioClip[] _Sound = new AudioClip[(int)SoundType.MAX]; 
  public GameObject _BGM;
  public BGM _BGMScript;
  public bool _IsInit = false;
  public float _MusicVolumn = 1.0f;
  /// <summary>
  /// Volume used for effects by default; 0 makes playAudioClip return null without playing
  /// anything.
  /// </summary>
  public float _EffectsVolumn = 1.0f;
  
  public void Init()
  {
	// Settings are read first so _MusicVolumn already holds the saved value when it is applied to
	// the BGM source below.
	SoundSetting();
	// GameObject.Find only sees active objects, so an active object named main_bgm must exist when
	// Init is called.
	_BGM = GameObject.Find("main_bgm");
	_BGMScript = _BGM.GetComponent<BGM>();
	 
	// Each slot is copied by its enum index, so BGM._Sound must hold an entry at every index up to
	// PLAY_PHASE_END_LOSE.
	_Sound[(int)SoundType.BACKGROUND] = _BGMScript._Sound[(int)SoundType.BACKGROUND];
	_Sound[(int)SoundType.CLICK] = _BGMScript._Sound[(int)SoundType.CLICK];
	_Sound[(int)SoundType.WOODEN_BOARD_LAND] = _BGMScript._Sound[(int)SoundType.WOODEN_BOARD_LAND];
	_Sound[(int)SoundType.WOODEN_BOARD_BOUNCE] = _BGMScript._Sound[(int)SoundType.WOODEN_BOARD_BOUNCE];
	_Sound[(int)SoundType.MOVE_D_1] = _BGMScript._Sound[(int)SoundType.MOVE_D_1];
	_Sound[(int)SoundType.MOVE_D_2] = _BGMScript._Sound[(int)SoundType.MOVE_D_2];
    _Sound[(int)SoundType.MOVE_D_3] = _BGMScript._Sound[(int)SoundType.MOVE_D_3];
	_Sound[(int)SoundType.MOVE_U_1] = _BGMScript._Sound[(int)SoundType.MOVE_U_1];
	_Sound[(int)SoundType.MOVE_U_2] = _BGMScript._Sound[(int)SoundType.MOVE_U_2];
	_Sound[(int)SoundType.MOVE_U_3] = _BGMScript._Sound[(int)SoundType.MOVE_U_3];
	_Sound[(int)SoundType.EAT1] = _BGMScript._Sound[(int)SoundType.EAT1];
	_Sound[(int)SoundType.EAT1_1] = _BGMScript._Sound[(int)SoundType.EAT1_1];
	_Sound[(int)SoundType.EAT2] = _BGMScript._Sound[(int)SoundType.EAT2];
	_Sound[(int)SoundType.EAT2_1] = _BGMScript._Sound[(int)SoundType.EAT2_1];
	_Sound[(int)SoundType.EAT3] = _BGMScript._Sound[(int)SoundType.EAT3];
	_Sound[(int)SoundType.EAT3_1] = _BGMScript._Sound[(int)SoundType.EAT3_1];
	_Sound[(int)SoundType.HORSE_1] = _BGMScript._Sound[(int)SoundType.HORSE_1];
	_Sound[(int)SoundType.HORSE_2] = _BGMScript._Sound[(int)SoundType.HORSE_2];
	_Sound[(int)SoundType.HORSE_3] = _BGMScript._Sound[(int)SoundType.HORSE_3];
	_Sound[(int)SoundType.PLAY] = _BGMScript._Sound[(int)SoundType.PLAY];
	_Sound[(int)SoundType.SELECT_1] = _BGMScript._Sound[(int)SoundType.SELECT_1];
	_Sound[(int)SoundType.SELECT_2] = _BGMScript._Sound[(int)SoundType.SELECT_2];
	_Sound[(int)SoundType.SELECT_3] = _BGMScript._Sound[(int)SoundType.SELECT_3];
	_Sound[(int)SoundType.WELCOME] = _BGMScript._Sound[(int)SoundType.WELCOME];
	_Sound[(int)SoundType.CLICK_BACK] = _BGMScript._Sound[(int)SoundType.CLICK_BACK];
	_Sound[(int)SoundType.CLICK_MINOR] = _BGMScript._Sound[(int)SoundType.CLICK_MINOR];
	_Sound[(int)SoundType.BOARD_SWAP] = _BGMScript._Sound[(int)SoundType.BOARD_SWAP];
	_Sound[(int)SoundType.PLAY_PHASE_START] = _BGMScript._Sound[(int)SoundType.PLAY_PHASE_START];
	_Sound[(int)SoundType.PLAY_PHASE_END] = _BGMScript._Sound[(int)SoundType.PLAY_PHASE_END];
	_Sound[(int)SoundType.PLAY_PHASE_TURN] = _BGMScript._Sound[(int)SoundType.PLAY_PHASE_TURN];
	_Sound[(int)SoundType.WELCOME_BACK] = _BGMScript._Sound[(int)SoundType.WELCOME_BACK];
	_Sound[(int)SoundType.PLAY_STUCK] = _BGMScript._Sound[(int)SoundType.PLAY_STUCK];
	_Sound[(int)SoundType.HMM1] = _BGMScript._Sound[(int)SoundType.HMM1];
	_Sound[(int)SoundType.HMM2] = _BGMScript._Sound[(int)SoundType.HMM2];
	_Sound[(int)SoundType.PLAY_PHASE_END_LOSE] = _BGMScript._Sound[(int)SoundType.PLAY_PHASE_END_LOSE];
	
	
	
	_BGM.GetComponent<AudioSource>().clip = _Sound[(int)SoundType.BACKGROUND];
	  _BGM.GetComponent<AudioSource>().Play();
	_BGM.GetComponent<AudioSource>().volume = _MusicVolumn;
	
	// Keeping main_bgm across scene loads lets the music go on when scenes change.
	Object.DontDestroyOnLoad(_BGM);
	_IsInit = true;
  }
	 
	 
  private AudioClip getSound(SoundType sound_type)
  {
    return _Sound[(int)sound_type];
  }
  
  /// <summary>
  /// Takes a raw index so callers can pick a clip by arithmetic, such as SELECT_1 plus a random
  /// offset; the index must stay below MAX.
  /// </summary>
  public AudioSource playAudioClip(int sound_idx)
  {
      // play audio clip at the camera position, by default
    return playAudioClip(_Sound[sound_idx], Camera.main.transform.position, _EffectsVolumn);
  }
  
  public AudioSource playAudioClip(SoundType sound_type)
  {
      // play audio clip at the camera position, by default
    return playAudioClip(getSound(sound_type), Camera.main.transform.position, _EffectsVolumn);
  }
  
  public AudioSource playAudioClip(SoundType sound_type, Vector3 position, float volume)
  {
    return playAudioClip(getSound(sound_type), position, volume);
  }
  
  public AudioSource playAudioClip(AudioClip clip, Vector3 position, float volume)
  {
	// Muted effects create no object at all, so callers must cope with a null result.
	if(volume<=0.0f) return null;
    // create our test game object
    GameObject go = new GameObject("One shot audio");

	// The player object outlives scene loads, so a sound started just before a load still
	// finishes.
	Object.DontDestroyOnLoad(go);
    go.transform.position = position;

    // create and start our sound player
    AudioSource sound_player = go.AddComponent<AudioSource>();
    sound_player.clip = clip;
    sound_player.volume = volume;
    sound_player.Play();

    // kill the source after clip is done to save memory
    Object.Destroy(go, clip.length);

    return sound_player;

  }
  
  /// <summary>
  /// Swaps the music to the PLAY clip and restarts it, leaving the volume unchanged.
  /// </summary>
  public void ChangeBGMPlay()
  {
	 _BGM.GetComponent<AudioSource>().clip = _Sound[(int)SoundType.PLAY];
	  _BGM.GetComponent<AudioSource>().Play();
  }

  public void ChangeBGMTitle()
  {
	 _BGM.GetComponent<AudioSource>().clip = _Sound[(int)SoundType.BACKGROUND];
	  _BGM.GetComponent<AudioSource>().Play();
  }
   
  // Application setting
  public void ChangeMusicVolumn(float volumn)
  	{
		 _BGM.GetComponent<AudioSource>().volume = volumn;
		 _MusicVolumn = volumn;
	}
	
 /// <summary>
 /// Changes only the live source volume; _MusicVolumn keeps its earlier value.
 /// </summary>
 public void MusicVolumnOn()
  	{
		_BGM.GetComponent<AudioSource>().volume = 1.0f;
	}
 public void MusicVolumnOff()
  	{
		_BGM.GetComponent<AudioSource>().volume = 0.0f;
	}
	
	
	
  public void ChangeEffectsVolumn(float volumn)
  	{
		 _EffectsVolumn = volumn;
	}
 public void EffectsVolumnOn()
  	{
		_EffectsVolumn = 1.0f;
	}
 public void EffectsVolumnOff()
  	{
		_EffectsVolumn = 0.0f;
	}
	
	
	/// <summary>
	/// Reads the live AudioSource volume, not _MusicVolumn, so it reflects MusicVolumnOn and
	/// MusicVolumnOff.
	/// </summary>
	public bool IsMusicVolumnOn()
	{
	    if(_BGM.GetComponent<AudioSource>().volume > 0.0f)
		{
			return true;
		}
		return false;
	}
	
	
	public bool IsEffectsVolumnOn()
	{
	    if(_EffectsVolumn > 0.0f)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Maps each saved int to full or no volume: any nonzero value gives 1.0 and zero gives 0.0.
	/// Keys and defaults come from Const.
	/// </summary>
	void SoundSetting()
	{
		int music = PlayerPrefs.GetInt(Const.MUSIC,Const.MUSIC_DEFAULT_VALUE);
		if(music != 0)
		{
			_MusicVolumn = 1.0f;
		}
		else
		{
			_MusicVolumn = 0.0f;
		}
		int sound_effects = PlayerPrefs.GetInt(Const.SOUND_EFFECTS,Const.SOUND_EFFECTS_DEFAULT_VALUE);
		
		
		if(sound_effects != 0)
		{
			_EffectsVolumn = 1.0f;
		}
		else
		{
			_EffectsVolumn = 0.0f;
		}
	}
}

using UnityEngine;

/// <summary>
/// Plays the background music and the sound effects: one AudioSource each. Created lazily on first
/// access and kept across scene loads. The BGM option mutes the music source (so music set while
/// it is off is heard once it is turned on); the FX option mutes effects and skips new ones.
/// </summary>
public class WSSoundManager : MonoBehaviour
{
	private static WSSoundManager sInst;

	private AudioSource mBGMSource;
	private AudioSource mFXSource;

	private bool mbBGM = true;
	private bool mbFX = true;

	private float mfFadeTime = 0.0f;		// length of the running BGM fade-out, 0 when none
	private float mfFadeLeft = 0.0f;

	public static WSSoundManager Instance {
		get {
			if( sInst == null ) {
				sInst = new GameObject("04_SoundManager").AddComponent<WSSoundManager>();
				DontDestroyOnLoad(sInst);
			}
			return sInst;
		}
	}

	void Awake()
	{
		mBGMSource = gameObject.AddComponent<AudioSource>();
		mFXSource = gameObject.AddComponent<AudioSource>();
	}

	void Update()
	{
		if( mfFadeTime <= 0.0f )
			return;

		mfFadeLeft -= Time.deltaTime;
		if( mfFadeLeft > 0.0f ) {
			mBGMSource.volume = mfFadeLeft / mfFadeTime;
			return;
		}
		mfFadeTime = 0.0f;
		mBGMSource.Stop();
		mBGMSource.volume = 1.0f;
	}

	/// <summary>
	/// BGM from Resources (e.g. "Sound/music/BGM_SND_LOBBY_COMMON").
	/// </summary>
	public void PlayBGM(string resourcePath, bool loop)
	{
		PlayBGMClip(Resources.Load(resourcePath, typeof(AudioClip)) as AudioClip, loop, resourcePath);
	}

	/// <summary>
	/// The stage BGM that WSResourceManager loaded from the stage's BGM bundle.
	/// </summary>
	public void PlayBGM(bool loop)
	{
		PlayBGMClip(WSResourceManager.Instance.mBGMClip, loop, "stage BGM");
	}

	public void PlayBGMFromResourceManager(string clipName, bool loop)
	{
		AudioClip clip = null;
		WSResourceManager.Instance.mAudioClipLists.TryGetValue(clipName, out clip);
		PlayBGMClip(clip, loop, clipName);
	}

	/// <summary>
	/// Fades the BGM volume to 0 over fadeTime seconds, then stops it.
	/// </summary>
	public void StopBGM(float fadeTime)
	{
		if( fadeTime <= 0.0f ) {
			mfFadeTime = 0.0f;
			mBGMSource.Stop();
			mBGMSource.volume = 1.0f;
		} else if( mBGMSource.isPlaying && mfFadeTime <= 0.0f ) {
			mfFadeTime = mfFadeLeft = fadeTime;
		}
		Debug.Log("WSSoundManager StopBGM : " + fadeTime);
	}

	/// <summary>
	/// Effect from Resources (e.g. "Sound/effect/UI_SND_BUTTEN_COMBINATION").
	/// </summary>
	public void PlayClip(string resourcePath, bool loop)
	{
		if( !mbFX )
			return;
		PlayFXClip(Resources.Load(resourcePath, typeof(AudioClip)) as AudioClip, loop, resourcePath);
	}

	/// <summary>
	/// Effect by name from the sound bundle WSResourceManager loaded.
	/// </summary>
	public void PlayClipFromResourceManager(string clipName, bool loop)
	{
		if( !mbFX )
			return;
		AudioClip clip = null;
		WSResourceManager.Instance.mAudioClipLists.TryGetValue(clipName, out clip);
		PlayFXClip(clip, loop, clipName);
	}

	public bool GetBGM() { return mbBGM; }

	public void SetBGM(bool on)
	{
		mbBGM = on;
		mBGMSource.mute = !on;
	}

	public bool GetFX() { return mbFX; }

	public void SetFX(bool on)
	{
		mbFX = on;
		mFXSource.mute = !on;
		if( !on )
			mFXSource.Stop();
	}

	void PlayBGMClip(AudioClip clip, bool loop, string name)
	{
		if( null == clip ) {
			Debug.LogWarning("WSSoundManager no BGM : " + name);
			return;
		}
		mfFadeTime = 0.0f;
		mBGMSource.Stop();
		mBGMSource.clip = clip;
		mBGMSource.loop = loop;
		mBGMSource.volume = 1.0f;
		mBGMSource.mute = !mbBGM;
		mBGMSource.Play();
		Debug.Log("WSSoundManager PlayBGM : " + name + (mbBGM ? "" : " (muted)"));
	}

	void PlayFXClip(AudioClip clip, bool loop, string name)
	{
		if( null == clip ) {
			Debug.LogWarning("WSSoundManager no clip : " + name);
			return;
		}
		mFXSource.clip = clip;
		mFXSource.loop = loop;
		mFXSource.Play();
		Debug.Log("WSSoundManager PlayClip : " + name);
	}
}

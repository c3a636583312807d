using UnityEngine;

public class SoundManager : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake. Other code reaches the audio sources only through this field.
    /// </summary>
    public static SoundManager instance = null;

    // SE
    public AudioSource trashSoundSource;
    public AudioSource buttonSoundSource;
    public AudioSource catSoundSource;
    public AudioSource diarySoundSource;
    public AudioSource happySoundSource;
    public AudioSource musicSource;

    // Use this for initialization
    void Awake() {

        //Check if instance already exists
        if (instance == null)

            //if not, set instance to this
            instance = this;

        //If instance already exists and it's not this:
        else if (instance != this)

            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a SoundManager.
            Destroy(gameObject);

        //Sets this to not be destroyed when reloading scene
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // SEを再生
    public void PlaySingle(AudioClip clip, soundType type) {
        // Each type owns one AudioSource, so a new clip of the same type cuts off the one still
        // playing, while other types keep playing.
        switch (type)
        {
            case soundType.trash:
                trashSoundSource.clip = clip;
                trashSoundSource.Play();
                break;
            case soundType.button:
                buttonSoundSource.clip = clip;
                buttonSoundSource.Play();
                break;
            case soundType.cat:
                catSoundSource.clip = clip;
                catSoundSource.Play();
                break;
            case soundType.diary:
                diarySoundSource.clip = clip;
                diarySoundSource.Play();
                break;
            case soundType.happy:
                happySoundSource.clip = clip;
                happySoundSource.Play();
                break;
        // Values outside the enum play nothing.
        default:
                break;
        }
    }


    // BGMとSEのミュートを切り替える
    public void Mute(bool status) {
        // Mute also covers musicSource, which PlaySingle never uses.
        musicSource.mute = status;
        trashSoundSource.mute = status;
        buttonSoundSource.mute = status;
        catSoundSource.mute = status;
        diarySoundSource.mute = status;
        happySoundSource.mute = status;
    }

    /// <summary>
    /// Each member maps to one AudioSource in PlaySingle. A new member needs a case there and a
    /// line in Mute.
    /// </summary>
    public enum soundType
    {
        trash,
        button,
        cat,
        diary,
        happy
    }

}

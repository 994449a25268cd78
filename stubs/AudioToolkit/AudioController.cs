// Stand-in for Audio Toolkit's AudioController and SingletonMonoBehaviour<T>: nothing is heard; each
// sound that would be heard is logged (a muted controller logs nothing).
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    // The scene's instance; one is created if the scene has none.
    public static T Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<T>();
            if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null) instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this) instance = null;
    }
}

public class AudioObject
{
    public string audioID;
    public float volume;
    public float delay;
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public bool soundMuted { get; set; }

    public static AudioObject Play(string audioID) => Play(audioID, 1f);

    public static AudioObject Play(string audioID, float volume, float delay = 0f, float startTime = 0f)
    {
        if (Instance.soundMuted) return null;
        Debug.Log("[sound] " + audioID);
        return new AudioObject { audioID = audioID, volume = volume, delay = delay };
    }
}

using UnityEngine;

/// <summary>
/// Plays the game's sounds once each on the AudioSource of its object; Awake makes it the one that
/// the other scripts reach through _Instance.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager _Instance;
    public AudioClip coinSound;
    public AudioClip enemyDeathSound;
    public AudioClip punchSound;
    public AudioClip kickSound;
    public AudioClip shootingSound;
    AudioSource source;

    void Awake()
    {
        _Instance = this;
        source = GetComponent<AudioSource>();
    }

    public void OnCoinCollection() { source.PlayOneShot(coinSound); }
    public void EnemyDeath() { source.PlayOneShot(enemyDeathSound); }
    public void OnPlayerPunchSound() { source.PlayOneShot(punchSound); }
    public void OnPlayerKickSound() { source.PlayOneShot(kickSound); }
    public void OnShootingSound() { source.PlayOneShot(shootingSound); }
}

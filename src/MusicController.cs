/*
 * Plays the game's sound effects and holds the music source. Start applies the mute flags from
 * SettingsController to both sources and hooks the game-over clip to the player death event.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{

    /// <summary>
    /// source used for sound effects
    /// </summary>
    public AudioSource audioSource;
    /// <summary>
    /// source used for back round music
    /// </summary>
    public AudioSource musicSource;

    /// <summary>
    /// game over sound;
    /// </summary>
    public AudioClip gameOverSound;      
    public AudioClip deathSound;
    public AudioClip buttonSond;



    /// <summary>
    /// App.Instance must already exist here, because Start subscribes to its death event.
    /// </summary>
    private void Start()
    {
        audioSource.mute = SettingsController.audioMute;
        musicSource.mute = SettingsController.musicMute;
        App.Instance.controller.game.OnPlayerDeath += GameOverSound;
    }

    public void GameOverSound()
    {
        // All effects share audioSource, so starting one clip cuts off whatever effect was
        // playing.
        audioSource.clip = gameOverSound;
        audioSource.Play();
    }

    public void DeathSound()
    {       
            audioSource.clip = deathSound;
            audioSource.Play();     
    }

    public void ButtonSound()
    {
        // When effects are muted, the clip swap is skipped, so the current clip is left in place.
        if (!SettingsController.audioMute)
        {
            audioSource.clip = buttonSond;
            audioSource.Play();
        }
    }

}

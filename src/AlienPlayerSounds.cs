/*
 * Plays clips for an alien player through one AudioSource. It reacts to the Player's heal, reload
 * and damage events and repeats an idle sound while the controller stays Idle. PlaySoundOneShot
 * does not restart a clip that is already playing, and the public On* methods let other code
 * trigger the orders, mission and freeplay clips.
 */
using UnityEngine; 

[RequireComponent(typeof(AudioSource), typeof(AlienPlayerController), typeof(Player))]
public class AlienPlayerSounds : MonoBehaviour
{
    public AudioClip bigBossKilled;
    public AudioClip freePlayAttack;
    public AudioClip lowHealth;
    public AudioClip nuclearMissile;
    public AudioClip orders;
    public AudioClip ordersRecieved;
    public AudioClip powerup;
    public AudioClip readyMission;
    public AudioClip reload;
    public AudioClip whenHit;
    public AudioClip idle15;
    
    /// <summary>
    /// lastIdleTime marks when idling began or when the idle sound last played. isIdle records
    /// whether the controller was Idle at the previous check.
    /// </summary>
    float lastIdleTime;
    bool isIdle;
    
    AlienPlayerController playerController;
    Player player;
    
    void OnEnable()
    {
        player = GetComponent<Player>();

        player.onPlayerHealed += HandleonPlayerHealed;    
        player.onPlayerReloaded += HandleonPlayerReloaded;
        player.onHealthDecrease += HandleonHealthDecrease;
    }
    
    void Start()
    {
        playerController = GetComponent<AlienPlayerController>();
        
        isIdle = false;
    }

    void HandleonPlayerReloaded ()
    {
        PlaySoundOneShot(reload);
    }

    void HandleonPlayerHealed ()
    {
        PlaySoundOneShot(powerup);        
    }

    /// <summary>
    /// Below 10% of maxHealth the low-health clip plays instead: with a max of 100, a total of 9
    /// plays lowHealth and a total of 10 plays whenHit.
    /// </summary>
    void HandleonHealthDecrease (int decrease, int total)
    {
        if (total < player.maxHealth * 0.1f)
        {
            PlaySoundOneShot(lowHealth);
        }
        else
        {
            PlaySoundOneShot(whenHit);
        }
    }
    
    void Update()
    {
        // Entering Idle starts the timer, and while idle the clip repeats every
        // Config.IdleTimeSound seconds.
        if (playerController.pattern == AlienPlayerController.BehaviourPattern.Idle && !isIdle)
        {
            lastIdleTime = Time.time;
            isIdle = true;
        }

        if (isIdle && (Time.time - lastIdleTime) >= Config.IdleTimeSound)
        {
            // PlayOneShot goes around PlaySoundOneShot, so this clip can overlap whatever is
            // playing.
            GetComponent<AudioSource>().PlayOneShot(idle15);
            lastIdleTime = Time.time;
        }

        // Leaving Idle resets the flag, so the next idle period starts a fresh countdown.
        if (playerController.pattern != AlienPlayerController.BehaviourPattern.Idle)
        {
            isIdle = false;
        }
    }
    
    void OnDisable()
    {
        player.onPlayerHealed -= HandleonPlayerHealed;    
        player.onPlayerReloaded -= HandleonPlayerReloaded;
        player.onHealthDecrease -= HandleonHealthDecrease;
    }
    
    /// <summary>
    /// Skips only when the same clip is already playing; any other clip replaces the current one.
    /// </summary>
    void PlaySoundOneShot(AudioClip sound)
    {
        if (GetComponent<AudioSource>().clip == sound && GetComponent<AudioSource>().isPlaying) return;

        GetComponent<AudioSource>().clip = sound;
        GetComponent<AudioSource>().loop = false;
        GetComponent<AudioSource>().Play();        
    }

    public void OnOrdersReceived()
    {
        PlaySoundOneShot(ordersRecieved);
    }
    
    public void OnMissionStart()
    {
        PlaySoundOneShot(readyMission);
    }

    public void OnFreeplayStart()
    {
        PlaySoundOneShot(freePlayAttack);
    }
}

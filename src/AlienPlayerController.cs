/*
 * Drives an alien player through a BehaviourPattern state machine, fed by Player's fire, jump and
 * damage events and by its movement vector. FixedUpdate first advances the current state: it times
 * the jump force, waits for animations to end, and detects landings. It then applies movement and
 * turning, which also chooses between walking and idling. Animations are looked up by pattern in
 * the animations array and cross-faded, with matching sounds. Ground checks are raycasts cached in
 * isOnGroundTemp until LateUpdate clears them, and while GameRoot reports controls locked, input
 * is dropped and the character counts as grounded.
 */
using UnityEngine; 

[RequireComponent(typeof(Player))]
public class AlienPlayerController : MonoBehaviour
{
    /// <summary>
    /// Maps one state to its candidate clips and sounds. speed is the playback rate given to the
    /// chosen clip.
    /// </summary>
    [System.Serializable]
    public class StateAnimation 
    { 
        public BehaviourPattern pattern;
        public AnimationClip[] clips;
        public AudioClip[] sounds;
        public bool loopSound;
        public float speed=1f;
    };
    
    public float pushPower=10f;
    /// <summary>
    /// jumpDelay is how many seconds into a jump the upward force starts, and jumpTime is when the
    /// jump state ends. moveAnimationIncreaseFactor scales movement magnitude into the walk-clip
    /// selector.
    /// </summary>
    public float jumpDelay = 0.1f;
    public float jumpSpeed = 1f;
    public float jumpTime = 0.5f;
    public float shootDelay = 0.1f;
    public float moveAnimationIncreaseFactor = 3f;
    public float animationFading = 0.1f;
    
    /// <summary>
    /// Current state, changed by the Do* methods and by the damage handler.
    /// </summary>
    public BehaviourPattern pattern { get; private set;}
    
    public enum BehaviourPattern { Idle, Walk, Jump, Attack, InAir, Land, Hit };
    
    /// <summary>
    /// Layers that the ground raycast in IsOnGround can hit.
    /// </summary>
    public LayerMask groundLayers;
    
    public StateAnimation[] animations;
    
    private Player player;
    
    private float jumpProgress;
    
    /// <summary>
    /// Cache for IsOnGround. LateUpdate resets it to Unchecked, so several FixedUpdate steps within
    /// one frame share a result.
    /// </summary>
    private IsOnGroundState isOnGroundTemp;
    
    private enum IsOnGroundState { Unchecked, OnGround, InAir };
    
    /// <summary>
    /// Returns false when no GameRoot exists, so the controller also runs in scenes without one.
    /// </summary>
    private bool controlsLocked
    {
        get 
        {
            if (GameRoot.instance == null) return false;
            return GameRoot.Game.controlsLocked;
        }
    }
    
    /// <summary>
    /// Subscribes on enable, and DisableAllListeners removes the same handlers.
    /// </summary>
    void OnEnable()
    {
        player = GetComponent<Player>();
        player.onFire += OnActionFire;
        player.onJump += OnActionJump;
        player.onHealthDecrease += HandleonHealthDecrease;

        // Scenes without a GameRoot skip the game-end subscription.
        if (GameRoot.instance != null) GameRoot.Game.onGameEnd += HandleonGameEnd;
    }
    
    // Start
    void Start()
    {
        // Setting Idle first means that, when grounded, DoIdle finds nothing to change and plays
        // no clip; when airborne it switches to InAir.
        pattern = BehaviourPattern.Idle;
        DoIdle();
    }
    
    void HandleonGameEnd (int finalScore, GameManager.EndGameType endGameType)
    {
        // Once the game ends, input and damage events no longer drive the character.
        DisableAllListeners();
    }

    void OnDisable()
    {
        DisableAllListeners();
    }
    
    /// <summary>
    /// Removing a handler that is not subscribed has no effect on a C# event, so this can run both
    /// at game end and in OnDisable.
    /// </summary>
    void DisableAllListeners()
    {
        player.onFire -= OnActionFire;
        player.onJump -= OnActionJump;
        player.onHealthDecrease -= HandleonHealthDecrease;

        if (GameRoot.instance != null) GameRoot.Game.onGameEnd -= HandleonGameEnd;
    }

    void HandleonHealthDecrease (int decrease, int total)
    {
        // A hit interrupts any state, and FixedUpdate returns to idle once the hit clip stops
        // playing.
        pattern = BehaviourPattern.Hit;
        PlayStateAnimation(BehaviourPattern.Hit);        
    }
    
    /// <summary>
    /// speedIncrease is added to the definition's speed, so a speed of 1 with an increase of 0.5
    /// plays at 1.5. With no definitions, or none matching the pattern, the animation is stopped
    /// instead.
    /// </summary>
    void PlayStateAnimation(BehaviourPattern newPattern, float speedIncrease = 0)
    {
        if (animations.Length == 0) 
        {
            GetComponent<Animation>().Stop();
            return;
        }

        // find the animation for the new pattern        
        StateAnimation animationDef = animations[0];

        bool found = false;
        
        // Linear search that takes the first definition whose pattern matches.
        for (int i = 0; i < animations.Length; i++)
        {
            animationDef = animations[i];
            if (animationDef.pattern == newPattern)
            {
                found = true;
                break;
            }
        }
        
        if (!found)
        {
            GetComponent<Animation>().Stop();
            return;
        }
        
        // get a random animation
        AnimationClip randomNewAnimation = animationDef.clips[Random.Range(0, animationDef.clips.Length)];
        
        // play it
        GetComponent<Animation>().CrossFade(randomNewAnimation.name, animationFading);
        // Speed is set after the cross-fade, through the AnimationState looked up by the clip's
        // name.
        GetComponent<Animation>()[randomNewAnimation.name].speed = animationDef.speed + speedIncrease;
        
        PlayAnimationSound(animationDef); 
    }
    
    /// <summary>
    /// Looping definitions play their first sound on the attached AudioSource. Other definitions
    /// play a random sound once at the player's position, and a definition with no sounds stops the
    /// source and clears its clip.
    /// </summary>
    void PlayAnimationSound(StateAnimation animationDef)
    {
        if (animationDef.sounds.Length > 0)
        {
            if (animationDef.loopSound)
            {
                AudioClip sound = animationDef.sounds[0];
                
                // A looping sound is only started on another clip while the source is idle or
                // looping another state's sound, so it is not restarted every frame.
                if (GetComponent<AudioSource>().clip != sound && (!GetComponent<AudioSource>().isPlaying || GetComponent<AudioSource>().loop))
                {
                    GetComponent<AudioSource>().clip = sound;
                    GetComponent<AudioSource>().loop = true;        
                    GetComponent<AudioSource>().Play();
                }
            }
            else
            {
                // PlayClipAtPoint uses its own temporary source, so a looping sound on the
                // attached source keeps playing.
                AudioSource.PlayClipAtPoint(animationDef.sounds[Random.Range(0, animationDef.sounds.Length)], transform.position);
            }
        }
        else
        {
            // Clearing the clip lets a later looping sound pass the clip != sound test.
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip = null;
        }
    }
    
    /// <summary>
    /// Same lookup as PlayStateAnimation but returns the definition, or null when none matches. It
    /// also stops the animation when the array is empty.
    /// </summary>
    StateAnimation GetStateAnimation(BehaviourPattern newPattern)
    {
        if (animations.Length == 0) 
        {
            GetComponent<Animation>().Stop();
            return null;
        }
        
        // find the animation for the new pattern        
        StateAnimation animationDef = animations[0];

        bool found = false;
        
        for (int i = 0; i < animations.Length; i++)
        {
            animationDef = animations[i];
            if (animationDef.pattern == newPattern)
            {
                found = true;
                break;
            }
        }
        
        if (found)
        {
            return animationDef;
        }

        return null;
    }
    
    /// <summary>
    /// Jumps start only from Idle or Walk, so pressing jump in the air, while attacking or while
    /// hit is ignored. jumpProgress restarts at 0 for FixedUpdate's timing.
    /// </summary>
    void DoJump()
    {
        if (pattern != BehaviourPattern.Idle && pattern != BehaviourPattern.Walk)
        {
            return;
        }

        pattern = BehaviourPattern.Jump;

        jumpProgress = 0;
        PlayStateAnimation(BehaviourPattern.Jump);    
    }

    /// <summary>
    /// From Idle the attack animation plays. From Walk, or an attack already running, only a log
    /// line is written and the state does not change.
    /// </summary>
    void DoAttack()
    {
        if (pattern != BehaviourPattern.Idle && pattern != BehaviourPattern.Walk && pattern != BehaviourPattern.Attack)
        {
            return;
        }
        
        if (pattern == BehaviourPattern.Idle)
        {
            pattern = BehaviourPattern.Attack;
            PlayStateAnimation(BehaviourPattern.Attack);
        }
        else if (pattern == BehaviourPattern.Walk || pattern == BehaviourPattern.Attack)
        {
            Debug.Log("TODO: implement melee weapon");
        }
    }
    
    /// <summary>
    /// When grounded, it switches to Idle and plays that clip only if the state was not already
    /// Idle. When airborne, it always sets InAir and replays the in-air clip.
    /// </summary>
    void DoIdle()
    {
        if (IsOnGround())
        {

            if (pattern != BehaviourPattern.Idle)
            {
                pattern = BehaviourPattern.Idle;
                PlayStateAnimation(BehaviourPattern.Idle);
            }
        }
        else
        {
            // jump unexpectantly? -> falling

            pattern = BehaviourPattern.InAir;
            PlayStateAnimation(BehaviourPattern.InAir);
        }   
    }
    
    /// <summary>
    /// Walk clips are chosen by speed rather than at random, in steps of speed / clip count + 0.01.
    /// With speed 1 and 3 clips the step is about 0.343, so an increase of 0.5 floors to index 1.
    /// An index outside the array skips both clip and sound but leaves the state as Walk.
    /// </summary>
    void DoWalk(float speedIncrease = 0)
    {
        pattern = BehaviourPattern.Walk;
        
        StateAnimation stateAnimation = GetStateAnimation(BehaviourPattern.Walk);
        if (stateAnimation != null)
        {
            
            int clipIndex = Mathf.FloorToInt(speedIncrease / ((stateAnimation.speed / stateAnimation.clips.Length) + 0.01f));
            DebugHUD.Log("Player > move, speed increase: " + speedIncrease +  " animation: " + clipIndex);
            
            if (clipIndex < 0 || clipIndex >= stateAnimation.clips.Length) return;

            AnimationClip randomWalkClip = stateAnimation.clips[clipIndex];
            
            GetComponent<Animation>().CrossFade(randomWalkClip.name, animationFading);
            
            PlayAnimationSound(stateAnimation); 
        }
    }
    
    void DoLand()
    {
        pattern = BehaviourPattern.Land;
        PlayStateAnimation(BehaviourPattern.Land);
    }
    
    void HandleOn_ButtonUp(string buttonName)
    {
    }
    
    /// <summary>
    /// Locked controls count as grounded without a raycast. The ray starts 0.5 above the pivot and
    /// reaches 10 down, and only a hit within 0.2 of the pivot counts as ground. No hit marks
    /// InAir, while a farther hit leaves the cache Unchecked, so the call returns false and the
    /// next call raycasts again.
    /// </summary>
    bool IsOnGround()
    {
        if (controlsLocked) return true;
        
        if (isOnGroundTemp == IsOnGroundState.Unchecked)
        {
            Ray ray = new Ray(transform.position + Vector3.up * 0.5f, Vector3.down);
            RaycastHit hit;
        
            if (Physics.Raycast(ray, out hit, 10, groundLayers))
            {
                if (Vector3.Distance(hit.point, transform.position) < 0.2f)
                {
                    isOnGroundTemp = IsOnGroundState.OnGround;
                }
            }
            else
            {
                isOnGroundTemp = IsOnGroundState.InAir;
            }
        }

        return isOnGroundTemp == IsOnGroundState.OnGround;
    }
    
    /// <summary>
    /// State transitions run before movement, so movement sees the state chosen in this step.
    /// </summary>
    void FixedUpdate()
    {
        switch (pattern)
        {
        case BehaviourPattern.Idle:
            
            if (!IsOnGround()) 
            {
                DoIdle();
            }
            
            break;
            
        case BehaviourPattern.Jump:
            
            // With jumpDelay 0.1 and jumpTime 0.5, force is applied on each step after 0.1 s and
            // the jump ends at 0.5 s. DoIdle then moves to InAir if the body has left the ground.
            jumpProgress += Time.fixedDeltaTime;
            
            if (jumpProgress > jumpDelay)
            {
                // ForceMode.Force is scaled by the physics step, so jumpSpeed acts as a continuous
                // push rather than an impulse.
                GetComponent<Rigidbody>().AddForce(Vector3.up * jumpSpeed, ForceMode.Force);
            }
            
            if (jumpProgress >= jumpTime)
            {
                DoIdle();
            }
            
            break;
            
        case BehaviourPattern.Attack:
            
            // The attack ends when its clip finishes, unless fire is held with auto-fire on, which
            // keeps the Attack state.
            if (GetComponent<Animation>().isPlaying == false)
            {
                if (player.isFiring == false || player.isAutoFire == false)
                {
                    DoIdle();
                }
            }
            
            break;
            
        case BehaviourPattern.InAir:
            
            if (IsOnGround())
            {
                DoLand();
            }
            
            break;

        case BehaviourPattern.Land:
            
            // Land waits for its clip to finish before returning to idle.
            if (GetComponent<Animation>().isPlaying == false)
            {
                DoIdle();
            }
            
            break;

        case BehaviourPattern.Hit:
            
            // Hit also waits for its clip to finish before returning to idle.
            if (GetComponent<Animation>().isPlaying == false)
            {
                DoIdle();
            }
            
            break;    
        }
        
        // update movement and turn
        UpdateMovementAndTurn();
        
        // update actions
        UpdateActions();

        DebugHUD.Log("PlayerState", "State: " + System.Enum.GetName(typeof(BehaviourPattern), pattern) + ", on ground: " + IsOnGround() + ", ground check: " + System.Enum.GetName(typeof(IsOnGroundState), isOnGroundTemp));
    }
    
    void LateUpdate()
    {
        // Clearing the cache forces a fresh raycast on the first ground query of the next frame.
        isOnGroundTemp = IsOnGroundState.Unchecked;
    }
    
    void OnActionJump()
    {
        // Input events are dropped while controls are locked.
        if (controlsLocked) return;
        DoJump();
    }
    
    void OnActionFire()
    {
        if (controlsLocked) return;
        DoAttack();
    }
    
    /// <summary>
    /// movement.y drives forward motion and movement.x turns about the up axis in degrees per
    /// second, both scaled by the fixed step. With y = 2 and a step of 0.02 the body moves 0.04
    /// forward, applied through MovePosition and MoveRotation.
    /// </summary>
    void UpdateMovementAndTurn()
    {
        Vector3 vec = player.movement;
        
        // Input with a magnitude under 0.1 (squared 0.01) counts as no input.
        if (vec.sqrMagnitude > 0.01f && !controlsLocked)
        {
            Vector3 m = transform.forward * vec.y * Time.fixedDeltaTime;
            Quaternion r = Quaternion.Euler(Vector3.up * vec.x * Time.fixedDeltaTime);
            Quaternion rot = GetComponent<Rigidbody>().rotation * r;

            GetComponent<Rigidbody>().MovePosition(transform.position + m);
            GetComponent<Rigidbody>().MoveRotation(rot);
            
            // Walk clips are updated only from Idle or Walk, so moving during a jump or attack
            // keeps that state.
            if (pattern == BehaviourPattern.Walk || pattern == BehaviourPattern.Idle)
            {
                DoWalk(Mathf.Abs(vec.y) * moveAnimationIncreaseFactor);
            }

            DebugHUD.Log("Movement", "Move: " + vec.ToString("F3"));
        }
        else 
        {
            // Without input, leftover horizontal rigidbody speed above 0.1 still plays walk clips;
            // otherwise the state goes back to idle.
            if (pattern == BehaviourPattern.Idle || pattern == BehaviourPattern.Walk)
            {
                Vector3 v = GetComponent<Rigidbody>().velocity;
                // The vertical component is dropped so falling does not count as walking.
                v.y=0;
                
                float mag = v.magnitude;
                
                if (mag > 0.1f)
                {
                    DoWalk(mag * moveAnimationIncreaseFactor); 
                }
                else
                {
                    DoIdle();
                }
                
                DebugHUD.Log("Movement", "Vel: " + v.ToString("F3") + ", mag: " + v.magnitude.ToString("F5"));
            }
        }
    }
    
    void UpdateActions()
    {
        
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Acts as the persistent root of the game. Awake registers the static instance, optionally wipes
/// PlayerPrefs, loads prefs through PlayerPrefsExt and keeps the object alive across scene loads,
/// and Start then loads the menu scene. It also runs a simple state machine in which SetState
/// leaves the current state before entering the next one, and it exposes static shortcuts to its
/// managers.
/// </summary>
public class GameRoot : MonoBehaviour {
    public bool resetPrefs;
    public SoundManager sound;
    public AdsManager adsManager;
    public GameManager game;
    public UIManager ui;
    public LeaderboardManager scores;

    /* sigleton */
    public static GameRoot instance {
        get;
        private set;
    }

    /* state machine */
    public StateBase currentState {
        get;
        private set;
    }
    
    /* mono */
    private void Awake() {
        // singleton
        GameRoot.instance = this;
        Debug.Log("GameRoot > awake");

        // reset prefs on development
        if(this.resetPrefs) {
            Debug.Log("GameRoot > reseting prefs");
            // The wipe runs before LoadPrefs, so the loaded prefs start from an empty store.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        // read prefs
        PlayerPrefsExt.LoadPrefs();

        // dont destroy between scenes
        DontDestroyOnLoad(base.gameObject);
    }

    private void Start() {
        // intercept first menu initialization
        SceneManager.LoadScene(Config.MenuLevelIndex);
    }
    
    /* state machine */
    public static void SetState(StateBase state) {
        // Requires a GameRoot to have run Awake so that instance is set. The first call finds
        // currentState null and skips LeaveState.
        Debug.Log("GameRoot > set new state: " + state);

        // leave current state
        if(GameRoot.instance.currentState != null) {
            GameRoot.instance.currentState.LeaveState();
        }

        // enter new state
        GameRoot.instance.currentState = state;
        // currentState is assigned before EnterState, so code inside EnterState that reads
        // currentState already sees the new state.
        state.EnterState();
    }
    
    /* static access */
    public static SoundManager Sound {
        get {return GameRoot.instance.sound;}
    }

    public static Transform Player {
        // Chains through game.player, so both must be assigned before this is read.
        get { return GameRoot.instance.game.player.transform; }
    }

    public static AdsManager Ads {
        get {return GameRoot.instance.adsManager;}
    }

    public static GameManager Game {
        get {return GameRoot.instance.game;}
    }

    public static UIManager UI {
        get {return GameRoot.instance.ui;}
    }

    public static LeaderboardManager Scores {
        get {return GameRoot.instance.scores;}
    }
}

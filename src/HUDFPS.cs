using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;
    private float accum;
    private int frames;
    private float timeleft;

    private void Start()
    {
        this.timeleft = this.updateInterval;
    }

    private void Update()
    {
        this.timeleft -= Time.deltaTime;
        // Multiplying by timeScale scales the rate with game speed; dividing by the real frame time
        // gives 0 while paused.
        this.accum += Time.timeScale / Time.unscaledDeltaTime;
        ++this.frames;
        if (this.timeleft <= 0f)
        {
            float fps = this.accum / this.frames;
            string text = string.Format("{0:F2} FPS", fps);
            DebugHUD.Log("FPS", text);
            this.timeleft = this.updateInterval;
            this.accum = 0.0f;
            this.frames = 0;
        }
    }
}

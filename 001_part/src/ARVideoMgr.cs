/*
 * Runs a fixed-length countdown. toShow activates the object, and startrecord sets the state to
 * Run with the timer at zero. Each frame mainUpdate adds Time.deltaTime and shrinks TimeSprite.
 * Once runDuration is reached, it switches to GameFinished and activates ARMainPanel through
 * StopAndPreviewRecording and RecordingOver.
 */
using UnityEngine;


public class ARVideoMgr : MonoBehaviour
{
    public enum GameState
    {
        MainMenu,
        Run,
        GameFinished
    };

    public GameObject ARMainPanel;
    public GameObject ARVideoPanel;

    public UISprite TimeSprite;

    float runDuration = 8;

    float TimeInGame;

    GameState CurrentGameState;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        mainUpdate();
    }

    public void toShow()
    {
        gameObject.SetActive(true);
        startrecord();
    }

    public void toClose()
    {
        gameObject.SetActive(false);
    }

    void mainUpdate()
    {
        if (CurrentGameState == GameState.Run)
        {
            TimeInGame += Time.deltaTime;

            if (TimeInGame >= runDuration)
            {
                CurrentGameState = GameState.GameFinished;
                StopAndPreviewRecording();
            }

            // Width falls linearly from 600 toward 0 over runDuration; at 2 s of 8 it is 600 * 6 /
            // 8 = 450.
            TimeSprite.width = (int)(600 * (runDuration - TimeInGame) / runDuration);
        }
    }

    public void startrecord()
    {
        CurrentGameState = GameState.Run;
        TimeInGame = 0;
    }

    public void StopAndPreviewRecording()
    {
        RecordingOver();
    }

    public void RecordingOver()
    {
        ARMainPanel.SetActive(true);
    }
}

/*
 * Plays a clip each time the object is re-enabled, but not on its first enable. The wait is the
 * delay divided by the GameController's time scale, which is found by tag in Awake.
 */
using UnityEngine;

public class SoundOnEnable : MonoBehaviour {

    GameController gameController;

    public float delay = 0;
    public AudioClip clip;

    bool isFirstTime = true;

    void Awake()
    {
        gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
    }

    void OnEnable()
    {
        if (isFirstTime)
        {
            isFirstTime = false;
        }
        else
        {
            // The delay is scaled by game speed, so a delay of 1 with GameTimeScale 2 passes 0.5
            // to Actions.DelayCall.
            StartCoroutine(Actions.DelayCall(() =>
                {
                    SoundController.Instance().PlayClip(clip);                 
                }, 
                delay / gameController.GameTimeScale));
        }
    }
}

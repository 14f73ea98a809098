using UnityEngine;
using CyneVik.Utils;

public class CheatcodeScript : MonoBehaviour
{
    void Update()
    {
        if (!Godmode.AmIGod())
        {

        }
            

        if (Input.GetKeyUp(KeyCode.U))
        {
            LevelManager.Instance.UnlockAllLevels();
        }

        // The time and finish keys only act during play, while U works in any state.
        if (GameplayManager.Instance.gameState == GameState.Playing)
        {
            if (Input.GetKeyUp(KeyCode.I))
            {
                // This adds the negative of claimtTimePerShuffle, so each press takes that much
                // time off the timer.
                GameplayManager.Instance.timerStars.AddTime(-1 * GameplayManager.Instance.claimtTimePerShuffle);
            }

            if (Input.GetKeyUp(KeyCode.K))
            {
                GameplayManager.Instance.OpenFinishPanel();
            }
        }
    }

    
}

using UnityEngine;

public class ScoreDetect : MonoBehaviour
{
    public ActiveGameController gameController;
    // On the goal net; the gear leaves it false.
    public bool isGoal;

    void OnCollisionEnter(Collision other)
    {
        // Counts each active puck once: a save on the gear, a goal on the net.
        if (other.gameObject.tag.Equals("Puck") &&
            other.gameObject.GetComponent<PuckHandler>().isActive())
        {
            other.gameObject.GetComponent<PuckHandler>().setDisable();
            if (isGoal)
            {
                gameController.addGoalVal();
            }
            else
            {
                gameController.addCatchVal();
            }
            if (gameController.getTutorModeStatus())
            {
                gameController.endOfTutPart();
            }
        }
    }
}

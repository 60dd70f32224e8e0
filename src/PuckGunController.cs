/*
 * Launches pucks from the gun's own position. A normal shot goes toward a random point in the goal
 * mouth, and each tutorial shot goes at the catcher or at the pads, after which the game
 * controller is told which puck is coming.
 */
using UnityEngine;

public class PuckGunController : MonoBehaviour
{
    public GameObject puck;
    public ActiveGameController gameController;
    public Transform goal;
    public Transform catcher;
    public Transform pads;
    public float goalWidth;
    public float goalHeight;
    public float speed;

    public void shoot()
    {
        // Halving Range(-goalWidth, goalWidth) gives an x offset in [-0.9, 0.9] for a width of
        // 1.8; y lies between 0 and goalHeight.
        fire(goal.position + new Vector3(Random.Range(-goalWidth, goalWidth) / 2, Random.Range(0f, goalHeight), 0));
    }

    public void tutorShoot1()
    {
        fire(catcher.position);
        gameController.firstPuckComing();
    }

    public void tutorShoot2()
    {
        fire(pads.position);
        gameController.secondPuckComing();
    }

    void fire(Vector3 target)
    {
        GameObject shot = Instantiate(puck);
        shot.transform.position = transform.position;
        // The direction is normalized, so every shot moves at speed whatever the distance to its
        // target.
        shot.GetComponent<Rigidbody>().velocity = (target - transform.position).normalized * speed;
    }
}

/*
 * Plays rumpHit whenever a collider tagged Puck hits this object.
 */
using UnityEngine;

public class BulckScript : MonoBehaviour
{
    public AudioSource rumpHit;
    void OnCollisionEnter(Collision other)
    {

        if (other.gameObject.tag.Equals("Puck"))
        {
            print("rump!");
            rumpHit.Play();
        }
    }
}

using UnityEngine;
public class MissDetect : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter(Collision other)
    {
        // Disables each active puck once; pucks already disabled are skipped.
        if (other.gameObject.tag.Equals("Puck") &&
            other.gameObject.GetComponent<PuckHandler>().isActive())
        {
            other.gameObject.GetComponent<PuckHandler>().setDisable();
        }
    }

}

using UnityEngine;

public class drag : MonoBehaviour
{
    // Whether the player moved the gear in this match; read by the terminator achievement.
    public static bool hasDragged = false;

    void OnMouseDrag()
    {
        hasDragged = true;
        transform.position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, transform.position.z);
    }
}

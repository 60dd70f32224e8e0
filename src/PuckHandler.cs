/*
 * Retires a puck once. MissDetect calls setDisable when a live puck hits it; setDisable clears the
 * flag isActive reports, starts a fade and schedules the puck's destruction.
 */
using UnityEngine;
using System.Collections;
public class PuckHandler : MonoBehaviour
{
    private bool isEnable = true;
    public void setDisable()
    {
        if (isEnable == true)
        {
            isEnable = false;
            StartCoroutine(fadeOut());
            destroy();
        }
    }

    IEnumerator fadeOut()
    {
        // Waits 3 seconds, then eases the child puck2's color toward clear about every frame. The
        // loop has no exit; it ends when Destroy removes the object one second later.
        yield return new WaitForSeconds(3);
        while (true)
        {
            Renderer puckRenderer = this.gameObject.transform.FindChild("puck2").GetComponent<Renderer>();
            puckRenderer.material.color = Color.Lerp(puckRenderer.material.color, Color.clear, 3.5f * Time.deltaTime) ;
            yield return new WaitForSeconds(0.0001f);
        }
    }

    private void destroy()
    {
        Destroy(this.gameObject, 4f);
    }

    public bool isActive()
    {
        return isEnable;
    }
}

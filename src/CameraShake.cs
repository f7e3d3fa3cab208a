/*
 * Shakes the camera for a short time. Shake starts BeginShake at once and repeats it every 0.1
 * seconds, and StopShake ends the repeat after the given duration and puts the camera back at (0,
 * 0, -10).
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{

    public Camera maincam;
    public float shakeamount;

    private void Awake()
    {
        if (maincam == null)
        {
            maincam = Camera.main;
        }
    }

    public void Shake(float amount = 0.1f, float duration = 0.2f)
    {
        shakeamount = amount;
        // The shake repeats until StopShake cancels it, which is scheduled `duration` seconds
        // later: the default 0.2 gives about three jumps.
        InvokeRepeating("BeginShake", 0, 0.1f);
        Invoke("StopShake", duration);
    }

    void BeginShake()
    {
        if (shakeamount > 0)
        {
            Vector3 camPos = maincam.transform.position;

            // Gives an offset in [-amount, amount]. For example, with amount 0.1 and Random.value
            // 0.75, the offset is 0.15 - 0.1 = 0.05.
            float offsetX = Random.value * shakeamount * 2 - shakeamount;
            float offsetY = Random.value * shakeamount * 2 - shakeamount;
            // The offset replaces x and y rather than adding to them, so the shake stays around
            // the origin, where StopShake puts the camera back.
            camPos.x = offsetX;
            camPos.y = offsetY;
            maincam.transform.position = camPos;
        }
    }

    void StopShake()
    {
        CancelInvoke("BeginShake");
        maincam.transform.position = new Vector3(0,0,-10);

    }

}

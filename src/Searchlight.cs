/*
 * Swings a light about its local z axis between a forward limit and a backward limit, read as 360
 * minus that limit. The startForward flag holds the current direction. A curve shapes the speed
 * from the fraction of the turn that is left.
 */
using UnityEngine;
using System;

[Serializable]
public class Searchlight
{
    [SerializeField]
    float forwardLimit, backwardsLimit, forwardSpeed, backwardsSpeed, startRotation;
    [SerializeField]
    AnimationCurve forwardCurve, backwardsCurve;
    [SerializeField]
    bool startForward;
    GameObject searchlight;

    public void Start(GameObject light)
    {
        searchlight = light;
        //super ugly hack to ensure that it doesn't start tryingtoget back
        if(startForward)
        {
            // The start is held 0.25 short of the limit; with backwardsLimit 30 and startRotation
            // 40, it becomes 29.75, stored as 330.25.
            if (startRotation >= (backwardsLimit - 0.25f))
            {
                startRotation = backwardsLimit - 0.25f;
            }
            searchlight.transform.localRotation = Quaternion.Euler(0, 0, 360 - startRotation);
        }
        else
        {
            if (startRotation >= (forwardLimit - 0.25f))
            {
                startRotation = forwardLimit - 0.25f;
            }
            searchlight.transform.localRotation = Quaternion.Euler(0, 0, startRotation);
        }
    }
    public void Update ()
    {

        if (startForward == true)
        {
            searchlight.transform.localEulerAngles += new Vector3(0, 0, forwardSpeed * forwardCurve.Evaluate(FractionToGo(searchlight.transform.localEulerAngles.z, forwardLimit))) * Time.deltaTime;
            // Angles from forwardLimit - 0.1 to 360 - backwardsLimit + 0.1 end the swing; with
            // limits 45 and 30, any z from 44.9 to 330.1 snaps to 44.8 and reverses.
            if ((searchlight.transform.localEulerAngles.z >= (forwardLimit -0.1f)) && searchlight.transform.localEulerAngles.z <= (360 - backwardsLimit + 0.1f))
            {
                searchlight.transform.localEulerAngles = new Vector3(0, 0, forwardLimit - 0.2f);
                startForward = false;
            }
        }
        else
        {
            searchlight.transform.localEulerAngles -= new Vector3(0, 0, backwardsSpeed * backwardsCurve.Evaluate(FractionToGo(searchlight.transform.localEulerAngles.z, backwardsLimit))) * Time.deltaTime;
            if (searchlight.transform.localEulerAngles.z <= (360 - backwardsLimit + 0.1f) && searchlight.transform.localEulerAngles.z >= (forwardLimit - 0.1f))
            {
                searchlight.transform.localEulerAngles = new Vector3(0, 0, (360 - backwardsLimit + 0.2f));
                startForward = true;
            }
        }
    }
    public float FractionToGo (float current, float target)
    {
        // Angles past forwardLimit are read as a distance below 360, so 330 counts as 30.
        if(current > forwardLimit && current <= 360)
        {
            current = 360 - current;
        }
        float fractionDone = current / target;
        // For current 15 and target 45 this returns 1 - 15/45, about 0.67.
        return 1 - fractionDone;
    }
}

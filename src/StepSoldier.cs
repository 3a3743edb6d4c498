/*
 * Provides a playStepSoldier method with an empty body, so calling it has no effect.
 */
using UnityEngine;

public class StepSoldier : MonoBehaviour
{
    public void playStepSoldier()
    {
    }
}

/*
 * Traction control slip band and torque-cut level, copied into VehicleSDK by Init.
 */
using System;
using UnityEngine;

[Serializable]
public class Traction_Control_Init_SDK
{
    public float m_TCMaxSlip = 4.0f;
    public float m_TCMinSlip = 2.0f;
    public float m_TCLevel = 0.8f;
}

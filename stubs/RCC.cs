// Stand-ins for the car physics package, which is not on these machines: its car controller, its
// AI controller and its settings, with the members the game's scripts call. The controller's
// drive is a plain straight line along the car's heading, not the package's physics.
using System;
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public enum IndicatorsOn { Off, Right, Left, All }

    const float acceleration = 25f, braking = 100f;

    public bool canControl = true;
    public float brakeInput;
    public float maxspeed = 240f;
    public int currentGear;
    public bool cutGas;
    public bool automaticGear = true;
    public bool useNOS;
    public bool useTurbo;
    public float engineRPM;
    public float speed;
    public int direction = 1;
    public bool changingGear;
    public bool ABSAct;
    public bool ESPAct;
    public float handbrakeInput;
    public bool lowBeamHeadLightsOn;
    public bool highBeamHeadLightsOn;
    public IndicatorsOn indicatorsOn;
    public float turboBoost;
    public float NoS;

    /// <summary>
    /// Speeds up toward maxspeed (km/h) while it has control and gas, else slows to a stop; a
    /// speed above maxspeed falls to it. Every 40 km/h is a gear, so gear 6 comes at 240 km/h.
    /// </summary>
    void FixedUpdate()
    {
        float target = canControl && !cutGas ? maxspeed : 0f;
        speed = speed < target ? Math.Min(target, speed + acceleration * Time.deltaTime) : Math.Max(target, speed - braking * Time.deltaTime);
        currentGear = Math.Min(6, (int)(speed / 40));
        engineRPM = 1000 + speed % 40 * 150;
        float heading = transform.eulerAngles.y * (float)Math.PI / 180;
        transform.position = transform.position + new Vector3((float)Math.Sin(heading), 0, (float)Math.Cos(heading)) * (speed / 3.6f * Time.deltaTime);
    }
}

/// <summary>The package's AI driver; here only a marker that a car is driven for the player.</summary>
public class RCC_AICarController : MonoBehaviour { }

public class RCC_Settings
{
    public enum UIType { UI, None }
    public enum Units { KMH, MPH }

    public static readonly RCC_Settings Instance = new RCC_Settings();

    public UIType uiType;
    public Units units;
}

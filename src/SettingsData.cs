using System;
using UnityEngine;

/// <summary>
/// The tunable values that GameController shares with the ship, the cubes, the platforms and the
/// god-mode panel. A jump carries the ship 3 up and 12 ahead to the next platform; bounces and
/// boosters lift it higher.
/// </summary>
[Serializable]
public class SettingsData
{
    public int moveSpeed = 10;
    public int rotateSpeed = 5;
    public int jumpForce = 450;
    public int miniCubeForce = 700;
    public int bigCubeForce = 1000;
    public int slowMotionWait = 5;
    public int boosterJumpForce = 600;
    public int scoreKa = 10;
    public Vector3 cameraPosition;
    public Quaternion cameraRotation;
}

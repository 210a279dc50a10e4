// Stand-in for the Oculus OVRInput device API: each Touch controller's pose is what the host (the
// example or a test) gives it. Not Oculus's code.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum Controller { LTouch, RTouch }

    static Dictionary<Controller, (Vector3, Quaternion)> poses = new Dictionary<Controller, (Vector3, Quaternion)>();

    public static Vector3 GetLocalControllerPosition(Controller controllerType) { return Pose(controllerType).Item1; }
    public static Quaternion GetLocalControllerRotation(Controller controllerType) { return Pose(controllerType).Item2; }

    /// <summary>Host: where the controller is held.</summary>
    public static void SetLocalControllerPose(Controller controllerType, Vector3 position, Quaternion rotation)
    {
        poses[controllerType] = (position, rotation);
    }

    static (Vector3, Quaternion) Pose(Controller c) { return poses.TryGetValue(c, out var p) ? p : (Vector3.zero, Quaternion.identity); }
}

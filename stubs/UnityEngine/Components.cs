// Stand-in for the Unity engine's built-in components and assets the game's scripts use. Art is
// blank: they keep what is set on them, and count what they were asked to do. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object { }
    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }

    public class Renderer : Behaviour
    {
        [SerializeField] Material[] shared = new Material[1];
        public Material material { get { return shared[0]; } set { shared[0] = value; } }
        public Material[] materials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class Camera : Behaviour { }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class ParticleSystem : Component
    {
        public struct EmitParams { }
        public int particleCount { get; private set; }
        public void Emit(EmitParams emitParams, int count) { particleCount += count; }
    }

    /// <summary>A sphere of radius round its position.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] Vector3[] ikPositions = new Vector3[4];
        [NonSerialized] Quaternion[] ikRotations = new Quaternion[4];
        [NonSerialized] float[] ikPositionWeights = new float[4], ikRotationWeights = new float[4];

        public float lookAtWeight { get; private set; }
        public Vector3 lookAtPosition { get; private set; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
        public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikPositionWeights[(int)goal] = value; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ikRotationWeights[(int)goal] = value; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPositions[(int)goal] = goalPosition; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ikRotations[(int)goal] = goalRotation; }
        public float GetIKPositionWeight(AvatarIKGoal goal) { return ikPositionWeights[(int)goal]; }
        public float GetIKRotationWeight(AvatarIKGoal goal) { return ikRotationWeights[(int)goal]; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) { return ikPositions[(int)goal]; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) { return ikRotations[(int)goal]; }
    }
}

// Stand-in for Unity's UnityEngine.AnimationCurve and UnityEngine.Assertions: the engine is not available here.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Linear between keys, constant outside them.
    public class AnimationCurve
    {
        private readonly List<Keyframe> keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys.AddRange(keys);
            this.keys.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            if (keys.Count == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Count; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    // Straight-line interpolation between neighbouring keys; Unity eases between
                    // keys along their tangents, so values in between differ.
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Count - 1].value;
        }
    }
}

namespace UnityEngine.Assertions
{
    // Only the namespace is imported by the game; no assertion is called.
    public static class Assert
    {
    }
}

// Stand-in for Unity's colour gradient and its keys (UnityEngine).
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>Blend mode: rgb interpolated between colour keys, alpha between alpha keys, clamped outside the keys.</summary>
    [Serializable]
    public class Gradient
    {
        [SerializeField] private GradientColorKey[] m_ColorKeys =
        {
            new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f)
        };

        [SerializeField] private GradientAlphaKey[] m_AlphaKeys =
        {
            new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f)
        };

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])(m_ColorKeys ?? new GradientColorKey[0]).Clone();
            // Nothing limits the number of keys here, while Unity's gradients hold at most eight
            // colour keys and eight alpha keys.
            set => m_ColorKeys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])(m_AlphaKeys ?? new GradientAlphaKey[0]).Clone();
            set => m_AlphaKeys = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (m_ColorKeys != null && m_ColorKeys.Length > 0)
            {
                GradientColorKey[] keys = m_ColorKeys.OrderBy(k => k.time).ToArray();
                c = Interpolate(keys.Length, i => keys[i].time, i => keys[i].color, time);
            }
            if (m_AlphaKeys != null && m_AlphaKeys.Length > 0)
            {
                GradientAlphaKey[] keys = m_AlphaKeys.OrderBy(k => k.time).ToArray();
                c.a = Interpolate(keys.Length, i => keys[i].time, i => new Color(0f, 0f, 0f, keys[i].alpha), time).a;
            }
            else
            {
                c.a = 1f;
            }
            return c;
        }

        private static Color Interpolate(int count, Func<int, float> timeAt, Func<int, Color> valueAt, float t)
        {
            if (t <= timeAt(0))
            {
                return valueAt(0);
            }
            for (int i = 1; i < count; i++)
            {
                if (t <= timeAt(i))
                {
                    float t0 = timeAt(i - 1), t1 = timeAt(i);
                    float f = t1 > t0 ? (t - t0) / (t1 - t0) : 1f;
                    return Color.LerpUnclamped(valueAt(i - 1), valueAt(i), f);
                }
            }
            return valueAt(count - 1);
        }
    }
}

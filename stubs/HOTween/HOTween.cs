// Stand-in for the HOTween tweening library: tweens a property or field of the target, by
// reflection, from its current value to the end value over game time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        EaseOutBack,
        EaseInBack,
        EaseOutExpo,
        EaseInExpo,
        EaseOutCubic,
    }

    public class TweenParms
    {
        internal List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType? ease;

        public TweenParms Prop(string name, object endValue)
        {
            props.Add(new KeyValuePair<string, object>(name, endValue));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease = easeType;
            return this;
        }
    }

    public class HOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        class Tween
        {
            public object target;
            public MemberInfo member;
            public object start;
            public object end;
            public float duration;
            public float elapsed;
            public EaseType? ease;
        }

        // Advances the tweens once a frame from a hidden kept object.
        class Runner : MonoBehaviour
        {
            void Update()
            {
                Advance(Time.deltaTime);
            }
        }

        /// <summary>
        /// Returns nothing, whereas the real HOTween.To returns the Tweener it starts.
        /// </summary>
        public static void To(object target, float duration, string property, object endValue)
        {
            To(target, duration, new TweenParms().Prop(property, endValue));
        }

        public static void To(object target, float duration, TweenParms parms)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("HOTween");
                runner = go.AddComponent<Runner>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            foreach (KeyValuePair<string, object> prop in parms.props)
            {
                MemberInfo member = (MemberInfo)target.GetType().GetProperty(prop.Key) ?? target.GetType().GetField(prop.Key);
                Tween tween = new Tween { target = target, member = member, end = prop.Value, duration = duration, ease = parms.ease };
                tween.start = Get(tween);
                tweens.Add(tween);
            }
        }

        public static bool IsTweening(object target)
        {
            return tweens.Exists(t => t.target == target);
        }

        public static void Kill(object target)
        {
            tweens.RemoveAll(t => t.target == target);
        }

        static void Advance(float step)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                UnityEngine.Object obj = tween.target as UnityEngine.Object;
                if (!ReferenceEquals(obj, null) && obj == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += step;
                float t = tween.duration <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.duration);
                Set(tween, Lerp(tween.start, tween.end, Eased(tween.ease, t)));
                if (t >= 1)
                {
                    tweens.Remove(tween);
                }
            }
        }

        // A rotation is tweened through its Euler angles.
        static object Get(Tween tween)
        {
            PropertyInfo property = tween.member as PropertyInfo;
            object value = property != null ? property.GetValue(tween.target) : ((FieldInfo)tween.member).GetValue(tween.target);
            return value is Quaternion ? ((Quaternion)value).eulerAngles : value;
        }

        static void Set(Tween tween, object value)
        {
            PropertyInfo property = tween.member as PropertyInfo;
            Type type = property != null ? property.PropertyType : ((FieldInfo)tween.member).FieldType;
            if (type == typeof(Quaternion))
            {
                Vector3 euler = (Vector3)value;
                value = Quaternion.Euler(euler.x, euler.y, euler.z);
            }
            if (property != null)
            {
                property.SetValue(tween.target, value);
            }
            else
            {
                ((FieldInfo)tween.member).SetValue(tween.target, value);
            }
        }

        /// <summary>
        /// Only Vector3, Color and values convertible to float are interpolated, and numbers come
        /// back as float; real HOTween has plug-ins for more types, such as Vector2 and Rect.
        /// </summary>
        static object Lerp(object from, object to, float t)
        {
            if (from is Vector3)
            {
                Vector3 a = (Vector3)from;
                return a + ((Vector3)to - a) * t;
            }
            if (from is Color)
            {
                Color a = (Color)from, b = (Color)to;
                return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
            }
            float f = Convert.ToSingle(from);
            return f + (Convert.ToSingle(to) - f) * t;
        }

        static float Eased(EaseType? ease, float t)
        {
            const float s = 1.70158f;
            float u = t - 1;
            switch (ease)
            {
                case EaseType.EaseOutBack:
                    return 1 + (s + 1) * u * u * u + s * u * u;
                case EaseType.EaseInBack:
                    return (s + 1) * t * t * t - s * t * t;
                case EaseType.EaseOutExpo:
                    return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case EaseType.EaseInExpo:
                    return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case EaseType.EaseOutCubic:
                    return 1 + u * u * u;
                default:
                    return 1 - u * u;
            }
        }
    }
}

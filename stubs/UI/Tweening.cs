// Stand-in for the DOTween library used by the scripts (headless, no rendering).
// Tweens end at once: there is no animation, the end value is set when the tween is made.
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    /// A finished tween; nothing is left to play.
    public class Tweener { }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration,
                                            RotateMode mode = RotateMode.Fast)
        {
            Quaternion turn = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
            switch (mode)
            {
                case RotateMode.WorldAxisAdd: target.rotation = turn * target.rotation; break;
                case RotateMode.LocalAxisAdd: target.localRotation = target.localRotation * turn; break;
                default: target.localRotation = turn; break;
            }
            return new Tweener();
        }
    }
}

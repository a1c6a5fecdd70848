// Replacement for DOTween: the hidden object whose Update advances every live tween.
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent s_instance;

        internal static void Ensure()
        {
            if (s_instance != null)
            {
                return;
            }
            s_instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
        }

        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}

/*
 * Places and scales an area-attack marker, animates its range child's scale with DOTween, plays
 * its particles, and on StopEffect stops them and passes the object to the effect asset manager's
 * DestroyEffect.
 */
using DG.Tweening;
using UnityEngine;

namespace renbezo.levelmaker
{
    public class EnemyAoeEffectCtr : MonoBehaviour
    {
        public Transform range;
        public ParticleSystem effect;

        public void Init(Vector3 pos)
        {
            transform.position = pos;
            transform.localEulerAngles = new Vector3(-90, 0, 0);
            // The uniform scale is aoeEnemyDamageRange times 3.33, so a range of 3 gives about
            // 9.99 on every axis.
            transform.localScale = Vector3.one * Singleton<GameSetting>.Instance.aoeEnemyDamageRange *3.33f;
            // The range is reset to full size and the particles are stopped, so each Init starts
            // from the same state.
            range.transform.localScale = Vector3.one;
            effect.Stop(true);
        }

        public void RangeDownAnim(float time)
        {
            if (range == null)
            {
                return;
            }
            // Shrinks the range uniformly to zero over time seconds; a missing range does nothing.
            range.DOScale(0, time);
        }

        public void RangeUpAnim(float time)
        {
            if (range == null)
            {
                return;
            }
            range.DOScale(1, time);
        }

        public void PlayEffect()
        {
            if (effect == null)
            {
                return;
            }
            effect.Play(true);
        }

        public void StopEffect()
        {
            if (effect == null)
            {
                return;
            }
            effect.Stop(true);
            AssetPoolingBase<EffectAssetManager>.Instance.DestroyEffect(gameObject);
        }
    }
}

/*
 * State-machine owner for a unit. It caches its AnimationController and IPawn components and can
 * swap its visual model for a prefab loaded from Player/.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnitBehaviour : FSMOwner<UnitBehaviour>
{
    private IPawn pawnContorl;

    public AnimationController AnimStats
    {
        get;
        private set;
    }

    public SingleEvent<string> Event = new SingleEvent<string>();

    public IPawn PawnContorl
    {
        get
        {
            if (pawnContorl == null)
            {
                // If no IPawn is found, the field stays null and the lookup is repeated on the
                // next read.
                pawnContorl = GetComponent<IPawn>();
            }
            return pawnContorl;
        }
    }

    public override void Awake()
    {
        base.Awake();
        AnimStats = GetComponent<AnimationController>();
    }

    public void ChangeModel(string name)
    {
        // DestroyImmediate removes the old model at once, so the lookup below finds the new
        // Animation, not the old one.
        DestroyImmediate(AnimStats._animation.gameObject);
        GameObject obj = MBSingleton<AssetLoader>.Instance.LoadAsset<GameObject>(name, "Player/");
        NGUITools.AddChild(gameObject, obj);
        NGUITools.SetLayer(gameObject, gameObject.layer);
        AnimStats._animation = GetComponentInChildren<Animation>();
    }
}

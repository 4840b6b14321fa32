using UnityEngine;

/// <summary>
/// Use for generic effects that do not need to attach to another object. In essence,
/// they are objects that initiate a specified animation and recycle themselves afterward.
/// </summary>
public class AnimatedEffect : PooledObject
{
    [SerializeField]
    Animator anim;
    [SerializeField]
    string startingAnimation;
    public override void OnGive()
    {
        // Replays from the start each time the object is taken from the pool.
        anim.Play(startingAnimation);
    }

    public void Update()
    {
        // Recycles once layer 0 has passed one full play of its state and is not in a transition.
        // A looping state also passes this after its first loop.
        if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !anim.IsInTransition(0))
        {
            Recycle();
        }
    }
}

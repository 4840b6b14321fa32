/*
 * Wraps two Animators, one for legs and one for arms, and each call picks one by its arms flag,
 * where true means arms. SetWalkSpeed is the exception and sets both. Start caches each animator's
 * trigger parameters, so SetTrigger can clear leftover triggers and leave only the named one set.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitAnimations : MonoBehaviour
{
    [SerializeField]
    Animator legsAnimator;
    [SerializeField]
    Animator armsAnimator;

    List<AnimatorControllerParameter> legTriggers = new List<AnimatorControllerParameter>();
    List<AnimatorControllerParameter> armTriggers = new List<AnimatorControllerParameter>();

    /// <summary>
    /// The trigger caches are filled only here, so a ResetTriggers call before Start clears
    /// nothing.
    /// </summary>
    void Start()
    {
        foreach (AnimatorControllerParameter param in this.armsAnimator.parameters)
        {
            if (param.type == AnimatorControllerParameterType.Trigger)
            {
                this.armTriggers.Add(param);
            }
        }
        foreach (AnimatorControllerParameter param in this.legsAnimator.parameters)
        {
            if (param.type == AnimatorControllerParameterType.Trigger)
            {
                this.legTriggers.Add(param);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void ResetTriggers(bool arms = true)
    {
        List<AnimatorControllerParameter> triggers = arms ? this.armTriggers : this.legTriggers;
        Animator animator = arms ? this.armsAnimator : this.legsAnimator;

        for (int i = 0; i < triggers.Count; i++)
        {
            animator.ResetTrigger(triggers[i].name);
        }
    }

    public void SetWalkSpeed(float speed)
    {
        this.legsAnimator.SetFloat("WalkSpeed", speed);
        this.armsAnimator.SetFloat("WalkSpeed", speed);
    }

    public void SetAnimationTime(string name, float time, bool arms = true)
    {
        Animator animator = arms ? this.armsAnimator : this.legsAnimator;
        // Stores the reciprocal, so the parameter works as a rate. For example, time 0.5 sets 2.
        // Float division makes a time of 0 set infinity.
        animator.SetFloat(name, 1f/time);
    }

    public void SetTrigger(string name, bool arms = true)
    {
        Animator animator = arms ? this.armsAnimator : this.legsAnimator;

        // reset all triggers
        ResetTriggers(arms);
        animator.SetTrigger(name);
    }

    public void SwitchTo(string name, bool arms = true, bool instant = false)
    {
        Animator animator = arms ? this.armsAnimator : this.legsAnimator;
        // Blends into the named state over 0.1 seconds, or switches in zero seconds when instant
        // is set.
        animator.CrossFadeInFixedTime(name, instant ? 0f : 0.1f);
    }

    public void ToggleBool(string boolName, bool arms = true)
    {
        Animator animator = arms ? this.armsAnimator : this.legsAnimator;

        // Reads the animator's current value and writes its opposite, so two calls return the bool
        // to where it started.
        animator.SetBool(boolName, !animator.GetBool(boolName));
    }
}

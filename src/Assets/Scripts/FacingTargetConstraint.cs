/*
 * Each frame, points each transform at the target with the same index. It sets the transform's z
 * scale to their distance times lengthFactor and its x and y scale to thicknessFactor. targets
 * needs at least as many entries as transforms.
 */
using UnityEngine;

public class FacingTargetConstraint : MonoBehaviour
{

    [SerializeField]
    private Transform[] transforms;
    [SerializeField]
    public Transform[] targets;

    [SerializeField]
    private float lengthFactor = 1;
    [SerializeField]
    private float thicknessFactor = 1;

    private void Start()
    {

    }

    private void Update()
    {
        for (int i = 0; i < this.transforms.Length; i++)
        {
            this.transforms[i].LookAt(this.targets[i]);
            this.transforms[i].localScale = new Vector3(this.thicknessFactor, this.thicknessFactor, Vector3.Distance(this.transforms[i].position, this.targets[i].position) * this.lengthFactor);
        }
    }

}

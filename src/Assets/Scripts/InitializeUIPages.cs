/*
 * Initializes every UIPage under this object, including inactive ones, during Awake.
 */
using UnityEngine;

public class InitializeUIPages : MonoBehaviour
{
    void Awake()
    {
        UIPage[] pages = transform.GetComponentsInChildren<UIPage>(true);
        foreach (UIPage c in pages)
        {
            c.Initialize();
        }
    }
}

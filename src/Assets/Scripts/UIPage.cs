using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPage : MonoBehaviour
{
    [SerializeField]
    protected bool isStartingPage;

    /// <summary>
    /// Shared by every page. The top of the stack is the page currently shown.
    /// </summary>
    private static Stack<UIPage> last = new Stack<UIPage>();

    public virtual void SwitchTo()
    {
        if (last.Count > 0)
        {
            // The current page is hidden before this one is shown. This page is pushed even if it
            // is already on top.
            last.Peek().gameObject.SetActive(false);
        }

        gameObject.SetActive(true);

        last.Push(this);
    }

    /// <summary>
    /// Switches back to the last UIPage.  This only works if the UIPages contain an organized stack that only
    /// switches between new pages and past pages.  This method is not intended for linear UIPage progression
    /// </summary>
    public void SwitchBack()
    {
        // Pop throws on an empty stack and removes whatever page is on top, whether or not it is
        // this one.
        last.Pop();
        if (last.Count > 0)
        {
            last.Peek().gameObject.SetActive(true);
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Disables this UI Page and resets the last stack
    /// </summary>
    public void Close()
    {
        // A new stack drops the history of every page, not just this one.
        last = new Stack<UIPage>();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Initializes the UI hierarchy.  By default, adds the current object to the last stack
    /// </summary>
    public virtual void Initialize()
    {
        if (isStartingPage)
        {
            last.Push(this);
        }
    }

    
}

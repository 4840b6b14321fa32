/*
 * A UI page whose initialization also sets up the transfer bar.
 */
using UnityEngine;

public class GameUI : UIPage
{
    [SerializeField] PlayerTransferBar transferBar;
    public override void Initialize()
    {
        base.Initialize();
        transferBar.Initialize();
    }
}

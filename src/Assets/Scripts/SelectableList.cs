using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a window of selectables in fixed slots. The item under the selector is
/// selectables[selectorIndex + slotOffset].
/// </summary>
public class SelectableList : MonoBehaviour
{
    [SerializeField]
    private Transform selector;

    [SerializeField]
    private float scrollRate = .1f;

    [SerializeField]
    private List<Transform> slots = new List<Transform>();

    private float scrollRemainder;

    private List<Selectable> selectables;

    private Selectable selected;

    /// <summary>
    /// Current index offset on the controlled list.  Changes as the selector moves to the top or bottom of the list
    /// </summary>
    private int slotOffset;

    /// <summary>
    /// Index of the selctor over the list.  Moves up and down the control list according to user input.
    /// </summary>
    private int selectorIndex;

    /// <summary>
    /// Returns the value of Selected
    /// </summary>
    public Selectable GetSelected()
    {
        return selected;
    }

    /// <summary>
    /// Adds a selectable to the end of selectables and updates its position
    /// </summary>
    public void AddSelectable(Selectable newSelectable)
    {
        selectables.Add(newSelectable);
        // Only the new item is placed. The others keep their positions.
        UpdateSelectablePosition(selectables.Count - 1);
        if (selectables.Count == 1)
        {
            selected = selectables[0];
        }
    }

    /// <summary>
    /// Adds a selectable at the index of the selector and selects it
    /// </summary>
    public void AddSelectableAtSelectorIndex(Selectable newSelectable)
    {
        // Inserts at the selected position, pushing that item and the ones after it down by one.
        // The new item becomes selected.
        selectables.Insert((selectorIndex + slotOffset), newSelectable);

        selected = selectables[selectorIndex + slotOffset];

        UpdateSelectablePositions();
    }

    /// <summary>
    /// Removes a selectable from the list and updates all positions
    /// </summary>
    public void RemoveSelectable(Selectable selectable)
    {
        selectables.Remove(selectable);
        // If the removed item was at or past the new end, step back: scroll the window up if it is
        // scrolled, otherwise move the selector up.
        if (selectorIndex + slotOffset >= selectables.Count && selectorIndex + slotOffset > 0)
        {
            if (slotOffset > 0)
            {
                slotOffset--;
            }
            else
            {
                selectorIndex--;
                selector.transform.position = slots[selectorIndex].position;
            }
        }
        else if (slotOffset > 0 && slotOffset > selectables.Count - slots.Count)
        {
            slotOffset--;
            selectorIndex++;
            selector.transform.position = slots[selectorIndex].position;
        }
        UpdateSelectablePositions();
        // Nothing stays selected once the list is empty.
        selected = null;
        if (selectables.Count > 0)
        {
            selected = selectables[selectorIndex + slotOffset];
        }
    }

    /// <summary>
    /// Sets up the list of selectables and adjusts their positions
    /// </summary>
    public void Setup(List<Selectable> selectables)
    {
        this.selectables = selectables;
        selected = null;
        if (selectables.Count > 0)
        {
            selected = selectables[0];
        }
        ResetList();
    }

    /// <summary>
    /// Resets the list and updates all positions
    /// </summary>
    public void ResetList()
    {
        selectorIndex = 0;
        slotOffset = 0;
        selector.transform.position = slots[selectorIndex].position;
        UpdateSelectablePositions();
    }

    /// <summary>
    /// Updates the positions of all selectables
    /// </summary>
    private void UpdateSelectablePositions()
    {
        for (int i = 0; i < selectables.Count; ++i)
        {
            UpdateSelectablePosition(i);
        }
    }

    /// <summary>
    /// Updates the position of a single selectable
    /// </summary>
    private void UpdateSelectablePosition(int i)
    {
        // Item i sits in slot i - slotOffset. With offset 2 and 5 slots, items 2 to 6 show and the
        // rest are hidden.
        if (IndexWithinBounds(i - slotOffset))
        {
            selectables[i].Show();
            selectables[i].SetUIPosition(slots[i - slotOffset]);
        }
        else
        {
            selectables[i].Hide();
        }
    }

    /// <summary>
    /// Changes the list offset and updates all positions
    /// </summary>
    private void ChangeOffset(int direction)
    {
        if (OffsetAtBounds(direction))
        {
            return;
        }

        slotOffset += direction;
        UpdateSelectablePositions();

        selected = selectables[selectorIndex + slotOffset];
    }

    /// <summary>
    /// Returns whether the offset is at the bounds for the given direction
    /// </summary>
    private bool OffsetAtBounds(int direction)
    {
        // The offset ranges from 0 to selectables.Count - slots.Count. For example, 8 items in 5
        // slots allow offsets 0 to 3.
        return (slotOffset <= 0 && direction < 0) || (slotOffset >= selectables.Count - slots.Count && direction > 0);
    }
    
    /// <summary>
    /// Returns whether there are any more items to be shown on the list
    /// </summary>
    public bool HasNextItem()
    {
        // True when the selector can still move down, or the window can still scroll down.
        return (!IndexAtBounds(selectorIndex, 1) || selectables.Count > slots.Count && !OffsetAtBounds(1));
    }

    /// <summary>
    /// Moves the selector in a direction if it is not at the list's bounds.  If the selector is at the selector's bounds and there are still more items to select, it will change the offset of the list
    /// </summary>
    public void MoveSelector(int direction)
    {
        // The window scrolls only when there are more items than slots.
        if (IndexAtBounds(selectorIndex, direction))
        {
            if (selectables.Count > slots.Count)
            {
                ChangeOffset(direction);
            }
        }
        else
        {
            selectorIndex += direction;
            selector.transform.position = slots[selectorIndex].position;
            selected = selectables[selectorIndex + slotOffset];
        }
    }

    void Update()
    {
        // Wheel input accumulates. At scrollRate 0.1, a delta of 3 adds 0.3, so the fourth such
        // frame reaches 1.2, moves one step and keeps 0.2.
        scrollRemainder += Input.mouseScrollDelta.y * scrollRate;

        while (Mathf.Abs(scrollRemainder) >= 1)
        {
            MoveSelector((int)Mathf.Sign(scrollRemainder));
            // Removes one whole step while keeping the remainder's sign.
            scrollRemainder = Mathf.Sign(scrollRemainder) * (Mathf.Abs(scrollRemainder) - 1);
        }

    }

    /// <summary>
    /// Returns whether the index of the selector is at the list's bounds for the given direction
    /// </summary>
    private bool IndexAtBounds(int index, int direction)
    {
        // The last selector index is the smaller of the item count and slot count, minus one. For
        // example, 3 items in 5 slots stop the selector at 2.
        return (index <= 0 && direction < 0) || (index >= Mathf.Min(selectables.Count, slots.Count) - 1 && direction > 0);
    }

    /// <summary>
    /// Returns whether an index falls in the slots array
    /// </summary>
    private bool IndexWithinBounds(int index)
    {
        return index >= 0 && index <= slots.Count - 1;
    }
}

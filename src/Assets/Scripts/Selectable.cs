using UnityEngine;

/// <summary>
/// An entry of a SelectableList.
/// </summary>
public interface Selectable
{
    void Show();
    void Hide();
    void SetUIPosition(Transform newTransform);
}

/*
 * A palette button for one level prefab. Setup makes a pool of that prefab for placing blocks and
 * loads a sprite of the same name from LevelEditorSprites. The Selectable members toggle and
 * reparent the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorPrefabUI : PooledObject, Selectable
{
    public ObjectPool<LevelLayerObject> blockPool;

    [SerializeField]
    private Image image;

    public string blockName;

    public void Setup(GameObject block)
    {
        blockPool = new ObjectPool<LevelLayerObject>(block, 5);
        blockName = block.name;
        image.sprite = (Sprite)Resources.Load("LevelEditorSprites/" + block.name, typeof(Sprite));
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetUIPosition(Transform newTransform)
    {
        transform.SetParent(newTransform, false);
        transform.position = newTransform.position;
    }

    public void ReloadSprite()
    {
        // Repeats Setup's sprite lookup using the name saved there, so Setup must run first.
        image.sprite = (Sprite)Resources.Load("LevelEditorSprites/" + blockName, typeof(Sprite));
    }
}

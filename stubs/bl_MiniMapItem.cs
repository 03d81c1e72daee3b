// A stand-in for bl_MiniMapItem of a minimap add-on that can't be had here: it shows its object on
// the minimap as an icon, a plain GameObject, and removes the icon when asked.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
    public GameObject Icon;
    public float DestroyFadeTime = 0.5f;

    void Start()
    {
        if (!Icon) Icon = new GameObject(gameObject.name + " icon");
    }

    /// <summary>Removes the icon at once when immediate, else after it fades out.</summary>
    public void DestroyItem(bool immediate)
    {
        Destroy(Icon, immediate ? 0 : DestroyFadeTime);
    }
}

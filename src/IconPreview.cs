/*
 * On Awake, builds one UI Image child per sprite in icons, named icon0, icon1 and so on, each
 * showing the sprite at the same index; the icon field ends up holding the last child.
 */
using UnityEngine;
using UnityEngine.UI;


using Object = UnityEngine.Object;

public class IconPreview : MonoBehaviour
{
    public Sprite[] icons;
    private GameObject icon;

    private void Awake()
    {
        for (int i = 0; i < icons.Length; i++)
        {
            this.icon = new GameObject("icon" + i);
            this.icon.transform.SetParent(this.gameObject.transform);
            this.icon.AddComponent<RectTransform>();
            this.icon.AddComponent<Image>();
            this.icon.GetComponent<Image>().sprite = this.icons[i];
        }
    }

    void Update()
    {
        
    }


}

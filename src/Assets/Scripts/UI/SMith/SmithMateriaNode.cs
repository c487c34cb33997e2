/*
 * Shows one required material: its icon and a coloured owned-over-needed count.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmithMateriaNode : MonoBehaviour
{
    public Image Image_EquipIcon { get; set; }
    public Text Text_Count { get; set; }

    private void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
    }

    public void setData(int ID, int count, int usecount)
    {
        // usecount is the amount owned and count the amount needed, so owning 3 of 2 shows green
        // and owning 1 of 2 shows red.
        if (usecount >= count)
        {
            Text_Count.text = "<color=#50ff75>" + usecount + "</color><color=#ffffff>/" + count + "</color>";
        }
        else
        {
            Text_Count.text = "<color=#ff5d51>" + usecount + "</color><color=#ffffff>/" + count + "</color>";
        }
        this.Image_EquipIcon.sprite = Assets.getMateriaSprite(ID);
    }

}

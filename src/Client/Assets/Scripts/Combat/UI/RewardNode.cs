/*
 * Grid cell for one reward. SetData expects a RewardVO and shows its Count with a currency sprite
 * for type 1 or a material sprite for type 2. Other types leave the cell unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardNode : MonoBehaviour, IAudoLayoutNode
{
    public Image Image_NodeIcon { get; set; }

    public Text Text_Count { get; set; }

    public void SetData(VO vo, System.Action<VO> callBack = null)
    {
        RewardVO rewardVO = vo as RewardVO;
        switch (rewardVO.type)
        {
            case 1:
                Text_Count.text = rewardVO.Count.ToString();
                Image_NodeIcon.sprite = Assets.getCurrencySprite(rewardVO.ID);
                break;
            case 2:
                Text_Count.text = rewardVO.Count.ToString();
                Image_NodeIcon.sprite = Assets.getMateriaSprite(rewardVO.ID);
                break;
        }
    }
}

/*
 * One formation cell: it shows a background, a lock icon while the cell is closed, and a marker
 * image that carries the cell's index. Clicking an open cell dispatches AddHeroFromat with its
 * index, counted from 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Fromation_HerobackNode : MonoBehaviour,IPointerClickHandler
{
	[AutoFind]
	public Image Image_di { get; set;}
	[AutoFind]
	public Image Image_suo { get; set;}
	[AutoFind]
	public Image Image_yinzi { get; set;}
	public int index;
	public bool canuse;
	private Fromation_yinziTag tag;
	/// <summary>
	/// Read when the component is constructed, before Awake runs.
	/// </summary>
	private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
	void Awake ()
	{
		ViewMapping.mapping(this, gameObject);
		tag = Image_yinzi.gameObject.AddComponent<Fromation_yinziTag>();
	}

	public void setIndex(int value){
		index = value;
		tag.index = value;
	}

    public void setBack(int id)
    {
        Image_di.sprite = Assets.getMazeIcon( id,3);
    }

    public void setCanuse(bool value)
    {
		canuse = value;
        Image_suo.gameObject.SetActive(!value);
    }

    public void setNullImage(bool value)
    {
        // The marker shows only on an open cell, so setCanuse must run before this call to take
        // effect.
        Image_yinzi.gameObject.SetActive(value && canuse);
    }
	public void OnPointerClick(PointerEventData eventData)
	{
        if (canuse)
        {
			// When the user's NewValue is 5003 or 20003, View_NewPlayer.ClickTarget is dispatched
			// before AddHeroFromat.
			if(model.user.NewValue==5003)
				wage.FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
			if(model.user.NewValue==20003)
				wage.FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget);
            wage.FrameCore.instance.dispatchEvent("AddHeroFromat",index);
        }
    }
}

/*
 * Shows up to 17 bar segments for a count and can pulse the ones added since the previous count.
 * Segments are fetched by reflection from the properties Image_bar1 to Image_bar17, so those names
 * must keep that pattern.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Fromation_AddProperty_Bar : MonoBehaviour
{
	private int oldvalue = 0;
	[AutoFind]
	public Image Image_bar1 { get; set;}
	[AutoFind]
	public Image Image_bar2 { get; set;}
	[AutoFind]
	public Image Image_bar3 { get; set;}
	[AutoFind]
	public Image Image_bar4 { get; set;}
	[AutoFind]
	public Image Image_bar5 { get; set;}
	[AutoFind]
	public Image Image_bar6 { get; set;}
	[AutoFind]
	public Image Image_bar7 { get; set;}
	[AutoFind]
	public Image Image_bar8 { get; set;}
	[AutoFind]
	public Image Image_bar9 { get; set;}
	[AutoFind]
	public Image Image_bar10 { get; set;}
	[AutoFind]
	public Image Image_bar11 { get; set;}
	[AutoFind]
	public Image Image_bar12 { get; set;}
	[AutoFind]
	public Image Image_bar13 { get; set;}
	[AutoFind]
	public Image Image_bar14 { get; set;}
	[AutoFind]
	public Image Image_bar15 { get; set;}
	[AutoFind]
	public Image Image_bar16 { get; set;}
	[AutoFind]
	public Image Image_bar17 { get; set;}
	void Awake ()
	{
		ViewMapping.mapping(this,gameObject);
	}

    public void setCount(int value, bool tween = false)
    {
		// With tween, bars above the last count start at half scale and tween to full in 0.2 s
		// with three yoyo loops (out, back, out), ending at full size; going from 3 to 5 shows
		// bars 4 and 5 pulsing. All other bars snap to full scale.
		for (int i = 1; i <= 17; i++){
			Image img = this.GetType().GetProperty("Image_bar" + i).GetValue(this, null) as Image;
			if(i > oldvalue && tween){
				img.gameObject.SetActive(value >= i);
				img.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1);
				DOTween.To(()=>img.rectTransform.localScale,s=>img.rectTransform.localScale = s,new Vector3(1, 1, 1),0.2f).SetLoops(3, LoopType.Yoyo);;
			}else{
				img.gameObject.SetActive(value >= i);
				img.rectTransform.localScale = new Vector3(1, 1, 1);
			}
		}
		oldvalue = value;
    }
}

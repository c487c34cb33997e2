/*
 * Health bar built from two fill images. formatData sets both to hp/maxhp at once. UpdataBlood
 * sets the front image immediately and tweens the back image to the new rate over 0.5 s, so the
 * lost part trails behind.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗中一方的血条：前条立即变化，后条缓慢跟随
/// </summary>
public class View_BloodBar : MonoBehaviour
{
	public Image Image_blood { get; set; }

	public Image Image_blood2 { get; set; }

	public int hp;

	public int maxhp;

	private void Awake()
	{
		ViewMapping.mapping(this, base.gameObject);
	}

	public void formatData(int hp, int maxhp)
	{
		this.hp = hp;
		this.maxhp = maxhp;
		Image_blood.fillAmount = getRate();
		Image_blood2.fillAmount = getRate();
	}

	//血量变为hp
	public void UpdataBlood(int hp)
	{
		this.hp = hp;
		Image_blood.fillAmount = getRate();
		DOTween.To(() => Image_blood2.fillAmount, delegate(float v)
		{
			Image_blood2.fillAmount = v;
		}, getRate(), 0.5f);
	}

	private float getRate()
	{
		// Guards against dividing by zero; the clamp keeps overheal or negative hp within 0..1.
		if (maxhp <= 0)
		{
			return 0f;
		}
		return Mathf.Clamp01((float)hp / maxhp);
	}
}
